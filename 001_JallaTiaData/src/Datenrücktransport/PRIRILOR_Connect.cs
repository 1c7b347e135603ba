/*
 * Connects the app to one server over one of three transports, picked once in the constructor from
 * the address: a "servertoken" query gives SignalR, an "rpc:" prefix gives JSON-RPC, and anything
 * else gives HTTP. Nested service classes hold a back-reference to the connection. Each of their
 * calls goes to a JSON-RPC channel when RpcModus is set, and otherwise to the private Get, Post or
 * Put helpers, which serve both SignalR and HTTP. The mode, the client fields, the RPC request
 * header with its token and the cached server version are shared by all of them. Callers construct
 * the object or use Connect, set a token, make calls, then Dispose.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Serilog;
using IXRITRA.Logging;

using JallaTia.Data.Datenhaltung;
using JallaTia.Data.Datenhaltung.DORRENIX_Adresse;
using JallaTia.Data.Datenhaltung.DORRENIX_Filter;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.DORRENIX_Fahrtenbuch;
using JallaTia.Data.Datenhaltung.DORRENIX_DokEx;
using JallaTia.Data.Datenhaltung.DORRENIX_Login;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
using Microsoft.VisualStudio.Threading;
using System.Linq;
using JallaTia.Data.Datenrücktransport.JsonRpc;

namespace JallaTia.Data.Datenrücktransport
{
	/// <summary>
	/// Facade over one server connection. It routes every call to JSON-RPC, SignalR or HTTP by the
	/// mode fixed in the constructor, and groups the calls into per-area service objects sharing
	/// this instance.
	/// </summary>
	public class PRIRILOR_Connect : IDisposable
	{
		/// <summary>
		/// Set by the constructor in RPC mode and cleared by Dispose; Init, UserToken,
		/// SetUserToken, Get and Put test it against null to detect RPC mode.
		/// </summary>
		public JsonRpcClient jsonRpcClient;
		/// <summary>
		/// Created only in SignalR mode; Get, Post and Put hand SignalR requests to it, and it
		/// keeps its own copy of the user token.
		/// </summary>
		private SignalrClient.SignalrClient signalrClient;
		/// <summary>
		/// The handler passed to the constructor, with revocation checking switched on; it is the
		/// only source for a rebuilt HttpClient.
		/// </summary>
		private HttpClientHandler _handler;
		/// <summary>
		/// Backing field of webClient; code in this class goes through the property, which hides
		/// the client outside HTTP mode.
		/// </summary>
		internal HttpClient _webClient;
		internal HttpClient webClient
		{
			// Outside HTTP mode this always returns null. Dispose relies on that to pick which
			// client to dispose.
			get
			{
				if (_verbindungsArt == ePririlorVerbindungsArt.HTTP)
				{
					// Creates the client lazily from the stored handler when it has been set to
					// null.
					if (_webClient == null) webClient = new HttpClient(_handler);
					return _webClient;
				}
				else
				{
					return null;
				}
			}
			set
			{
				_webClient = value;
			}
		}
		/// <summary>
		/// Written by the constructor; every routing branch in this class, and RpcModus in the
		/// nested classes, reads it.
		/// </summary>
		internal ePririlorVerbindungsArt _verbindungsArt { get; set; }
		/// <summary>
		/// True only for addresses that started with "rpc:".
		/// </summary>
		internal bool RpcModus => _verbindungsArt == ePririlorVerbindungsArt.RPC;
		//------------------------------------------
		public string BaseAddress
		{
			// Reads the address from the client of the current mode; after Dispose, the RPC and
			// HTTP clients are gone.
			get
			{
				if (_verbindungsArt == ePririlorVerbindungsArt.HTTP)
					return webClient.BaseAddress.ToString();
				else if (_verbindungsArt == ePririlorVerbindungsArt.Signalr)
					return signalrClient.BaseAddress.ToString();
				else
					return jsonRpcClient.BaseAddress.ToString();
			}
		}
		//------------------------------------------
		public string Host
		{
			get
			{
				if (_verbindungsArt == ePririlorVerbindungsArt.HTTP)
					return webClient.BaseAddress.Host;
				else if (_verbindungsArt == ePririlorVerbindungsArt.Signalr)
					return signalrClient.BaseAddress.Host;
				else
					return jsonRpcClient.BaseAddress.Host;
			}
		}
		//------------------------------------------
		public static PRIRILOR_Connect Connect(HttpClientHandler handler)
		{
			logger.TraceStart();
			// Returns null unless program parameters exist and both the server address and the
			// user token are non-null; empty strings are not rejected here.
			if (DATEN.Programmparameter != null)
			{
				string b = DATEN.Programmparameter.JallaTiaServer;
				if (b != null && DATEN.Programmparameter.PririlorOnlineUserToken != null)
				{
					// A malformed server address makes UriBuilder in the constructor throw, and
					// Connect lets that exception through to its caller.
					PRIRILOR_Connect f = new PRIRILOR_Connect(b, handler);
					// The token from the program parameters is installed at once, so requests from
					// the returned connection carry it.
					f.SetUserToken(DATEN.Programmparameter.PririlorOnlineUserToken);
					return f;
				}
			}
			return null;
		}
		//------------------------------------------
		private RpcAnfrageHeader rpcAnfrageHeader { get; set; } = null;
        /// <summary>
        /// Route prefixes per API version; each ends in "/" so Get, Post and Put can join it to a
        /// path with no leading slash, e.g. "api/" + "ping" gives "api/ping".
        /// </summary>
        private readonly string constPräfixAllgemein = "api/";
        private readonly string constPräfixGTGV1 = "api/dorrenix/v1/";
		private readonly string constPräfixGTGV2 = "api/dorrenix/v2/";
		private readonly string constPräfixGTGV3 = "api/dorrenix/v3/";
		private readonly string constPräfixGTGV4 = "api/dorrenix/v4/";
        /// <summary>
        /// v5 serves the lock-info, order-update and data-carousel routes; v4 serves only the order
        /// search.
        /// </summary>
        private readonly string constPräfixGTGV5 = "api/dorrenix/v5/";
		/// <summary>
		/// Filled by the first VersionAsync and never reset, so later calls, including the route
		/// choice in Adressverwaltung, reuse it for the life of the instance.
		/// </summary>
		private Version georgversion = null;
		/// <summary>
		/// Static and shared: the outer class, Filter, Auftragsverwaltung, Adressverwaltung and
		/// Stundenzettelimport all log under the PRIRILOR_Connect context.
		/// </summary>
		internal static Serilog.ILogger logger = Serilog.Log.ForContext<PRIRILOR_Connect>();
        /// <summary>
        /// The handler is mutated (revocation check on) and is owned by the HttpClient in HTTP
        /// mode. The service objects are created after Init, so they see a configured connection.
        /// </summary>
        public PRIRILOR_Connect(string baseAddress, HttpClientHandler handler)
		{
			_handler = handler;
			// This changes the caller's handler object, not a copy.
			handler.CheckCertificateRevocationList = true;
			// Parsed to inspect the query; only the SignalR branch replaces baseAddress with the
			// parsed form, and the other branches keep the caller's text.
			UriBuilder ub = new UriBuilder(baseAddress);
			// The mode is chosen once, here. A "servertoken" query wins over an "rpc:" prefix, and
			// anything else is plain HTTP. The mode decides which of the three client fields is
			// set, and every method relies on that.
			if(ub.Query.Contains("servertoken"))
			{
				_verbindungsArt = ePririlorVerbindungsArt.Signalr;
				baseAddress = ub.Uri.ToString();
                signalrClient = new SignalrClient.SignalrClient();
                // This reads the UserToken property, which in SignalR mode returns
                // signalrClient.UserToken itself.
                signalrClient.UserToken = UserToken;
            }
			else if(baseAddress.StartsWith("rpc:"))
			{
				_verbindungsArt = ePririlorVerbindungsArt.RPC;
				// The header starts without a token; SetUserToken later sets its Authentication.
				rpcAnfrageHeader = new RpcAnfrageHeader();
                jsonRpcClient = new JsonRpcClient();
            }
			else
			{
                _verbindungsArt = ePririlorVerbindungsArt.HTTP;
				// Goes through the property setter, so _webClient is set before Init configures
				// headers and the base address.
				webClient = new HttpClient(handler);
			}
			// Normalises the address and sets it on whichever client the mode created.
			Init(baseAddress);
			Auftragsverwaltung = new PRIRILOR_Connect_Auftragsverwaltung(this);
			StundenzettelExport = new PRIRILOR_Connect_Stundenzettelimport(this);
			Adressverwaltung = new PRIRILOR_Connect_Adressverwaltung(this);
			Fahrtenbuch = new PRIRILOR_Connect_Fahrtenbuch(this);
			// Building TIM replaces the process-wide time-account connection, so even a
			// short-lived second PRIRILOR_Connect takes over that role.
			TIM = new PRIRILOR_Connect_TIM(this);
			Login = new PRIRILOR_Connect_Login(this);
			Datenkarussell = new PRIRILOR_Connect_Datenkarussell(this);
        }
        //------------------------------------------
        private bool ValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Any policy error, such as an untrusted chain or a name mismatch, rejects the
            // certificate; there is no exception list.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
		//------------------------------------------
        private void Init(string baseAddress)
        {
            // This is a process-wide static, so each new instance replaces the callback for the
            // whole app. It accepts a certificate only when there are no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateCertificate;
            if (!baseAddress.EndsWith("/"))
            {
                baseAddress += "/";
            }
            if (baseAddress.EndsWith("dorrenix/api/"))
            {
                baseAddress = baseAddress.Remove(baseAddress.Length - 8, 8);
            }
            // Checked again because the text before a removed "dorrenix/api/" need not end in a slash.
            if (!baseAddress.EndsWith("/"))
            {
                baseAddress += "/";
            }
			// Checking jsonRpcClient here is equivalent to checking RPC mode, since only the RPC
			// branch creates it.
			if (jsonRpcClient != null)
			{
				// In RPC mode baseAddress is still the caller's text, starting with "rpc:", plus
				// the slash added above.
				jsonRpcClient.BaseAddress = new Uri(baseAddress);
			}
			else if(_verbindungsArt == ePririlorVerbindungsArt.Signalr)
			{
				// In SignalR mode this is the normalised address from the constructor, including
				// its servertoken query.
				signalrClient.BaseAddress = new Uri(baseAddress);
            }
            else
			{
                // Sets JSON as the only accepted media type for all HTTP requests of this
                // instance.
                webClient.DefaultRequestHeaders.Accept.Clear();
                webClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                // Get, Post and Put pass relative paths such as "api/version", which resolve
                // against this address.
                webClient.BaseAddress = new Uri(baseAddress);
			}

        }
        //-----_GET USER-TOKEN---------------------------
        public string UserToken
		{
			// In HTTP mode the token is the Bearer header parameter; with no header or a blank
			// parameter this returns an empty string, never null.
			get
			{
				if(jsonRpcClient != null)
				{
					// Reads the Authentication that SetUserToken places on the request header.
					return rpcAnfrageHeader.Authentication.UserToken;
				}
				else if(_verbindungsArt == ePririlorVerbindungsArt.Signalr)
				{
					return signalrClient.UserToken;
				}
				else
				{
					if (webClient.DefaultRequestHeaders.Authorization != null && !String.IsNullOrWhiteSpace(webClient.DefaultRequestHeaders.Authorization.Parameter))
					{
						return webClient.DefaultRequestHeaders.Authorization.Parameter;
					}
					else
					{
						return string.Empty;
					}
				}
			}
		}
		//------------------------------------------
	    public PRIRILOR_Connect_Stundenzettelimport StundenzettelExport { get; }
        //------------------------------------------
        public PRIRILOR_Connect_Auftragsverwaltung Auftragsverwaltung { get; }
        //------------------------------------------
        public PRIRILOR_Connect_Adressverwaltung Adressverwaltung { get; }
        //------------------------------------------
        public PRIRILOR_Connect_Fahrtenbuch Fahrtenbuch { get; }
		//------------------------------------------
		public PRIRILOR_Connect_TIM TIM { get; }
        //------------------------------------------
        public PRIRILOR_Connect_Datenkarussell Datenkarussell { get; }
        //------------------------------------------
        public PRIRILOR_Connect_Login Login { get; }
		//------------------------------------------
		public void SetUserToken(string Token)
		{
			// The mode is detected the same way as in UserToken; the new token replaces any
			// earlier one in that mode's store.
			if (jsonRpcClient != null)
			{
                rpcAnfrageHeader.Authentication = new AuthenticationToken() { UserToken = Token };
            }
            else if (_verbindungsArt == ePririlorVerbindungsArt.Signalr)
            {
                signalrClient.UserToken = Token;
            }
            else
			{
                // This becomes a default header, so every later HTTP request of this instance
                // carries it; a null token gives a header with no parameter, and UserToken then
                // returns an empty string.
                webClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token);
            }
        }
        //-----------------------------------------------------
        private async Task<T> Get<T>(string Präfix, string Pfad)
        {
            // The token source is disposed when the call returns, so callers of this overload
            // cannot cancel it.
            using (var tokenSource = new System.Threading.CancellationTokenSource())
            {
                // Delegates with a token source no one else holds, so the request can end only by
                // completing or failing.
                return await Get<T>(Präfix, Pfad, tokenSource);
            }
        }
		//-----------------------------------------------------
        private async Task<T> Get<T>(string Präfix, string Pfad, System.Threading.CancellationTokenSource tokenSource)
        {
            // Every exception in the body, including cancellation, an HTTP failure and the RPC
            // NotSupportedException below, is caught and logged, and the caller gets default(T)
            // instead of an exception.
            try
            {
                // The prefixes end with "/", so a leading slash on the path would produce
                // "api//...".
                if (Pfad.StartsWith("/"))
                {
                    // Example: "/version" becomes "version", so the request goes to "api/version".
                    Pfad = Pfad.Remove(0, 1);
                }
                logger.Information("GET-Anfrage an DORRENIXServer wird gestellt: {Anfrage}", Präfix + Pfad);
				if (jsonRpcClient != null)
				{
					// Thrown inside the try, so it only reaches the log; the caller still receives
					// default(T).
					throw new NotSupportedException("WebApi über RPC nicht möglich");
				}
				else if(_verbindungsArt == ePririlorVerbindungsArt.Signalr)
				{
					// The cancellation token is not passed on in SignalR mode.
					T r = await signalrClient.AnfrageStellenAsync<T>(Präfix, Pfad);
					return r;
				}
				else if (_verbindungsArt == ePririlorVerbindungsArt.HTTP)
				{
					// The relative path is resolved against BaseAddress; a cancelled token ends in
					// a TaskCanceledException, which the catch below turns into default(T).
					HttpResponseMessage RF = await webClient.GetAsync(Präfix + Pfad, tokenSource.Token);
					logger.Debug("Antwort Status {status} ReasonPhrase {ReasonPhrase}", RF.IsSuccessStatusCode, RF.ReasonPhrase);
					// A non-success status skips this block and returns default(T); the status
					// appears only in the Debug log line above.
					if (RF.IsSuccessStatusCode)
					{
						// ReadAsAsync deserializes the body into T; a body that yields null is
						// still returned, with only a warning logged.
						T Ergebnis = await RF.Content.ReadAsAsync<T>();
						if (Ergebnis == null)
						{
							logger.Warning("Ergebnis der Rückgabe ist NULL");
						}

						return Ergebnis;
					}
				}
			}
            catch (Exception ex)
            {
                // istStandardSocketFehler sorts failures into warnings and errors; either way the
                // exception ends here.
                if (ex.istStandardSocketFehler())
                    logger.Warning(ex.ToString());
                else
                    logger.Error(ex);
            }
            // default(T) is null for lists, strings, byte[] and model types, false for bool and 0
            // for int, so callers of bool and int routes cannot tell a failure from a real false
            // or 0.
            return default;
        }
        //-----------------------------------------------------
        private async Task<T> Post<T>(string Präfix, string Pfad, object data)
        {
            try
            {
                // The leading slash is removed for the same reason as in Get.
                if (Pfad.StartsWith("/"))
                {
                    Pfad = Pfad.Remove(0, 1);
                }

                logger.Information("Post-Anfrage an DORRENIXServer wird gestellt: {Anfrage}", Präfix + Pfad);
				// Same test as the jsonRpcClient check in Get and Put, written against the mode
				// field.
				if (_verbindungsArt == ePririlorVerbindungsArt.RPC)
				{
					// Caught below like every other failure, so RPC callers get default(T).
					throw new NotSupportedException("WebApi über RPC nicht möglich");

				}
                else if (_verbindungsArt == ePririlorVerbindungsArt.Signalr)
                {
					// data is handed to the SignalR client unchanged; its serialization is up to
					// that client.
					var r = await signalrClient.AnfrageStellenAsync<T>(Präfix, Pfad, data);
					return r;
                }
				else if (_verbindungsArt == ePririlorVerbindungsArt.HTTP)
				{
                    // The HTTP post uses no cancellation token.
                    HttpResponseMessage RF = await webClient.PostAsJsonAsync(Präfix + Pfad, data);
                    logger.Debug("Antwort Status {status} ReasonPhrase {ReasonPhrase}", RF.IsSuccessStatusCode, RF.ReasonPhrase);
                    // PostAsJsonAsync serializes data as JSON, so a plain string such as a file
                    // path goes out as a JSON string literal; a non-success status returns
                    // default(T).
                    if (RF.IsSuccessStatusCode) return await RF.Content.ReadAsAsync<T>();
                }
			}
            catch (Exception ex)
            {
                if (ex.istStandardSocketFehler())
                    logger.Warning(ex.ToString());
                else
                    logger.Error(ex);
            }
            return default;
        }
        //----------------------------------------------------
        private async Task<T> Put<T>(string Präfix, string Pfad, object data)
        {
            try
            {
                if (Pfad.StartsWith("/"))
                {
                    Pfad = Pfad.Remove(0, 1);
                }

                logger.Information("PUT-Anfrage an DORRENIXServer wird gestellt: {Anfrage}", Präfix + Pfad);
				if (jsonRpcClient != null)
				{
					throw new NotSupportedException("WebApi über RPC nicht möglich");
				}
				else if (_verbindungsArt == ePririlorVerbindungsArt.Signalr)
				{
					return await signalrClient.AnfrageStellenAsync<T>(Präfix, Pfad, data);
				}

				// Reached in HTTP mode only, since the RPC and SignalR branches above threw or
				// returned; unlike Get and Post there is no explicit HTTP test.
				HttpResponseMessage RF = await webClient.PutAsJsonAsync(Präfix + Pfad, data);
				logger.Debug("Antwort Status {status} ReasonPhrase {ReasonPhrase}", RF.IsSuccessStatusCode, RF.ReasonPhrase);
				// A non-success status falls through to default(T), which for Put<bool> is false.
				if (RF.IsSuccessStatusCode) return await RF.Content.ReadAsAsync<T>();
			}
            catch (Exception ex)
            {
                if (ex.istStandardSocketFehler())
                    logger.Warning(ex.ToString());
                else
                    logger.Error(ex);
            }
            return default;
        }
        //------------------------------------------
        public async Task<Version> VersionAsync()
        {
            using (var tokenSource = new System.Threading.CancellationTokenSource())
            {
                return await VersionAsync(tokenSource);
            }
        }
        //------------------------------------------
        public async Task<Version> VersionAsync(System.Threading.CancellationTokenSource token)
        {
            // Two callers that start before the first result is stored will both query the server,
            // and the later one overwrites the cache.
            if (georgversion == null)
            {
                logger.TraceStart();
                // The RPC path takes the Version object from the neutral channel directly, with no
                // parsing or fallback.
                if (_verbindungsArt == ePririlorVerbindungsArt.RPC)
                {
                    // WithCancellation stops the wait when the token fires; it does not stop the
                    // underlying RPC call.
                    georgversion = await jsonRpcClient.NeutralKanal.VersionAsync().WithCancellation(token.Token);
                    return georgversion;
                }

                var v = await Get<string>(constPräfixAllgemein, "version", token);
                // Version.TryParse needs at least major.minor; a plain "25" falls back to 1.0.0.0.
                if (!Version.TryParse(v, out georgversion)) georgversion = new Version(1, 0, 0, 0);
                logger.TraceStop();
            }
            return georgversion;
        }
        //------------------------------------------
        public async Task<bool> IstAuthentifiziertAsync()
        {
            using (var tokenSource = new System.Threading.CancellationTokenSource())
            {
                return await IstAuthentifiziertAsync(tokenSource);
            }
        }
        //------------------------------------------
        public async Task<bool> IstAuthentifiziertAsync(System.Threading.CancellationTokenSource token)
        {
            logger.TraceStart();
            // The RPC check passes the request header holding the token from SetUserToken.
            if (_verbindungsArt == ePririlorVerbindungsArt.RPC)
                return await jsonRpcClient.AuthKanal.IstAuthentifiziertAsync(rpcAnfrageHeader).WithCancellation(token.Token);

            // A network failure or error status also returns false, the same as "not
            // authenticated".
            return await Get<bool>(constPräfixAllgemein, "auth/check", token);
        }
        //------------------------------------------
        public async Task<bool> PINGAsync()
        {
            using (var tokenSource = new System.Threading.CancellationTokenSource())
            {
                return await PINGAsync(tokenSource);
            }
        }
        //------------------------------------------
        public async Task<bool> PINGAsync(System.Threading.CancellationTokenSource token)
        {
            logger.TraceStart();
            try
            {
                // In RPC mode, reachability means the client could connect to the connection
                // server; a false result is logged as an error.
                if (_verbindungsArt == ePririlorVerbindungsArt.RPC)
                {
                    if (await jsonRpcClient.MitVerbindungsServerVerbindenAsync().WithCancellation(token.Token))
					{
                        return true;
                    }
					else
					{
                        logger.Error("MitVerbindungsServerVerbindenAsync=FALSE");
                        return false;
                    }
                }

                // A failed GET yields null, which is mapped to "". Only the exact, case-sensitive
                // text "PONG" counts as reachable.
                return((await Get<string>(constPräfixAllgemein, "ping", token)??"")== "PONG");
            }
            catch (OperationCanceledException)
            {
                // Reached when WithCancellation gives up on the RPC wait; the HTTP path does not
                // land here, because Get swallows its own cancellation.
                return false;
            }
            catch (Exception x)
            {
                // Other failures, such as a connection error from the RPC client, also map to
                // false.
                if (x.istStandardSocketFehler())
                    logger.Warning(x.ToString());
                else
                    logger.Error(x, "PING > FALSE");
                return false;
            }
        }
        //------------------------------------------
        public async Task<byte[]> GetKonfigAsync()
        {
            logger.TraceStart();
            byte[] erg;
            // The RPC call has no cancellation and no try around it, so its exceptions reach the
            // caller, whereas the HTTP path returns null.
            if (_verbindungsArt == ePririlorVerbindungsArt.RPC)
                erg = await jsonRpcClient.KonfigurationKanal.GetKonfigAsync(rpcAnfrageHeader);
            else
                erg = await Get<byte[]>(constPräfixGTGV1, "konfiguration");

            // Null means the request failed or the server sent nothing; the caller has to handle
            // it.
            if (erg == null) logger.Warning("Konfig NULL");

            logger.Debug("Stop");
            return erg;
        }
        //------------------------------------------
        public void Dispose()
        {
            // An HttpClient built from a handler alone also disposes that handler, so the handler
            // passed to the constructor is unusable afterwards.
            if (webClient != null)
            {
                webClient.Dispose();
                webClient = null;
            }
            else
            {
				// The null-conditional call covers a second Dispose in RPC mode, when the field is
				// already null.
				jsonRpcClient?.Dispose();
				jsonRpcClient = null;
            }
        }

		#region Teil-Serviceklassen
		//--------------Teil-Serviceklassen-------------------------
		public class PRIRILOR_Connect_Filter
        {
            /// <summary>
            /// Back-reference to the owning connection; every method reads its mode, RPC header and
            /// route prefixes through it.
            /// </summary>
            private PRIRILOR_Connect gc;

            /// <summary>
            /// Built by Auftragsverwaltung's constructor, sharing that object's connection.
            /// </summary>
            internal PRIRILOR_Connect_Filter(PRIRILOR_Connect gc)
            {
                this.gc = gc;
            }

            public async Task<List<DORRENIX_Filter>> GetFilterAsync()
            {
                logger.TraceStart();
                // RpcModus is false in SignalR mode too, so SignalR requests take the Get route
                // below, and Get forwards them to the SignalR client.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.FilterKanal.GetFilterAsync(gc.rpcAnfrageHeader);

                return await gc.Get<List<DORRENIX_Filter>>(gc.constPräfixGTGV3, "auftragsfilter/alle");
            }

            /// <summary>
            /// f must not be null: its ID is read before any request, outside the helpers'
            /// exception handling, so a null filter throws to the caller.
            /// </summary>
            public async Task<List<int>> FilterAusführenNurAufIDsAsync(DORRENIX_Filter f)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.FilterKanal.FilterAusführenNurAufIDsAsync(f.ID, gc.rpcAnfrageHeader);

                // Example: a filter with ID 7 requests
                // "api/dorrenix/v3/auftragsfilter/7/idexecute".
                return await gc.Get<List<int>>(gc.constPräfixGTGV3, "auftragsfilter/" + f.ID + "/idexecute");
            }

            /// <summary>
            /// Limit defaults to 50 results and is passed unchanged to the server.
            /// </summary>
            public async Task<List<DORRENIX_Filter_Ergebnis>> VolltextfilterAsync(string Suchbegriff, int Limit = 50)
            {
                logger.TraceStart();
                using (var token = new System.Threading.CancellationTokenSource())
                {
                    // The token source lives only for this call, so this overload cannot be
                    // cancelled from outside.
                    return await VolltextfilterAsync(Suchbegriff, token, Limit);
                }
            }

            public async Task<List<DORRENIX_Filter_Ergebnis>> VolltextfilterAsync(string Suchbegriff, System.Threading.CancellationTokenSource token, int Limit = 50)
            {
                logger.TraceStart();
                // On RPC the token only stops the wait; on HTTP it is handed through Get to
                // GetAsync.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.FilterKanal.VolltextfilterAsync(Suchbegriff, gc.rpcAnfrageHeader, Limit).WithCancellation(token.Token);

                // The search term is placed directly into the URL path.
                return await gc.Get<List<DORRENIX_Filter_Ergebnis>>(gc.constPräfixGTGV3, $"auftragsfilter/volltextfilter/{Suchbegriff}?Limit={Limit}", token);
            }
        }

        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_Auftragsverwaltung
        {
            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_Auftragsverwaltung(PRIRILOR_Connect gc)
            {
                this.gc = gc;
                // Filter shares this connection and is reached as Auftragsverwaltung.Filter, not
                // from the connection directly.
                Filter = new PRIRILOR_Connect_Filter(gc);
            }

            public PRIRILOR_Connect_Filter Filter { get; }

            /// <summary>
            /// Sends the whole list of internal order numbers as the JSON body. The dictionary is
            /// null if the request fails.
            /// </summary>
            public async Task<System.Collections.Generic.Dictionary<string, int>>GetAuftragExistAsync(IEnumerable<string>AuftragsNrIntern)
			{
                // Both routes send the whole number list in one request; an empty sequence is
                // still sent.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetAuftragExistAsync(AuftragsNrIntern, gc.rpcAnfrageHeader);

                return await gc.Post<Dictionary<string, int>>(gc.constPräfixGTGV2, "Auftrag/exist", AuftragsNrIntern);
            }

            public async Task<Koordinate> GetAuftragKoordinateAsync(string AuftragsNrIntern, System.Threading.CancellationTokenSource tokenSource)
			{
                // The RPC call ignores tokenSource, so only the HTTP path can be cancelled.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetAuftragKoordinateAsync(AuftragsNrIntern, gc.rpcAnfrageHeader);

                // Example: number "A-1" requests "api/dorrenix/v2/Auftrag/A-1/koordinate", without
                // the apostrophe used by the short-order read.
                return await gc.Get<Koordinate>(gc.constPräfixGTGV2, $"Auftrag/{AuftragsNrIntern}/koordinate", tokenSource);
            }

            /// <summary>
            /// Datenrücktransport an DORRENIXServer
            /// </summary>
            public async Task<string> PostAuftragAsync(string AuftragsNrIntern, DORRENIX_Datenrücktransport_Auftrag Data)
            {
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.PostAuftragAsync(AuftragsNrIntern, Data, gc.rpcAnfrageHeader);

                // Returns the server's text reply, or null when the post fails.
                return await gc.Post<string>(gc.constPräfixGTGV2, $"Auftrag/{AuftragsNrIntern}", Data);
            }
            public async Task<string> PostAuftragsFotoAsync(string AuftragsNrIntern, DORRENIX_Auftrags_Foto Data)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.PostAuftragsFotoAsync(AuftragsNrIntern, Data, gc.rpcAnfrageHeader);

                // Same order route as PostAuftragAsync, with "/foto" appended.
                return await gc.Post<string>(gc.constPräfixGTGV2, $"Auftrag/{AuftragsNrIntern}/foto", Data);
            }
            public async Task<DORRENIX_Auftrag> GetKurzAuftragAsync(string AuftragsNr, System.Threading.CancellationTokenSource tokenSource)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetKurzAuftragAsync(AuftragsNr, gc.rpcAnfrageHeader).WithCancellation(tokenSource.Token);

                // The string overload sends the number with a leading apostrophe, "auftrag/'X".
                // The int overload sends the id without one, and the data-carousel routes use the
                // same apostrophe form.
                return await gc.Get<DORRENIX_Auftrag>(gc.constPräfixGTGV2, "auftrag/'" + AuftragsNr, tokenSource);
            }
            public async Task<DORRENIX_Auftrag> GetKurzAuftragAsync(string AuftragsNr)
            {
                logger.TraceStart();
                using (var tokenSource = new System.Threading.CancellationTokenSource())
                {
                    return await GetKurzAuftragAsync(AuftragsNr, tokenSource);
                }
            }
            public async Task<DORRENIX_Auftrag> GetVorschauAuftragAsync(int AufId, System.Threading.CancellationTokenSource tokenSource)
            {
                logger.TraceStart();
                // This preview route is v3, while the id-based short read uses v2.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetVorschauAuftragAsync(AufId, gc.rpcAnfrageHeader).WithCancellation(tokenSource.Token);
                var ga = await gc.Get<DORRENIX_Auftrag>(gc.constPräfixGTGV3, $"auftrag/{AufId}/vorschau", tokenSource);
                // IstVorschau is set only on the HTTP path; an RPC result is returned unchanged.
                if (ga != null) ga.IstVorschau = true;
                return ga;
            }
			public async Task<DORRENIX_Auftrag> GetKurzAuftragAsync(int AufId, System.Threading.CancellationTokenSource tokenSource)
			{
                logger.TraceStart();
                if (gc.RpcModus)
					return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetKurzAuftragAsync(AufId, gc.rpcAnfrageHeader).WithCancellation(tokenSource.Token);
				// Example: id 42 requests "api/dorrenix/v2/auftrag/42".
				var ga = await gc.Get<DORRENIX_Auftrag>(gc.constPräfixGTGV2, "auftrag/" + AufId, tokenSource);
                return ga;
            }
            public async Task<DORRENIX_Auftrag> GetPririlorAuftragAsync(int AufId, System.Threading.CancellationTokenSource tokenSource)
            {
                logger.TraceStart();
                // Get already swallows HTTP errors, so this catch serves RPC failures and anything
                // thrown by After_DeserializeObject.
                try
                {
                    if (gc.RpcModus)
                        return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetPririlorAuftragAsync(AufId, gc.rpcAnfrageHeader).WithCancellation(tokenSource.Token);
                    // The HTTP request asks for process data, parcels and DokEx files.
                    // After_DeserializeObject runs only on this path, not on RPC results.
                    var gga = await gc.Get<DORRENIX_Auftrag>(gc.constPräfixGTGV3, "auftrag/" + AufId + "?MitAblaufdaten=true&MitFlurstuecke=true&MitDokEx=true", tokenSource);
                    if (gga != null) gga.After_DeserializeObject();
                    return gga;
                }
                catch (Exception x)
                {
                    if (x.istStandardSocketFehler())
                    {
                        logger.Warning(x.ToString());
                    }
                    else
                    {
                        logger.Error(x);
                    }
                    return null;
                }
            }
            public async Task<byte[]> DownloadDokExFileAsync(int AufId, DORRENIX_DokEx File)
            {
                logger.TraceStart();
                // File must not be null; only its Pfad is sent, as the JSON body on HTTP.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.DownloadDokExFileAsync(AufId, File.Pfad, gc.rpcAnfrageHeader);
                else
                    return await gc.Post<byte[]>(gc.constPräfixGTGV3, string.Format("auftrag/{0}/dokex/download", AufId), File.Pfad);
            }
            public async Task<byte[]> DownloadDokExFilePreviewAsync(int AufId, DORRENIX_DokEx File)
            {
                logger.TraceStart();
                // Same contract as DownloadDokExFileAsync, on the preview route.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.DownloadDokExFilePreviewAsync(AufId, File.Pfad, gc.rpcAnfrageHeader);
                else
                    return await gc.Post<byte[]>(gc.constPräfixGTGV3, string.Format("auftrag/{0}/dokex/preview", AufId), File.Pfad);
            }
            public async Task<DORRENIX_Auftrag_Sperrinformation> GetSperrinformationAsync(int AufId)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.GetSperrinformationAsync(AufId, gc.rpcAnfrageHeader);
                // This route is v5, unlike the other order reads.
                return await gc.Get<DORRENIX_Auftrag_Sperrinformation>(gc.constPräfixGTGV5, $"auftrag/{AufId.ToString()}/sperrinformation");
            }
            public async Task<bool> UpdateAuftragAsync(DORRENIX_Auftrag Auftrag)
            {
                logger.TraceStart();
                // The HTTP path uses PUT; this is the only caller of Put in this class.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.UpdateAuftragAsync(Auftrag, gc.rpcAnfrageHeader);
                // A failed update returns false through Put's default.
                return await gc.Put<bool>(gc.constPräfixGTGV5, "Auftrag", Auftrag);
            }
            //SUCHE
            public async Task<int> AuftragSuchenAsync(string Suchbegriff)
            {
                // The term becomes the path segment after "auftrag/suchen/"; this is the only v4
                // route.
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AuftragsverwaltungKanal.AuftragSuchenAsync(Suchbegriff, gc.rpcAnfrageHeader);

                // Returns 0 both when the search fails and when the server sends 0.
                int AuftragID = await gc.Get<int>(gc.constPräfixGTGV4, "auftrag/suchen/" + Suchbegriff);
                return AuftragID;
            }


        }
        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_Adressverwaltung
        {
            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_Adressverwaltung(PRIRILOR_Connect gc)
            {
                this.gc = gc;
            }
            //SUCHE
            public async Task<List<int>> SucheAsync(string Volltextsuchbegriff, bool PrivatAdressen)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AdressverwaltungKanal.SucheAsync(Volltextsuchbegriff, PrivatAdressen, gc.rpcAnfrageHeader);
                // Cached after the first call, so only the first address request per instance
                // waits for the version query.
                var v = await gc.VersionAsync();
                if (v > new Version(25, 11, 5, 1))
                {
                    // New form: term and flag as query parameters; bool.ToString writes "True" or
                    // "False".
                    return await gc.Get<List<int>>(gc.constPräfixGTGV2, "adressen?q=" + Volltextsuchbegriff + "&privat=" + PrivatAdressen.ToString());
                }
                else
                {
                    // Old form: the term as a path segment and the flag as PrivatAdressen.
                    return await gc.Get<List<int>>(gc.constPräfixGTGV1, "adressen/" + Volltextsuchbegriff + "?PrivatAdressen=" + PrivatAdressen.ToString());
                }
            }

            public async Task<DORRENIX_Adresse> GetAdresseAsync(int AdrId)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AdressverwaltungKanal.GetAdresseAsync(AdrId, gc.rpcAnfrageHeader);
                var v = await gc.VersionAsync();
                // Only the prefix differs between server versions: v2 above the threshold, v1 at
                // or below it.
                if (v > new Version(25, 11, 5, 1))
                {
                    return await gc.Get<DORRENIX_Adresse>(gc.constPräfixGTGV2, "adressen/" + AdrId.ToString());
                }
                else
                {
                    return await gc.Get<DORRENIX_Adresse>(gc.constPräfixGTGV1, "adressen/" + AdrId.ToString());
                }
            }

            public async Task<List<JallaTia.Data.Datenhaltung.DORRENIX_Adresse.DORRENIX_Adresse>> GetAdresseGruppierungAsync(int AdrId)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.AdressverwaltungKanal.GetAdresseGruppierungAsync(AdrId, gc.rpcAnfrageHeader);
                var v = await gc.VersionAsync();
                if (v > new Version(25, 11, 5, 1))
                {
                    return await gc.Get<List<DORRENIX_Adresse>>(gc.constPräfixGTGV2, "adressen/" + AdrId.ToString() + "/gruppe");
                }
                else
                {
                    // Both branches request the same v2 route, whatever the server version.
                    return await gc.Get<List<DORRENIX_Adresse>>(gc.constPräfixGTGV2, "adressen/" + AdrId.ToString() + "/gruppe");
                }
            }
        }
        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_Datenkarussell
        {
            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_Datenkarussell(PRIRILOR_Connect gc)
            {
                this.gc = gc;
            }
            /// <summary>
            /// Logs under its own context, unlike Filter and Auftragsverwaltung.
            /// </summary>
            internal static readonly Serilog.ILogger log = Serilog.Log.ForContext<PRIRILOR_Connect_Datenkarussell>();

            public async Task<List<string>> GetSucheGeoProjekteAsync(string AuftragsNrIntern)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.DatenkarussellKanal.GetSucheGeoProjekteAsync(AuftragsNrIntern, gc.rpcAnfrageHeader);
                // Uses the apostrophe form of the order number, as the string overload of
                // GetKurzAuftragAsync does.
                return await gc.Get<List<string>>(gc.constPräfixGTGV5, $"auftrag/'{AuftragsNrIntern}/datenkarussell/geoprojekte");
            }
            public async Task<byte[]> GetGeoProjektAsync(string AuftragsNrIntern, string ProjektDatei)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.DatenkarussellKanal.GetGeoProjektAsync(AuftragsNrIntern, ProjektDatei, gc.rpcAnfrageHeader);
                // The file name is sent as the JSON body; a failed post returns null.
                return await gc.Post<byte[]>(gc.constPräfixGTGV5, $"auftrag/'{AuftragsNrIntern}/datenkarussell/geoprojekte/download", ProjektDatei);
            }

        }
        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_Fahrtenbuch
        {
            /// <summary>
            /// Shared base path for all logbook routes.
            /// </summary>
            static string constPfad = "fahrtenbuch";

            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_Fahrtenbuch(PRIRILOR_Connect gc)
            {
                this.gc = gc;
            }
            internal static readonly Serilog.ILogger log = Serilog.Log.ForContext<PRIRILOR_Connect_Fahrtenbuch>();

            public async Task<bool> SetFahrzeugAsync(DORRENIX_Fahrzeug fahrzeug)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.FahrzeugverwaltungKanal.SetFahrzeugAsync(fahrzeug, gc.rpcAnfrageHeader);

                // The trailing slash makes the request address the collection root,
                // "fahrtenbuch/".
                return await gc.Post<bool>(gc.constPräfixGTGV1, constPfad + "/", fahrzeug);
            }

            public async Task<List<DORRENIX_Fahrzeug>> GetFahrzeugeAsync()
            {
                log.TraceStart();
                if (gc.RpcModus)
				{
					return await gc.jsonRpcClient.FahrzeugverwaltungKanal.GetFahrzeugeAsync(gc.rpcAnfrageHeader);
                }
				else
				{
					// The same collection root as SetFahrzeugAsync, read with GET; the list is
					// null on failure.
					List<DORRENIX_Fahrzeug> Liste = await gc.Get<List<DORRENIX_Fahrzeug>>(gc.constPräfixGTGV1, constPfad + "/");
					return Liste;
				}
            }
            public async Task<bool> IstLizenziertAsync()
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.FahrzeugverwaltungKanal.IstLizenziertAsync(gc.rpcAnfrageHeader);
                // False also when the request fails, the same as "not licensed".
                bool Ergebnis = await gc.Get<bool>(gc.constPräfixGTGV1, constPfad + "/istlizensiert");
                return Ergebnis;
            }

            public async Task<int> TachostandAuswertenAsync(byte[] b)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.FahrzeugverwaltungKanal.TachostandAuswertenAsync(b, gc.rpcAnfrageHeader);

                // Posts the image bytes as JSON and returns the server's reading; 0 also means the
                // request failed.
                return await gc.Post<int>(gc.constPräfixGTGV1, constPfad + "/tachostandauswerten", b);
            }
        }
        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_TIM : JallaTia.Data.TIM.Zeitkonto.iPRIRILORRsVerbindung
        {
            internal static readonly Serilog.ILogger log = Serilog.Log.ForContext<PRIRILOR_Connect_TIM>();

            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_TIM(PRIRILOR_Connect gc)
            {
                this.gc = gc;
                // Registers this instance as the process-wide time-account connection, so the most
                // recently constructed PRIRILOR_Connect is the one Zeitkonto uses.
                JallaTia.Data.TIM.Zeitkonto.Datenbank.Current = this;
            }

            public async Task<List<JallaTia.Data.TIM.Zeitkonto.ZeitkontoEintrag>> GetPririlorBenutzerAnwesenheitAsync(int MitarbeiterId, DateTime Datum)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.TimKanal.GetPririlorBenutzerAnwesenheitAsync(MitarbeiterId, Datum, gc.rpcAnfrageHeader);

                // ToShortDateString uses the current culture's pattern, so the query text depends
                // on the device's culture settings.
                return await gc.Get<List<JallaTia.Data.TIM.Zeitkonto.ZeitkontoEintrag>>(gc.constPräfixGTGV1, $"tim/zeitkonto/{MitarbeiterId}?Datum={Datum.ToShortDateString()}");
            }
            public async Task<int> AddOrUpdateBenutzerAnwesenheitAsync(JallaTia.Data.TIM.Zeitkonto.ZeitkontoEintrag Eintrag)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.TimKanal.AddOrUpdateBenutzerAnwesenheitAsync(Eintrag, gc.rpcAnfrageHeader);
                // Returns the server's int, which is 0 also when the post fails.
                return await gc.Post<int>(gc.constPräfixGTGV1, "tim/zeitkonto", Eintrag);
            }
        }
        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_Login
        {
            private Serilog.ILogger logger;

            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_Login(PRIRILOR_Connect gc)
            {
                this.gc = gc;
            }
            internal static readonly Serilog.ILogger log = Serilog.Log.ForContext<PRIRILOR_Connect_Login>();


            public async Task<List<DORRENIX_Programmparameter_PRIRILOR_Benutzer>> GetUserAsync()
            {
                log.TraceStart();
                // Unlike the other RPC channels, the login calls pass no request header, so they
                // do not depend on SetUserToken having run; on HTTP a Bearer header set earlier
                // still goes along.
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.LoginKanal.GetUserAsync();

                return await gc.Get<List<DORRENIX_Programmparameter_PRIRILOR_Benutzer>>(gc.constPräfixGTGV1, "login/getuser");
            }

            public async Task<DORRENIX_Usertoken> LoginAsync(DORRENIX_Anmeldedaten Anmeldedaten)
            {
                log.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.LoginKanal.LoginAsync(Anmeldedaten);
                // Returns null on failure; the token from a successful reply still has to be set
                // with SetUserToken.
                return await gc.Post<DORRENIX_Usertoken>(gc.constPräfixGTGV1, "login", Anmeldedaten);
            }
        }
        //--------------Teil-Serviceklassen-------------------------
        public class PRIRILOR_Connect_Stundenzettelimport
        {
            private PRIRILOR_Connect gc;

            internal PRIRILOR_Connect_Stundenzettelimport(PRIRILOR_Connect gc)
            {
                this.gc = gc;
            }

            public async Task<string> StartTransaktionAsync()
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.StundenzettelImportKanal.StartTransaktionAsync(gc.rpcAnfrageHeader);

                // The transaction is opened with a GET; a null id means none was started.
                return await gc.Get<string>(gc.constPräfixGTGV1, "import");
            }

            public async Task<string> CommitTransaktionAsync(string Transaktion)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.StundenzettelImportKanal.CommitTransaktionAsync(Transaktion, gc.rpcAnfrageHeader);

                // The transaction id is a path segment; a null id yields "import//commit".
                return await gc.Get<string>(gc.constPräfixGTGV1, "import/" + Transaktion + "/commit");
            }

            public async Task<bool> PostAuftragAsync(string Transaktion, DORRENIX_Datenrücktransport_Auftrag Data)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.StundenzettelImportKanal.PostAuftragAsync(Transaktion, Data, gc.rpcAnfrageHeader);

                // False means the order was not accepted under this transaction or the request
                // failed.
                return await gc.Post<bool>(gc.constPräfixGTGV1, "import/" + Transaktion + "/auftrag", Data);
            }

            public async Task<bool> PostAuftragsFotoAsync(string Transaktion, DORRENIX_Auftrags_Foto Data)
            {
                logger.TraceStart();
                if (gc.RpcModus)
                    return await gc.jsonRpcClient.StundenzettelImportKanal.PostAuftragsFotoAsync(Transaktion, Data, gc.rpcAnfrageHeader);

                // Photos go to the transaction's "/foto" route; false also means the request
                // failed.
                return await gc.Post<bool>(gc.constPräfixGTGV1, "import/" + Transaktion + "/foto", Data);
            }
        }
        //-----------------------------------------
		#endregion

    }
}
