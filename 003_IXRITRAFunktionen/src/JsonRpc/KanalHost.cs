using IXRITRA.Logging;

using Nerdbank.Streams;

using Serilog;

using StreamJsonRpc;

using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace IXRITRA.Funktionen.JsonRpc;

/// <summary>
/// Accepts TCP clients, runs a TLS 1.2 server handshake on each, multiplexes the encrypted stream,
/// and offers one named channel per IKanal, each served by its own JsonRpc instance.
/// </summary>
public class KanalHost {

    /// <summary>
    /// Store the message header (JsonRpc, MonsterMessagePack, Custom) that should be used
    /// </summary>
    private eMessageFormatter _messageFormatter;

    private UdpClient UDP;

    /// <summary>
    /// cancels the loop that waits for new connections
    /// </summary>
    private CancellationTokenSource _serverCts;

    #region Port

    /// <summary>
    /// store port number of Tcp connection
    /// </summary>
    private int _Port;

    /// <summary>
    /// if port number is change, raise the port changed event.
    /// </summary>
    public int Port {
        get { return _Port; }
        // PortChanged is raised only when the value actually differs, so assigning the same port
        // again raises no event.
        private set {
            if(value != _Port) {
                _Port = value;
                PortChanged?.Invoke(this, new PortChangedEventArgs(value));
            }
        }
    }

    #endregion

    #region TcpListener

    /// <summary>
    /// The tcplistener.
    /// </summary>
    private TcpListener _TcpListener;
    
    /// <summary>
    /// A customer can access the tcplistener.
    /// 
    /// e.g.: the customer want to know, which port is active
    /// </summary>
    public TcpListener TcpListener {
        get { return _TcpListener; }
    }

    #endregion

    #region Events

    /// <summary>
    /// The port that is used has changed.
    /// </summary>
    public event PortChangedEventHandler PortChanged;

    /// <summary>
    /// A client has connected and get the JsonRpc Implemenattion
    /// </summary>
    public event ClientConnectedEventHandler ClientConnected;

    public delegate void PortChangedEventHandler(object sender, PortChangedEventArgs e);
    public delegate void ClientConnectedEventHandler(object sender, string Kanel, StreamJsonRpc.JsonRpc client);

    #endregion

    #region logging

    /// <summary>
    /// the ILogger implementation in the Class KanalHost
    /// </summary>
    Serilog.ILogger _logger = Log.Logger.ForContext<KanalHost>();

    #endregion

    #region Main functions

    /// <summary>
    /// With port 0 the OS picks a free port when listening starts; _Start then reads the bound port
    /// back, which raises PortChanged.
    /// </summary>
    public KanalHost(int Port, eMessageFormatter messageFormatter) {
        this._messageFormatter = messageFormatter;

        this.Port = Port;
        _TcpListener = new TcpListener(IPAddress.Any, Port);
    } // Constructor

