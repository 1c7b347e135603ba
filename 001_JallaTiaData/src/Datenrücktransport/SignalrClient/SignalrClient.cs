/*
 * Sends request/response calls over a SignalR hub connection and matches each reply to its caller
 * by message ID. AnfrageStellenAsync connects on demand, stores a TaskCompletionSource under the
 * new message's ID and sends the message through "SendeRpc". It then waits until the "EmpfangeRpc"
 * handler passes the matching reply to Nachrichtenempfangen, which completes that source.
 * MitVerbindungsServerVerbindenAsync either checks a live connection with a ping request or builds
 * a fresh connection. The shared state is the connection field and the dictionary of open
 * requests.
 */
using JallaTia.Data.Datenrücktransport.JsonRpc;
using JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle;

using IXRITRA.Funktionen;
using IXRITRA.Logging;

using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;

using Serilog;

using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace JallaTia.Data.Datenrücktransport.SignalrClient;
/// <summary>
/// Serves as the envelope for both requests and replies. Nachrichtenempfangen pairs a reply with
/// its request through NachrichtenId, so a reply must carry back the ID of its request.
/// </summary>
public class RpcNachricht
{
    /// <summary>
    /// ID für Zuordnung Antwort an offene Anfrage
    /// </summary>
    public string NachrichtenId { get; set; } = Guid.NewGuid().ToString();

    /// <summary>
    /// Verbindungsschlüssel
    /// </summary>
    public string QuickConnectId { get; set; }

    /// <summary>
    /// Client-Identifikation
    /// </summary>
    public string Absender { get; set; }

    /// <summary>
    /// Server-Identifikation
    /// </summary>
    public string Ziel { get; set; }

    /// <summary>
    /// Das eigentlich Anliegen
    /// </summary>
    public string Kanal { get; set; }

    /// <summary>
    /// Das eigentlich Anliegen
    /// </summary>
    public string Aktion { get; set; }

    /// <summary>
    /// Inhalt für Server-Request oder -Antwort
    /// </summary>
    public object Inhalt { get; set; }

    /// <summary>
    /// Only messages with this flag set are handled on receipt, and all others are ignored.
    /// </summary>
    public bool IstAntwort { get; set; }

    /// <summary>
    /// When set on a reply, the waiting caller gets an exception whose text contains Inhalt.
    /// </summary>
    public bool IstFehler { get; set; }

    public RpcNachricht()
    {}

    public RpcNachricht(string absender, string ziel)
    {
        NachrichtenId = Guid.NewGuid().ToString();
        this.Absender = absender;
        this.Ziel = ziel;
    }

    private static string GenerateUuid()
    {
        return Guid.NewGuid().ToString();
    }
}
public static class Konstanten
{
    public static readonly string AppKey = "AppKey_v1_Public_Connect_724";
    public static readonly TimeSpan ReconnectZeitspanne = TimeSpan.FromSeconds(10);
    public static readonly TimeSpan ServerTimeout = TimeSpan.FromMinutes(10);

    /// <summary>
    /// 512 * 1000 * 1024 = 524,288,000 bytes. This becomes the connection's application buffer
    /// size.
    /// </summary>
    public static int MaxPayloadSizeInBytes { get; set; } = 512 * 1000 * 1024;
}
public class SignalrClient
{
    private ILogger logger;

    public SignalrClient()
    {
        this.logger = IXRITRA.Logging.SerilogExtension.Logger.ForContext<SignalrClient>();
    }

    public string UserToken { get; set; }

    public string ServerToken { get; set; }

    /// <summary>
    /// Bei erhalt der BaseAddrese wird ein eventueller ServerToken aus dem Query herausgefiltert
    /// </summary>
    public Uri BaseAddress 
    { 
        get => _baseAddrese; 
        set
        {
            _baseAddrese = value;
            // The query must begin with "servertoken" once the leading '?' is removed. A query
            // such as "?a=1&servertoken=x" is left in place.
            if (!string.IsNullOrWhiteSpace(_baseAddrese.Query)  && _baseAddrese.Query.TrimStart('?').StartsWith("servertoken") )   
            {
                this.ServerToken = _baseAddrese.Query.Substring(_baseAddrese.Query.IndexOf("servertoken"));

                UriBuilder uriBuilder = new UriBuilder(_baseAddrese);
                uriBuilder.Query = string.Empty;
                _baseAddrese = uriBuilder.Uri;
            }
        }
    }

    public Uri _baseAddrese;

    internal HubConnection _signalr = null;
    /// <summary>
    /// Maps message IDs to callers that are still waiting. Entries are added before sending and
    /// removed on reply or in AnfrageStellenAsync's finally block.
    /// </summary>
    private ConcurrentDictionary<string, TaskCompletionSource<object>> offeneAnfragen = new();

    private void Nachrichtempfangen(RpcNachricht paket)
    {
        if (paket.IstAntwort)
        {
            var id = paket.NachrichtenId;

            if (offeneAnfragen.TryRemove(paket.NachrichtenId, out TaskCompletionSource<object> tcs))
            {
                if (paket.IstFehler)
                {
                    tcs.SetException(new Exception($"Remote Fehler: {paket.Inhalt}"));
                }
                else
                {
                    if (paket.Inhalt != null)
                    {
                        tcs.SetResult(paket.Inhalt);
                    }
                    else
                    {
                        tcs.SetResult(null);
                    }
                }
            }
            else
            {
                // Happens when a reply arrives after its entry was removed, for example after a
                // timeout, or when the ID was never registered.
                logger.Warning("Unerwartete Antwort für unbekannte ID: " + id);
            }
        }
    }

