/*
 * Chooses StreamJsonRpc framing and serialization for a stream, and holds constants shared by the
 * RPC classes: the UDP broadcast port and the System.Text.Json options.
 */
using System.Text.Json;

namespace IXRITRA.Funktionen.JsonRpc
{
    public static class JsonRpcFunktionen
    {
        public static StreamJsonRpc.IJsonRpcMessageHandler BuildMessageHandler(eMessageFormatter formatter, System.IO.Stream stream)
        {
            StreamJsonRpc.IJsonRpcMessageHandler nachrichtHandler = null;

            switch (formatter)
            {
                case eMessageFormatter.NewtonsoftJsonFormatter:
                    // The two JSON formatters use header-delimited framing, with a Content-Length
                    // header before each message. MessagePack below uses a binary length prefix
                    // instead.
                    nachrichtHandler = new StreamJsonRpc.HeaderDelimitedMessageHandler(stream, stream, new StreamJsonRpc.JsonMessageFormatter());
                    break;

                case eMessageFormatter.SystemTextJsonFormatter:
                    var sys = new StreamJsonRpc.SystemTextJsonFormatter();
                    sys.JsonSerializerOptions = JsonRpcKonstanten.StandardJsonSerializerOptions;
                    nachrichtHandler = new StreamJsonRpc.HeaderDelimitedMessageHandler(stream, stream, sys);
                    break;

                case eMessageFormatter.MessagePackFormatter:
                    nachrichtHandler = new StreamJsonRpc.LengthHeaderMessageHandler(stream, stream, new StreamJsonRpc.MessagePackFormatter());
                    break;

                default:
                    // Any other value falls back to System.Text.Json with its own default options,
                    // not StandardJsonSerializerOptions.
                    nachrichtHandler = new StreamJsonRpc.HeaderDelimitedMessageHandler(stream, stream, new StreamJsonRpc.SystemTextJsonFormatter());
                    break;
            }

            return nachrichtHandler;
        }
    }

    public class JsonRpcKonstanten
    {
        /// <summary>
        /// Static and writable; Host reads it each time StartBroadCast runs.
        /// </summary>
        public static int UDPBroadCastPort = 9876;

        public JsonRpcKonstanten()
        {
        }

        /// <summary>
        /// One options instance is shared by all users. System.Text.Json rejects changes to options
        /// once they have been used, so set properties before the first serialization.
        /// </summary>
        public static System.Text.Json.JsonSerializerOptions StandardJsonSerializerOptions { get; set; } = new System.Text.Json.JsonSerializerOptions()
        {
            IgnoreReadOnlyFields = true,
            IgnoreReadOnlyProperties = true,
            IncludeFields = true
        };
    }
}
