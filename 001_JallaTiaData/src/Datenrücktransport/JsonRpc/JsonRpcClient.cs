/*
 * Connects to a JSON-RPC server over a single TCP KanalClient that uses the MessagePack formatter,
 * and exposes one proxy per server channel, alongside small classes for request options and an
 * authentication header. MitVerbindungsServerVerbindenAsync first pings an existing connected
 * client. If there is no client or the connection is lost, it resolves the host of BaseAddress,
 * connects, and attaches the channels one after another. It then reads the server version to
 * decide whether to attach IFahrtenbuchKanal, and finishes with a ping. BaseAddress must be set
 * before connecting. Dispose releases the client and nulls the channel properties it lists, so a
 * later connect starts again from a fresh client.
 */
using JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle;

using IXRITRA.Funktionen;
using IXRITRA.Funktionen.JsonRpc;
using IXRITRA.Logging;

using Newtonsoft.Json;

using Serilog;

using StreamJsonRpc;

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace JallaTia.Data.Datenrücktransport.JsonRpc;

/// <summary>
/// Carries a user token, post data and request URL as plain strings. The class does no validation,
/// so any of them may be null.
/// </summary>
public class GetOptionen
{
    public string UserToken { get; set; }
    public string PostData { get; set; }
    public string RequestUrl { get; set; }
}

public class AuthenticationToken
{
    public string UserToken { get; set; }
    public AuthenticationToken()  
    { }

}

/// <summary>
/// The constructor creates no AuthenticationToken, so Authentication stays null until a caller
/// assigns one.
/// </summary>
public class RpcAnfrageHeader
{
    public AuthenticationToken Authentication { get; set; }

    public RpcAnfrageHeader()
    { }
}
/// <summary>
/// Holds one TCP KanalClient using MsgPack and one proxy per server channel. The proxies are null
/// until a connect succeeds.
/// </summary>
public class JsonRpcClient : IDisposable
{
    /// <summary>
    /// Logger tagged with JsonRpcClient as source context. It is used for the step-by-step trace of
    /// the connect sequence.
    /// </summary>
    ILogger logger;
    public JsonRpcClient()
    { logger = IXRITRA.Logging.SerilogExtension.Logger.ForContext<JsonRpcClient>(); }

    /// <summary>
    /// Its TcpClient.Connected decides whether the ping-only path is taken. A full reconnect
    /// replaces it, and it becomes null when DNS returns no address or on Dispose.
    /// </summary>
    private KanalClient _client { get; set; }

    public IAuthKanal AuthKanal { get; private set; }
    public INeutralKanal NeutralKanal { get;  private set; }
    public IAdressverwaltungKanal AdressverwaltungKanal { get; private set; }
    public IAuftragsverwaltungKanal AuftragsverwaltungKanal { get; private set; }
    public IDatenkarussellKanal DatenkarussellKanal { get; private set; }
    public IFilterKanal FilterKanal { get; private set; }
    public IKonfigurationKanal KonfigurationKanal { get; private set; }
    public ITimKanal TimKanal { get; private set; }
    public ILoginKanal LoginKanal { get; private set; }

    public IStundenzettelImportKanal StundenzettelImportKanal { get; private set; }

    public IFahrtenbuchKanal FahrzeugverwaltungKanal { get; private set; }

    /// <summary>
    /// Must be set before connecting, because its DnsSafeHost is resolved and its Port is used for
    /// the TCP connect. A null value throws inside the try, so the method returns false instead of
    /// failing.
    /// </summary>
    public Uri BaseAddress { get; set; }

