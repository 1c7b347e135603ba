/*
 * Connects to a server over TCP, wraps the connection in TLS 1.2 and runs a Nerdbank
 * MultiplexingStream over it. Named channels from that stream are each turned into a StreamJsonRpc
 * proxy. ConnectAsync must finish before VerbindeMitKanalAsync, because the latter reads the
 * multiplexing stream the former stores. The formatter passed to the constructor applies to every
 * channel and must match the server side.
 */
using IXRITRA.Logging;
using Nerdbank.Streams;
using Serilog;
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.JsonRpc
{
    public class KanalClient : IDisposable
    {
        private TcpClient _client;

        public TcpClient TcpClient
        {
            get { return _client; }
        }

        private eMessageFormatter _messageFormatter;
        ILogger _logger = Serilog.Log.Logger.ForContext<KanalClient>();
        public KanalClient(eMessageFormatter messageFormatter)
        {
            _logger.TraceStart(".ctor");
            // The TcpClient is created here but connects only in ConnectAsync, so one instance
            // serves one connection.
            _client = new TcpClient();
            _messageFormatter = messageFormatter;
        }

        private MultiplexingStream _multiplexingStream;

        public MultiplexingStream MultiplexingStream
        {
            get { return _multiplexingStream; }
        }

        public async Task ConnectAsync(System.Net.IPAddress[] addresses, int port)
        {
            _logger.TraceStart();
            _logger.Debug("IP-Adressen @0", addresses);
            _logger.Debug("Port @0", port);
            try
            {


                // Den TCP Client und dessen Verbindung mit der angegebenen
                // IP Adressen und Port zum Server aufbauen:
                await _client.ConnectAsync(addresses, port);

                // Die Verbindung wird mit einem SslStream Objekt verschlüsselt:
                _logger.Information("verwende SSL Stream");
                // With leaveInnerStreamOpen set to false, disposing the SslStream also closes the
                // network stream.
                SslStream sslStream = new SslStream(
                    _client.GetStream(),
                    false,
                    ValidateClientCertificate,
                    null,
                    EncryptionPolicy.RequireEncryption
                    );

                _logger.Debug("AuthenticateAsClient");
                // Uses an empty target host and TLS 1.2 only; the last argument turns off
                // revocation checking. The call is synchronous, so it blocks the thread during the
                // handshake.
                sslStream.AuthenticateAsClient(
                    string.Empty,
                    null,
                    SslProtocols.Tls12,
                    false
                    );

                _logger.Debug("Schalte MultiplexingStream Stream auf");
                // Multiplexing is negotiated with the server over the encrypted stream; channels
                // are available only after this returns.
                var mp = await MultiplexingStream.CreateAsync(sslStream);
                _multiplexingStream = mp;

            }
            catch (Exception ex)
            {
                // Logs the error and rethrows it, so callers still see the failure.
                Funktionen.Logger.Error(ex);
                throw ex;
            }
        }

        public async Task<T> VerbindeMitKanalAsync<T>(string Kanelbezeichnung)
        {
            _logger.TraceStart();
            _logger.Debug("Kanalbezeichnung {@0}", Kanelbezeichnung);

            // Waits until the server offers a channel with this name. It needs a finished
            // ConnectAsync, because _multiplexingStream is null before that.
            var kanal = await _multiplexingStream.AcceptChannelAsync(Kanelbezeichnung);
            // Framing and serialization come from BuildMessageHandler, so client and server must
            // use the same eMessageFormatter.
            var rpc = new StreamJsonRpc.JsonRpc(JsonRpcFunktionen.BuildMessageHandler(_messageFormatter, kanal.AsStream()));
            // The proxy turns calls on T into JSON-RPC requests. StartListening then begins
            // reading responses and notifications from the channel.
            var geliefertesObjektMitNotification = (T)rpc.Attach(typeof(T));
            rpc.StartListening();
            _logger.Information("Attach Interface");
            return geliefertesObjektMitNotification;
        }

        private bool ValidateClientCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        public void Dispose()
        {
            // Only the TCP client is closed; the SSL and multiplexing streams sit on top of it.
            _client.Close();
            _client.Dispose();
        }
    }  
}