    /// <summary>
    /// Payloads arrive as JsonElement. They are deserialized into T unless T is JsonElement or
    /// object, and anything else is cast directly. For example, T = string and the element "PING"
    /// give "PING".
    /// </summary>
    private static T Umwandeln<T>(object antwort)
    {
        if (antwort is JsonElement element && typeof(T) != typeof(JsonElement) && typeof(T) != typeof(object))
        {
            return element.Deserialize<T>();
        }
        return (T)antwort;
    }

    public async Task<bool> MitVerbindungsServerVerbindenAsync()
    {
        // This branch can call AnfrageStellenAsync without recursion. That method only reconnects
        // when the state is not Connected.
        if (_signalr != null && _signalr.State == HubConnectionState.Connected)
        {
            var anfrage = await AnfrageStellenAsync<string>($"api/", $"ping");
            return anfrage == "PING";
        }

        if (_signalr != null)
        {
            await _signalr.DisposeAsync();
        }

        // The tunnel key is appended as a query after BaseAddress. This assumes the BaseAddress
        // setter has already removed any existing query.
        _signalr = new HubConnectionBuilder()
           .WithUrl(BaseAddress+"?tunnelkey="+Konstanten.AppKey, opts =>
           {
              opts.ApplicationMaxBufferSize = Konstanten.MaxPayloadSizeInBytes;
              opts.Transports = HttpTransportType.WebSockets;
           })
           .AddJsonProtocol(opt =>
           {
               // A null naming policy keeps property names as declared, such as NachrichtenId, so
               // they match on both sides.
               opt.PayloadSerializerOptions.PropertyNamingPolicy = null;
           })
           .WithAutomaticReconnect(new UnendlicheRetryPolicy())
           .WithServerTimeout(Konstanten.ServerTimeout)
           .Build();


        // The handler only completes the waiting task and sends nothing back to the server.
        _signalr.On("EmpfangeRpc", new[] { typeof(RpcNachricht) }, (args, state) =>
        {
            Nachrichtempfangen((RpcNachricht)args[0]);
            return Task.CompletedTask;
        }, null); // dem Client wird nichts Rückübermittelt soll allerdings quasi async im Hintergrund stattfinden

        try
        {
            await _signalr.StartAsync();
        }
        catch (Exception err)
        {
            this.logger.Error(err, "SignalR-Verbindung fehlgeschlagen:");
            // Clearing the field makes the next request attempt a fresh connection instead of
            // reusing a failed one.
            _signalr = null;
            throw err;
        }

        return true;
    }

    /// <summary>
    /// Eignet sich nicht für Datenbertragung (wird zu stark komprimiert ca 450 albhang liefert 250 kByte)
    /// aber für JWT-Token und kleine Befehle
    /// </summary>
    public async Task<T> AnfrageStellenAsync<T>(string praefix, string pfad, object postData = null, TimeSpan? timeout = null)
    {
        if (_signalr == null || _signalr.State != HubConnectionState.Connected)
        {
            await MitVerbindungsServerVerbindenAsync();
        }

        // The user token is the sender and the server token is the target.
        var anfrage = new RpcNachricht(this.UserToken, this.ServerToken);

        anfrage.Kanal = "WebApiKanalSignalR";
        anfrage.Aktion = "GetAsyncRAW";

        // Url is a plain concatenation, so "api/" + "ping" gives "api/ping". PostData travels as a
        // JSON string, or as null when there is none.
        anfrage.Inhalt = new Dictionary<string, object>
        {
              { "Url", praefix + pfad },
              { "Optionen", new Dictionary<string, object> { 
                  { "UserToken", this.UserToken }, 
                  { "PostData", postData != null ? JsonSerializer.Serialize(postData) : null }
              } 
            }
        };

        // Erstellt einen TaskCompletionSource, um auf die Antwort zu warten (siehe Dictionary oben)
        var tcs = new TaskCompletionSource<object>();

        try
        { 
            // The entry is registered before sending so that a fast reply already finds its
            // waiting caller.
            offeneAnfragen.TryAdd(anfrage.NachrichtenId, tcs);
             
            if (_signalr != null)
            {
                await _signalr.InvokeAsync("SendeRpc", anfrage);
            }

            if (timeout != null)
            {
                using var cts = new CancellationTokenSource(timeout.Value);
                // When the timeout expires, the task is cancelled, and the resulting
                // TaskCanceledException is logged and rethrown below.
                cts.Token.Register(()=>tcs.TrySetCanceled());
                object antwort = await tcs.Task;
                return Umwandeln<T>(antwort);
            }
            else
            {
                object antwort = await tcs.Task;
                return Umwandeln<T>(antwort);
            }
        }
        catch (Exception err)
        {
            this.logger.Error(err, "SignalR-Verbindung fehlgeschlagen:");
            throw; 
        }
        finally
        {
            // Removing the entry on every exit means a late reply only logs a warning and
            // completes nothing.
            offeneAnfragen.TryRemove(anfrage.NachrichtenId , out var err);

        }
    }

}
