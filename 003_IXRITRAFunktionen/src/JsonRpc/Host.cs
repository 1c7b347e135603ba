/*
 * Hosts a StreamJsonRpc server on a TCP listener. Start launches a background accept loop that
 * attaches each incoming client to one shared server object. When a ClientConnected handler
 * exists, the loop also hands that handler a proxy for calling back into the client. The listener
 * is created at construction for all IPv4 interfaces, but it binds only when the loop starts, so a
 * requested port 0 becomes a real port only then, and Port raises PortChanged at that point. Start
 * and Stop share ServerCts. GetRpcZugangsData and the UDP broadcast both advertise the local IPv4
 * addresses with that port.
 */
using IXRITRA.Logging;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.JsonRpc
{
    public class Host<T>
    {
        public delegate void PortChangedEventHandler(object sender, PortChangedEventArgs e);

        /// <summary>
        /// Raised from the Port setter only when the value actually changes. After binding, it
        /// reports the port the system chose when 0 was requested.
        /// </summary>
        public event PortChangedEventHandler PortChanged;

        private int _Port;

        /// <summary>
        /// der Port mit dem der Server sich gebunden hat (wenn 0 angegeben wurde)
        /// </summary>
        public int Port
        {
            get => _Port;
            private set
            {
                // Comparing first means that binding an explicit 5000 and reading back 5000 raises
                // no event.
                if (value != _Port)
                {
                    _Port = value;
                    PortChanged?.Invoke(this, new PortChangedEventArgs(value));
                }
            }
        }

        private TcpListener _TcpListener;

        /// <summary>
        /// der interne TCP Listener Handle
        /// kann z.B. für Abfragen verwendet werden
        /// </summary>
        public TcpListener TcpListener
        {
            get => _TcpListener;
        }

        /// <summary>
        /// Port 0 asks the system to pick a free port at Start. The event cannot reach anyone here,
        /// because no handler can be attached during construction.
        /// </summary>
        public Host(int Port)
        {
            this.Port = Port;
            _TcpListener = new TcpListener(IPAddress.Any, Port);
        }

        public Host() : this(0)
        {
        }

        /// <summary>
        /// Startet den TCP Server
        /// </summary>
        private void _Start(T ServerTarget)
        {

            // Local copy of the token source: if Start runs again, ServerCts is replaced, but this
            // loop keeps watching its own token.
            var Cts = ServerCts;
            Funktionen.Logger.Information("Warte auf eingehende Verbidungen");
            _TcpListener.Start();
            Port = int.Parse(_TcpListener.LocalEndpoint.ToString().Split(':')[1]);

            Funktionen.Logger.Debug($"verwende Port: {Port}");
            while (Cts.IsCancellationRequested == false)
            {
                TcpClient Client;
                try
                {
                    // Blocks until a client connects. Stop makes this throw, and the filter
                    // swallows that only when cancellation was requested, so other socket errors
                    // still escape the loop.
                    Client = _TcpListener.AcceptTcpClient();
                }
                catch (Exception) when (Cts.IsCancellationRequested)
                {
                    break;
                }
                Funktionen.Logger.Information("Client verbdunden");
                Funktionen.Logger.Information("Verbinde Server Objekt");
                // Every client gets its own JsonRpc connection, but all of them share the same
                // ServerTarget instance.
                var rpc = StreamJsonRpc.JsonRpc.Attach(Client.GetStream(), ServerTarget);

                //hat der Client die verbindung ermöglicht um das Client Objekt zu benutzen
                if (ClientConnected != null)
                {
                    Funktionen.Logger.Information("Verbinde zum Client Objekt");
                    // The proxy uses the same connection in the other direction, so the server can
                    // call the client's T. A handler attached after a client connects does not
                    // apply to that client.
                    T obj = (T)rpc.Attach(typeof(T));
                    ClientConnected.Invoke(this, obj);
                }
                else
                {
                    Funktionen.Logger.Warning("keine Bi direktionale Verbindung; ClientConnected Event nicht aufgeschaltet");
                }
            }
            // Stops the listener only if no newer Start has replaced the token source; otherwise
            // it would stop the listener the new run has just started.
            if (ReferenceEquals(Cts, ServerCts))
            {
                _TcpListener.Stop();
            }
        }

        private CancellationTokenSource ServerCts;

        /// <summary>
        /// Startet den TCP Server und wartet auf eingehende Verbindungen
        /// </summary>
        public void Start(T Objekt)
        {
            // Stopping first cancels any previous accept loop before a new token source and loop
            // are created.
            Stop();
            ServerCts = new CancellationTokenSource();

            Task.Run(() =>
            {
                _Start(Objekt);
            }
            , ServerCts.Token);
        }

        /// <summary>
        /// erstellt einen Zugangsschlüssel im Format IP:Port
        /// </summary>
        public string GetRpcZugangsData()
        {
            System.Collections.Generic.List<string> Verbindungszeichenfolgen = new System.Collections.Generic.List<string>();
            // Example: two addresses and port 5000 give "RPC=<first>:5000|<second>:5000". With no
            // qualifying interface, the result is just "RPC=".
            foreach (IPAddress item in LokaleIPAddressen())
            {
                Verbindungszeichenfolgen.Add(item.ToString() + ":" + Port.ToString());
            }
            return "RPC=" + string.Join("|", Verbindungszeichenfolgen);
        }

        public delegate void ClientConnectedEventHandler(object sender, T client);

        public event ClientConnectedEventHandler ClientConnected;

        public T Client { get; private set; }

        /// <summary>
        /// stopt die TCP Schnittstelle
        /// </summary>
        public void Stop()
        {
            // Cancelling before stopping the listener means the blocked accept fails while the
            // token already reports cancellation, so the loop exits without an error. Before any
            // Start this does nothing.
            if (ServerCts != null)
            {
                ServerCts.Cancel();
                _TcpListener.Stop();
            }
        }

        /// <summary>
        /// Gibt eine Lsite mit den IP Interfaces der lokalen Netzwerkkarte zurück
        /// </summary>
        public IPAddress[] LokaleIPAddressen()
        {
            // Counts only interfaces with at least one gateway, and only their IPv4 unicast
            // addresses. Distinct drops an address that appears on more than one interface.
            IPAddress[] result = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.GetIPProperties().GatewayAddresses.Any()).Select(x => x.GetIPProperties().UnicastAddresses).SelectMany(x => x.Where(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).Select(x => x.Address)).ToArray();
            return result.Distinct().ToArray();
        }

        private System.Net.Sockets.UdpClient UDP;
        private CancellationTokenSource BroadCastCts;

        [Obsolete()]
        /// <summary>
        /// Startet den broadcast der lokalen IP Addressen
        /// </summary>
        public void StartBroadCast(string Präfix)
        {
            // An empty prefix falls back to a default, and a trailing underscore is ensured, so
            // "Abc" becomes "Abc_".
            if (string.IsNullOrWhiteSpace(Präfix) == true)
            {
                Präfix = "GsJsonRpc";
            }
            if (Präfix.EndsWith("_") == false)
            {
                Präfix += "_";
            }

            // Cancels an earlier broadcast loop before its token source is replaced.
            StopBroadcast();

            BroadCastCts = new CancellationTokenSource();

            IPEndPoint BrIp = new IPEndPoint(IPAddress.Broadcast.Address, JsonRpcKonstanten.UDPBroadCastPort);
            UDP = new UdpClient();
            // The payload is built once, so it carries the addresses and Port as they are at this
            // call. Calling it before the port is bound sends the requested value, possibly 0.
            byte[] strData = Encoding.UTF8.GetBytes(Präfix + string.Join("|", LokaleIPAddressen().Select(x => x.ToString() + ":" + Port.ToString())));
            Task.Run(() =>
                    {
                        while (BroadCastCts.IsCancellationRequested == false)
                        {
                            // Sends to the limited broadcast address on
                            // JsonRpcKonstanten.UDPBroadCastPort once per second until cancelled.
                            _ = UDP.Send(strData, strData.Length, BrIp);
                            Thread.Sleep(1000);
                        }
                    },
                    BroadCastCts.Token);
        }

        /// <summary>
        /// Stopt den BroadCast
        /// </summary>
        public void StopBroadcast()
        {
            if (BroadCastCts != null)
            {
                // Only requests cancellation; the loop notices it after its current one-second
                // sleep.
                BroadCastCts.Cancel();
            }
        }
    }
}
