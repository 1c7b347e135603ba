/*
 * Sends a text prompt, optionally with a JPEG image, to the Gemini generateContent REST endpoint
 * and returns the first text part of the reply. AntwortGenerierenAsync builds the request body
 * from anonymous objects and serializes it with null properties left out. It fills the URL
 * template from Version, Model and ApiKey and posts the body. The reply is deserialized into the
 * Antworten classes, and the first candidate's first part text is handed to AntwortBereinigen,
 * which strips a leading xml or json code fence. Errors raised inside the request block, a
 * non-success status and missing reply fields all yield null.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

using IXRITRA.Logging;
using Serilog;

namespace IXRITRA.Funktionen.AI.GPT
{
    public class GoogleGemini
    {
        /// <summary>
        /// The placeholders are filled by plain string Replace calls, so the substituted values are
        /// not URL-escaped.
        /// </summary>
        private static readonly string apiUrl = "https://generativelanguage.googleapis.com/{version}/models/{model}:generateContent?key={key}";
        private ILogger Logger { get; set; }
        public string ApiKey { get; set; } = "YOUR_API_KEY";
        public string Version { get; set; } = "v1beta";
        public string Model { get; set; } = "gemini-2.5-flash";

        public GoogleGemini()
        {
            Logger=Log.Logger;
        }

        public async Task<string> AntwortGenerierenAsync(string Nachricht, byte[]? imageJpg = null)
        {
            Logger.TraceStart(nameof(AntwortGenerierenAsync));
            Logger.Debug("{version}", Version);
            Logger.Debug("{model}", Model);
            Logger.Debug("Nachricht: {0}", Nachricht);

            using var client = new GsHttpClient();
            // With no image this stays null, and the filter below removes it from the parts.
            var inline = imageJpg == null ? null : new { inline_data = new { mime_type = "image/jpg", data = Convert.ToBase64String(imageJpg) } };

           var requestData = new
            {
                contents = new[]
                {
                    new
                    {
                        // After null filtering the array is either [image, text] or just [text],
                        // so the image always precedes the prompt.
                        parts = new object[]
                         {
                             inline==null ? null : inline,
                             new { text = $"{Nachricht}" }
                         }.Where(p => p != null).ToArray()
                    }
                }
            };
            
            // CamelCase leaves the already lower-case and snake_case names such as mime_type and
            // inline_data unchanged.
            var jsonRequest = JsonSerializer.Serialize(requestData,new JsonSerializerOptions()
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
            });
            var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");

            try
            {
                var url=apiUrl.Replace("{version}", Version).Replace("{model}", Model).Replace("{key}", ApiKey);
                // The key placeholder is not substituted here, so the API key does not reach the
                // log.
                Logger.Debug("Url: {0}", apiUrl.Replace("{version}", Version).Replace("{model}", Model));
                var httpResponse = await client.PostAsync(url, content);
                if (httpResponse.IsSuccessStatusCode)
                {
                    // Fields missing from the reply stay null, hence the step-by-step null checks
                    // below.
                    var jsonResponse=await httpResponse.Content.ReadFromJsonAsync< Antworten.Response >();
                    Logger.Debug("Antwort {0}", jsonResponse);
                    
                    if(jsonResponse==null)
                        return null;

                    if (jsonResponse.candidates == null)
                        return null;

                    if (jsonResponse.candidates.Any())
                    {
                        var c = jsonResponse.candidates.First();
                        if (c.content == null) return null;

                        // Only the first candidate and its first part are used; further candidates
                        // or parts are ignored.
                        if (c.content.parts != null && c.content.parts.Any())
                            return AntwortBereinigen(  c.content.parts.First().text);

                    }
                    return null;
                }
                Logger.Error("Fehler bei der Anfrage: {0}", httpResponse.StatusCode);
                return null;
            }
            catch(Exception ex) 
            {
                // Network failures and malformed JSON end up here and are returned as null, like
                // other failures.
                Logger.Error("Fehler: {0}",ex);
                return null;
            }

        }
        /// <summary>
        /// For example, "```json\n{\"a\":1}\n```" loses its 7-character prefix, is trimmed, has its
        /// trailing backticks removed and becomes {"a":1}. Substring(6) and Substring(7) skip
        /// exactly the two prefixes.
        /// </summary>
        private string AntwortBereinigen(string value)
        {
            Logger.TraceStart(nameof(AntwortBereinigen));
            Logger.Debug("Value {0}", value);
            if (value == null)
            {
                Logger.Warning("Antwort ist NULL");
                return value;
            }

            // The fence must start at the very first character. A plain ``` fence or any other
            // fence language is left unchanged apart from the final Trim.
            if (value.StartsWith("```xml"))
            {
                value = value.Substring(6).Trim().TrimEnd('`').Trim();
            }
            else if (value.StartsWith("```json"))
            {
                value = value.Substring(7).Trim().TrimEnd('`').Trim();
            }
            Logger.Information("Antwort: {0}", value);
            return value.Trim();
        }
    }
}
