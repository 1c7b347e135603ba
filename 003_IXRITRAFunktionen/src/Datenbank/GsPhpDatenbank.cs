/*
 * Runs SQL text against a remote HTTP endpoint instead of a local database driver. Every query is
 * posted as a form to the URL in Einstellungen.ConnectionString, with three fields: the SQL, the
 * parameters serialized to JSON, and the API key. The untyped QueryAsync returns the reply as a
 * raw JsonArray, and QueryAsync<T> deserializes it into a sequence of T. The scalar, single and
 * first helpers call one of these two and pick rows from the result. A reply that cannot be read
 * as JSON is rethrown as an Exception whose message is the response body.
 */
using IXRITRA.Logging;

using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IXRITRA.Funktionen.Datenbank
{
	public class GsPhpDatenbank
	{
        /// <summary>
        /// Created once in the constructor and reused by both QueryAsync overloads for every
        /// request.
        /// </summary>
        private GsHttpClient _httpClient;

		public VerbindungsEinstellungen Einstellungen { get; }

        private string ApiKey { get; }

		public GsPhpDatenbank(VerbindungsEinstellungen Einstellungen, string apiKey)
		{
			this.Einstellungen = Einstellungen;
            ApiKey = apiKey;
            _httpClient = new GsHttpClient();
        }

        public async Task<JsonArray> ExecuteReaderAsync(string commandText, object parameters = null)
        {
            return await QueryAsync(commandText, parameters);
        }

        /// <summary>
        /// Builds the three form fields sent with every request; parameters becomes one JSON
        /// string, so a null parameter object is sent as the text "null".
        /// </summary>
        private Dictionary<string, string> getPostData(string commandText, object parameters = null)
        {
            return new()
            {
                { "sql", commandText},
                { "params", JsonSerializer.Serialize(parameters) },
                { "api_Key", ApiKey }
            };
        }

        public async Task<JsonArray> QueryAsync(string commandText, object parameters = null)
        {
            var content = new FormUrlEncodedContent(getPostData(commandText, parameters));
            try
            {
                HttpResponseMessage response = await _httpClient.PostAsync(this.Einstellungen.ConnectionString, content);
                // Check that response was successful or throw exception
                response.EnsureSuccessStatusCode();
                // A non-success status has already thrown above; here a body that cannot be parsed
                // as a JSON array becomes an exception carrying the raw body text, so the server's
                // own message reaches the caller.
                try
                {
                    return await response.Content.ReadFromJsonAsync<JsonArray>();
                }
                catch (Exception e)
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<T> ExecuteScalarAsync<T>(string commandText, object parameters = null)
        {
            var result = await QueryAsync(commandText, parameters);
            // The scalar is the value of the first property of the first row, e.g. a reply
            // [{"anzahl":5}] yields 5 for T = int; a JSON null body gives default(T), while an
            // empty array makes result[0] throw.
            if (result != null) return JsonSerializer.Deserialize<T>(result[0].AsObject().First().Value);
            return default(T);
        }

        public async Task<T> QuerySingleAsync<T>(string commandText, object parameters = null)
        {
            var result = await QueryAsync<T>(commandText, parameters);
            // Throws unless exactly one row came back, so both zero rows and two rows end in
            // InvalidOperationException.
            if (result.Count() == 1) return result.First();
            throw new InvalidOperationException("Ergebnismenge != 1");
        }

        public async Task<T> QuerySingleOrDefaultAsync<T>(string commandText, object parameters = null)
        {
            var result = await QueryAsync<T>(commandText, parameters);
            // Zero rows give default(T), one row gives that row, and two or more rows throw.
            switch (result.Count())
            {
                case 0:
                    return default(T);
                case 1:
                    return result.First();
                default:
                    throw new InvalidOperationException("Ergebnismenge != 0 oder 1");
            }
        }

        public async Task<T> QueryFirstAsync<T>(string commandText, object parameters = null)
        {
            var result = await QueryAsync<T>(commandText, parameters);
            if (result.Any()) return result.First();
            throw new InvalidOperationException("Ergebnismenge != 0 oder 1");
        }

        public async Task<T> QueryFirstOrDefaultAsync<T>(string commandText, object parameters = null)
        {
            var result = await QueryAsync<T>(commandText, parameters);
            // An empty result array gives default(T) instead of throwing.
            return result.FirstOrDefault();
        }

        public async Task<IEnumerable<T>> QueryAsync<T>(string commandText, object parameters = null)
        {
            var content = new FormUrlEncodedContent(getPostData(commandText, parameters));
            try
            {
                HttpResponseMessage response = await _httpClient.PostAsync(this.Einstellungen.ConnectionString, content);
                // Check that response was successful or throw exception
                response.EnsureSuccessStatusCode();
                try
                {
                    // Same request as the untyped QueryAsync, but each row object of the JSON
                    // array is deserialized directly into one T.
                    return await response.Content.ReadFromJsonAsync<IEnumerable<T>>();
                }
                catch (Exception e)
                {
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        public class VerbindungsEinstellungen
        {
            /// <summary>
            /// Used as the URL that every query form is posted to.
            /// </summary>
            public string ConnectionString { get; set; }
        }
    }
}
