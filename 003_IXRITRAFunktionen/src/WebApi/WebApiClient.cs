/*
 * Typed HTTP client for a backend web API. Each instance takes its base address and timeout from
 * the static Einstellungen fields and uses either GsProxy's shared handler or a supplied one.
 * PingAsync and UhrzeitAsync send GET requests that ask for JSON and decode the body with the
 * ReadAsAsync extension. That extension chooses JSON or XML deserialisation by the response's
 * media type. PostAsJsonAsync serialises an object with Json.NET and posts it as UTF-8 JSON.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using IXRITRA.Funktionen.Proxy;

using Newtonsoft.Json;

using Serilog;

namespace IXRITRA.Funktionen.WebApi
{
    public class Einstellungen
    {
        /// <summary>
        /// These are read only in the constructors, so changing them affects only clients created
        /// afterwards.
        /// </summary>
        public static Uri BaseAdress = new Uri("https://webapi.backend.example/");
        public static TimeSpan Timeout = TimeSpan.FromMinutes(30);
    }
    public class WebApiClient : HttpClient
    {
        public WebApiClient(HttpMessageHandler handler) : base(handler)
        {
            this.BaseAddress = Einstellungen.BaseAdress;
            this.Timeout = Einstellungen.Timeout;
        }

        public WebApiClient() : base(GsProxy.HttpClientHandler)
        {
            this.BaseAddress = Einstellungen.BaseAdress;
            this.Timeout = Einstellungen.Timeout;
        }

        /// <summary>
        /// leise - im Fehlerfall wird protokolliert und false zurückgegeben
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PingAsync()
        {
            try
            {
                // Clearing first keeps repeated calls on the same client from stacking duplicate
                // Accept entries.
                DefaultRequestHeaders.Accept.Clear();
                DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage reponse = await GetAsync("api/v1/ping/");
                reponse.EnsureSuccessStatusCode();
                // A non-success status, or a null body from an unhandled media type, ends in the
                // catch and yields false. ToUpper makes the check case-insensitive, so "pong"
                // counts as well.
                var result = (await reponse.Content.ReadAsAsync<string>()).ToUpper();
                return result == "PONG";
            }
            catch (Exception Ex)
            {
                Serilog.Log.Logger.ForContext(typeof(WebApiClient)).Error(Ex, "");
                return false;
            }
        }

        /// <summary>
        /// Unlike PingAsync, errors reach the caller. A response that is neither JSON nor XML
        /// yields default(DateTime).
        /// </summary>
        public async Task<DateTime> UhrzeitAsync()
        {
            DefaultRequestHeaders.Accept.Clear();
            DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage reponse = await GetAsync("api/v1/uhrzeit/");
            reponse.EnsureSuccessStatusCode();
            return await reponse.Content.ReadAsAsync<DateTime>();
        }
    }

    public static class Extension
    {
        public static async Task<HttpResponseMessage> PostAsJsonAsync<T>(this WebApiClient client, string requestUri, T obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            return await client.PostAsync(requestUri, new StringContent(json, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Any other media type, such as text/plain, returns default(T) without reading the body. A
        /// response without a Content-Type header leaves ContentType null, and the first check then
        /// throws.
        /// </summary>
        public static async Task<T> ReadAsAsync<T>(this HttpContent Content)
        {
            if (Content.Headers.ContentType.MediaType == "application/json")
            {
                string XMLContent = await Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<T>(XMLContent);
            }
            else if (Content.Headers.ContentType.MediaType == "application/xml")
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                using (var stream = await Content.ReadAsStreamAsync())
                {
                    return (T)serializer.Deserialize(stream);
                }
            }
            else
                return default;
        }
    }
}
