/*
 * Holds a process-wide proxy and hands out HttpClientHandlers configured from it. Each read of
 * HttpClientHandler builds a new handler, which routes through the proxy set by SetProxy if there
 * is one.
 */
using System;
using System.Net;
using System.Net.Http;
using IXRITRA.Logging;
using Serilog;

namespace IXRITRA.Funktionen.Proxy
{
    public class GsProxy
    {
        public static HttpClientHandler HttpClientHandler
        {
            get
            {
                HttpClientHandler httpClientHandler = new ();

                if (WebProxy != null)
                {
                    httpClientHandler.Proxy = WebProxy;
                    httpClientHandler.UseProxy = true;
                }
                else if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ANDROID_ROOT")))
                {
                    // Reached only with no proxy set and ANDROID_ROOT present; in every other case
                    // without a proxy, the handler keeps its default proxy behaviour.
                    httpClientHandler.UseProxy = false;
                }

                return httpClientHandler;
            }
        }

        public static WebProxy WebProxy { get; private set; }

        public static void SetProxy(WebProxy webProxy)
        {
            SerilogExtension.TraceStart(Log.Logger.ForContext<GsProxy>(), "SetProxy");
            WebProxy = webProxy;
        }
    }
}