    private async void _Start(X509Certificate2 sslCertifikat, IEnumerable<IKanal> lstKanäle) {
        _logger.TraceStart();

        CancellationTokenSource cts = _serverCts;

        // start listening
        try {
            _TcpListener.Start();
        } catch(Exception ex) {
            Funktionen.Logger.Error("", ex);
            return;
        }

        // get the port number that is listened
        this.Port = int.Parse(_TcpListener.LocalEndpoint.ToString().Split(':')[1]);
        // This is the port actually bound, which may differ from the one given to the constructor.
        _logger.Debug("verwende Port: {0}", this.Port);

        // wait for connections
        while(!cts.IsCancellationRequested) {
            // wait for client connection and process things
            try {
                _logger.Information("Warte auf eingehende Verbidungen");
                // Blocks until a client connects; the cancellation flag is checked only after each
                // accept returns.
                TcpClient client = _TcpListener.AcceptTcpClient(); // wait for new clients until cancel is wanted
                _logger.Information("Client verbunden");

                _ = Task.Run(async () => { try {

                // Verschlüsselungsstream erstellen
                _logger.Information("erstelle SSL Verschlüsselung");
                // Passing false for leaveInnerStreamOpen means disposing the SslStream also closes
                // the client's network stream. The following handshake requests no client
                // certificate, allows only TLS 1.2 and skips revocation checks.
                System.Net.Security.SslStream sslStream = new System.Net.Security.SslStream(client.GetStream(), false, null, null, EncryptionPolicy.RequireEncryption);

                // verschlüsselung am Server starten
                sslStream.AuthenticateAsServer(sslCertifikat, false, System.Security.Authentication.SslProtocols.Tls12, false);

                // All channels of one client share this multiplexing stream. Each channel is
                // offered on its own task, so waiting for the client to accept one channel holds
                // up neither the other channels nor the accept loop.
                var mp = await Nerdbank.Streams.MultiplexingStream.CreateAsync(sslStream);

                foreach (var kanal in lstKanäle) {
                    Task.Run(async () => {

                        _logger.Debug("OfferChannelAsync(" + kanal.KanalBezeichnung + ")");
                        var channel = await mp.OfferChannelAsync(kanal.KanalBezeichnung);

                        _logger.Debug("JsonRpc.Attach (" + kanal.KanalBezeichnung + ")");
                        // Both ends must use the same message formatter, chosen in the
                        // constructor.
                        var rpc = new StreamJsonRpc.JsonRpc(JsonRpcFunktionen.BuildMessageHandler(this._messageFormatter, channel.AsStream()));
                        // The same IKanal objects are attached for every client, so their state is
                        // shared across all connections.
                        rpc.AddLocalRpcTarget(kanal);
                        // ClientConnected is raised once per channel, not once per client, and on
                        // a pool thread.
                        rpc.StartListening();

                        // client has connect successfull, raise the event
                        ClientConnected?.Invoke(this, kanal.KanalBezeichnung, rpc);
                    });
                }
                } catch(Exception exClient) {
                    Funktionen.Logger.Error("", exClient);
                } });
            } catch(Exception ex) {
                // Accept or handshake failures are logged and the loop moves on to the next
                // client. Exceptions inside the channel tasks never reach this handler.
                Funktionen.Logger.Error("", ex);
            }
        }

        // stop listening, unless a newer start already uses the listener
        if(ReferenceEquals(cts, _serverCts))
            _TcpListener.Stop();
    } // _Start

    /// <summary>
    /// Only encrypted connections are supported, so a certificate is required. A running loop is
    /// cancelled first, and a new token source replaces the old one.
    /// </summary>
    public void StartMitSsl(IEnumerable<IKanal> kanäle, X509Certificate2 sslCertifikat) {
        _logger.TraceStart();

        if(sslCertifikat == null)
            throw new NotSupportedException("Ein SSL Zertifikat muss angegeben sein. Es werden nur verschlüsselte Verbindungen unterstützt.");

        // stop the current connection if any
        Stop();

        // create new cancellation token source
        _serverCts = new CancellationTokenSource();

        // The token only prevents the start if it is cancelled beforehand; after that the loop
        // polls the token source it captured when it started.
        Task.Run(() => _Start(sslCertifikat, kanäle), _serverCts.Token); // start this.run in a thread
    } // Start

    /// <summary>
    /// Only requests cancellation; the loop stops the listener itself once it next checks the
    /// token.
    /// </summary>
    public void Stop() {
        if(_serverCts != null)
            _serverCts.Cancel();
    } // Stop

    #endregion
} // KanalHost

/// <summary>
/// The EventArgs for a port of tcp communication was been changed.
/// </summary>
public class PortChangedEventArgs {
    /// <summary>
    /// Carries the newly assigned port.
    /// </summary>
    public PortChangedEventArgs(int Port) {
        this.Port = Port;
    }

    public int Port { get; }
} // PortChangedEventArgs
