/*
 * Maps three message kinds to the wire strings m.text, m.image and m.file through EnumMember
 * attributes, for serializers that honour them.
 */
using System.Runtime.Serialization;

namespace IXRITRA.Funktionen.Messanger.MatrixMessanger.Event;

public enum MessageType
{
    [EnumMember(Value = "m.text")]
    Text,
    [EnumMember(Value = "m.image")]
    Image,
    [EnumMember(Value = "m.file")]
    File
}
