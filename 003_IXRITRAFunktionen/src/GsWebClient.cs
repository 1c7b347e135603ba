/*
 * WebClient whose constructor writes a trace entry and, when GsProxy offers a WebProxy, sets it as
 * the client's proxy. Otherwise the WebClient's default proxy is used.
 */
using System.Net;

using IXRITRA.Funktionen.Proxy;

using Serilog;

using IXRITRA.Logging;


namespace IXRITRA.Funktionen
{
    public class GsWebClient : WebClient
    {
        public GsWebClient()
        {
            var Logger = Serilog.Log.Logger.ForContext<GsWebClient>();
            Logger.TraceStart();
            if (IXRITRA.Funktionen.Proxy.GsProxy.WebProxy != null)
            {
                Logger.Information("verwende WebProxy");
                Proxy = IXRITRA.Funktionen.Proxy.GsProxy.WebProxy;
            }
        }
    }
}
