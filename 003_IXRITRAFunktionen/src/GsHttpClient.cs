/*
 * HttpClient subclass whose parameterless constructor sends requests through GsProxy's shared
 * handler, while the other constructor accepts any handler.
 */
using System.Net.Http;

using IXRITRA.Funktionen.Proxy;

using Serilog;

using IXRITRA.Logging;

namespace IXRITRA.Funktionen
{
    public class GsHttpClient : HttpClient
    {
        #region Constructors

        public GsHttpClient() : base(GsProxy.HttpClientHandler)
        {

        }

        public GsHttpClient(HttpMessageHandler messageHandler) : base(messageHandler)
        {

        }

        #endregion
    }
}
