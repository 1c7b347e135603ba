/*
 * Opens a JSON-RPC connection to a server over TCP and returns a proxy of type T for calling it.
 * An "RPC=IP:Port|IP:Port" connection string, or the same list received in a UDP broadcast by
 * AutoConnectAsync, is parsed into addresses and a port. Both routes, like the single-address
 * overload, end in the array overload. That overload connects the one TcpClient created in the
 * constructor, optionally wraps its stream in an SslStream, attaches StreamJsonRpc with
 * ClientTarget as the handler of incoming calls and builds the proxy. Dispose closes that
 * TcpClient.
 */
using IXRITRA.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.JsonRpc
{
    /// <summary>
    /// T must be an interface, because the proxy is generated from typeof(T) and the ClientTarget
    /// check looks for T among the target's implemented interfaces.
    /// </summary>
    public class Client<T> : IDisposable
    {
        /// <summary>
        /// The one connection used by every ConnectAsync overload; it is exposed through TcpClient
        /// and closed by Dispose.
        /// </summary>
        private TcpClient _client;

        public TcpClient TcpClient
        {
            get { return _client; }
        }

        public Client()
        {
            _client = new TcpClient();
        }

        /// <summary>
        /// Verbindet sich über eine Verbindungszeichenfolge im Format RPC=IP:Port[|IP:Port…]
        /// </summary>
        public async Task<T> ConnectAsync(string RPCVerbindungszeichenfolge, bool SslVerwenden, object ClientTarget)
        {
            Funktionen.Logger.TraceStart("ConnectAsync");
            Funktionen.Logger.Debug("RPCVerbindungszeichenfolge:" + RPCVerbindungszeichenfolge);

            // The "RPC=" prefix is optional; a string without it is parsed as is.
            if (RPCVerbindungszeichenfolge.StartsWith("RPC="))
            {
                RPCVerbindungszeichenfolge = RPCVerbindungszeichenfolge.Remove(0, 4);
            }

            // The host lists one IP:Port a local address, joined by "|"; all use the first one's port.
            string[] einträge = RPCVerbindungszeichenfolge.Split('|');
            string[] zeichenfolge = einträge[0].Split(':');
            // Any part count other than two, such as a missing port, is logged and returns default
            // (null for an interface T) without connecting.
            if (zeichenfolge.Length != 2)
            {
                Funktionen.Logger.Information($"RPCVerbindungszeichenfolge Split Length {zeichenfolge.Length}");
                return default;
            }
            if (IPAddress.TryParse(zeichenfolge[0], out IPAddress ipAddress))
            {
                if (int.TryParse(zeichenfolge[1], out int Port))
                {
                    // Only the address part of each entry is parsed; ports after the first are
                    // ignored.
                    return await ConnectAsync(einträge.Select(x => IPAddress.Parse(x.Split(':')[0])).ToArray(), Port, SslVerwenden, ClientTarget);
                }
                else
                {
                    Funktionen.Logger.Information("Port konnte nicht nach INT konvertiert werden " + zeichenfolge[1]);
                }
            }
            else
            {
                Funktionen.Logger.Information("IPAdresse konnte nicht nach IPAdresse konvertiert werden " + zeichenfolge[0]);
            }
            return default;
        }

        /// <summary>
        /// Verbindet sich zu einem TaskServer
        /// </summary>
        /// <param name="address">die IP Adresse</param>
        /// <param name="port">der Port</param>
        public async Task<T> ConnectAsync(IPAddress address, int port, bool SslVerwenden, object ClientTarget)
        {
            return await ConnectAsync(new IPAddress[] { address }, port, SslVerwenden, ClientTarget);
        }

        /// <summary>
        /// Verbindet sich zu einem TaskServer
        /// </summary>
        /// <param name="addresses">IP Adressen</param>
        /// <param name="port">der Port</param>
        public async Task<T> ConnectAsync(IPAddress[] addresses, int port, bool SslVerwenden = false, object ClientTarget = null)
        {
            try
            {
                // A ClientTarget that does not implement T is only logged as a warning; it is
                // still attached below.
                if (ClientTarget != null)
                {
                    if (ClientTarget.GetType().GetInterfaces().Contains(typeof(T)) == false)
                    {
                        Funktionen.Logger.Warning("!!! HINWEIS !!! ClientTarget ist nicht vom Typ T;");
                    }
                    else
                    {
                        Funktionen.Logger.Information("Verwende ClientTarget");
                    }
                }

                Funktionen.Logger.Information("Verbinde zu Server");
                // A connection failure throws; the catch logs the exception and rethrows it to the
                // caller.
                await _client.ConnectAsync(addresses, port);

                if (ClientTarget == null)
                {
                    Funktionen.Logger.Information("Attach Stream");
                }
                else
                {
                    Funktionen.Logger.Information("Attach ClientTarget");
                }

                System.IO.Stream stream = null;
                if (SslVerwenden)
                {
                    // With leaveInnerStreamOpen set to false, disposing the SslStream also
                    // disposes the network stream beneath it.
                    SslStream sslStream = new SslStream(_client.GetStream(), false, ValidateClientCertificate, null, EncryptionPolicy.RequireEncryption);
                    sslStream.AuthenticateAsClient("sss", null, SslProtocols.Default, false);
                    stream = sslStream;
                }
                else
                {
                    stream = _client.GetStream();
                }
                // When ClientTarget is null, no local methods are offered to the server. When it
                // is set, its methods answer the server's incoming requests.
                var rpc = StreamJsonRpc.JsonRpc.Attach(stream, ClientTarget);
                Funktionen.Logger.Information("Attach Interface");
                // The returned object is a generated proxy whose method calls are sent as JSON-RPC
                // requests over the stream chosen above.
                return (T)rpc.Attach(typeof(T));
            }
            catch (Exception ex)
            {
                Funktionen.Logger.Error(ex);
                throw ex;
            }
        }

        private bool ValidateClientCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        public void Dispose()
        {
            _client.Close();
            _client.Dispose();
        }

        /// <summary>
        /// wartet auf einen UDP Broadcast eines Servers und verbindet sich mit den empfangenen Adressen
        /// </summary>
        public async Task<T> AutoConnectAsync(string Header, CancellationToken ct, bool SslVerwenden, object ClientTarget)
        {
            // Appending "_" lets "SRV" and "SRV_" match the same broadcasts, both of the form
            // "SRV_…".
            if (Header.EndsWith("_") == false)
            {
                Header += "_";
            }

            using (UdpClient udpClient = new UdpClient())
            {
                // Binds to the fixed broadcast port on all local interfaces, so broadcasts from
                // any network can be received.
                udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, JsonRpcKonstanten.UDPBroadCastPort));
                udpClient.EnableBroadcast = true;
                while (ct.IsCancellationRequested == false)
                {
                    UdpReceiveResult empfangen;
                    try
                    {
                        // Cancelling ct ends the wait through OperationCanceledException. The loop
                        // breaks and the method returns default.
                        empfangen = await udpClient.ReceiveAsync(ct);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    string nachricht = Encoding.UTF8.GetString(empfangen.Buffer);
                    // Empty messages and messages with another header are skipped, and listening
                    // continues.
                    if (string.IsNullOrWhiteSpace(nachricht) == false && nachricht.StartsWith(Header))
                    {
                        int port = 0;
                        List<IPAddress> adressen = new List<IPAddress>();
                        foreach (string teil in nachricht.Remove(0, Header.Length).Split('|'))
                        {
                            string[] ipPort = teil.Split(':');
                            adressen.Add(IPAddress.Parse(ipPort[0]));
                            port = int.Parse(ipPort[1]);
                        }
                        return await ConnectAsync(adressen.ToArray(), port, SslVerwenden, ClientTarget);
                    }
                }
            }
            // Reached only when ct is cancelled before a matching broadcast arrives.
            return default;
        }
    }
}
