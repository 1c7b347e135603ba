/*
 * Names the three serializer choices, Newtonsoft.Json, System.Text.Json and MessagePack, used for
 * formatting messages.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using StreamJsonRpc;
using Newtonsoft.Json;

namespace IXRITRA.Funktionen.JsonRpc;
public enum eMessageFormatter
{
    NewtonsoftJsonFormatter,
    SystemTextJsonFormatter,
    MessagePackFormatter
}