    /// <summary>
    /// Returns true when the existing connection answers a ping or a full reconnect completes. It
    /// returns false when DNS yields no address or any step throws.
    /// </summary>
    public async Task<bool> MitVerbindungsServerVerbindenAsync()
    {
        try
        {
            SerilogExtension.TraceStart(logger);

            // An existing connection is checked with PING first. Only ConnectionLostException
            // falls through to a full reconnect. Other errors go to the outer catch and return
            // false.
            if (_client != null && _client.TcpClient.Connected)
            {
                try 
                {
                    // The PING result is returned as is. A false answer does not trigger a
                    // reconnect.
                    return await NeutralKanal.PINGAsync();
                }
                catch (ConnectionLostException ex) 
                {
                    logger.Error(ex, "MitVerbindungsServerVerbindenAsync1");
                    logger.Information("versuche Verbindung erneut aufzubauen");
                }
            }

            logger.Information($"jsonrpc.ConnectAsync({BaseAddress})");

            // Assigned before connecting, so if ConnectAsync or a channel attach throws, _client
            // still holds this instance when false is returned.
            _client = new KanalClient(eMessageFormatter.MessagePackFormatter);

            // All resolved addresses are handed to ConnectAsync. An empty lookup drops the client
            // and returns false.
            var erg = await Dns.GetHostAddressesAsync(BaseAddress.DnsSafeHost);

            if (erg.Length > 0)
            {
                logger.Information("Start ConnectAsync(); Warte auf Ende");
                await _client.ConnectAsync(erg, BaseAddress.Port);
                logger.Information("Ende ConnectAsync()");

                logger.Information("Start Anfrage nach PRIRILOR RS Version");

                logger.Information("Start INeutralKanal(); Warte auf Ende");
                // NeutralKanal is connected first because the version check and the final PING
                // both use it.
                NeutralKanal = await _client.VerbindeMitKanalAsync<INeutralKanal>(nameof(INeutralKanal));
                logger.Information("Ende INeutralKanal()");

                logger.Information("Start IAuthKanal(); Warte auf Ende");
                AuthKanal = await _client.VerbindeMitKanalAsync<IAuthKanal>(nameof(IAuthKanal));
                logger.Information("Ende IAuthKanal()");

                logger.Information("Start IAdressverwaltungKanal(); Warte auf Ende");
                AdressverwaltungKanal = await _client.VerbindeMitKanalAsync<IAdressverwaltungKanal>(nameof(IAdressverwaltungKanal));
                logger.Information("Ende IAdressverwaltungKanal()");

                logger.Information("Start IAuftragsverwaltungKanal(); Warte auf Ende");
                AuftragsverwaltungKanal = await _client.VerbindeMitKanalAsync<IAuftragsverwaltungKanal>(nameof(IAuftragsverwaltungKanal));
                logger.Information("Ende IAuftragsverwaltungKanal()");

                logger.Information("Start IDatenkarussellKanal(); Warte auf Ende");
                DatenkarussellKanal = await _client.VerbindeMitKanalAsync<IDatenkarussellKanal>(nameof(IDatenkarussellKanal));
                logger.Information("Ende IDatenkarussellKanal()");

                logger.Information("Start IFilterKanal(); Warte auf Ende");
                FilterKanal = await _client.VerbindeMitKanalAsync<IFilterKanal>(nameof(IFilterKanal));
                logger.Information("Ende IFilterKanal()");

                logger.Information("Start IKonfigurationKanal(); Warte auf Ende");
                KonfigurationKanal = await _client.VerbindeMitKanalAsync<IKonfigurationKanal>(nameof(IKonfigurationKanal));
                logger.Information("Ende IKonfigurationKanal()");

                logger.Information("Start ITimKanal(); Warte auf Ende");
                TimKanal = await _client.VerbindeMitKanalAsync<ITimKanal>(nameof(ITimKanal));
                logger.Information("Ende ITimKanal()");

                logger.Information("Start ILoginKanal(); Warte auf Ende");
                LoginKanal = await _client.VerbindeMitKanalAsync<ILoginKanal>(nameof(ILoginKanal));
                logger.Information("Ende ILoginKanal()");

                logger.Information("Start IStundenzettelImportKanal(); Warte auf Ende");
                StundenzettelImportKanal = await _client.VerbindeMitKanalAsync<IStundenzettelImportKanal>(nameof(IStundenzettelImportKanal));
                logger.Information("Ende IStundenzettelImportKanal()");

                // The version is read only after every other channel is attached, so a failure in
                // any earlier attach skips the version check.
                var pririlorRs = await NeutralKanal.VersionAsync();

                // The doubled braces in the interpolated string produce a literal {@0}
                // placeholder, which Serilog fills by destructuring pririlorRs.
                logger.Debug($"PRIRILOR RS Version {{@0}}", pririlorRs); 

                if (pririlorRs >= new Version(25,1,21,1))
                {
                    logger.Information("Start IStundenzettelImportKanal(); Warte auf Ende");
                    FahrzeugverwaltungKanal = await _client.VerbindeMitKanalAsync<IFahrtenbuchKanal>(nameof(IFahrtenbuchKanal));
                    logger.Information("Ende IStundenzettelImportKanal()");
                }

                logger.Information("Frage PING an Server an");

                // The PING answer is not evaluated. The method returns true as long as the call
                // does not throw.
                var ret = await NeutralKanal.PINGAsync();

                return true;
            }
            else
            {
                _client = null;
                return false;
            }
        }
        catch (Exception err)
        {
            // Every connect failure is logged and reported as false, never rethrown.
            logger.Error(err, "MitVerbindungsServerVerbindenAsync2");
            return false;
        }
    }

    /// <summary>
    /// A second call finds _client already null and only resets the properties again.
    /// </summary>
    public void Dispose()
    {
        if (_client != null)
        {
            _client.Dispose();
            _client = null;
        }

        // After Dispose, the next connect builds a new client and new channel proxies.
        AdressverwaltungKanal = null;
        AuftragsverwaltungKanal = null;
        DatenkarussellKanal = null;
        FilterKanal = null;
        KonfigurationKanal = null;
        NeutralKanal = null;
        TimKanal = null;
        LoginKanal = null;
        StundenzettelImportKanal = null;
    }
}
