/*
 * Posts messages to Matrix rooms over the client-server HTTP API, authenticated with a bearer
 * token. SendeNachrichtAnAsync serializes a MessageEvent and PUTs it to the room's send endpoint
 * under a fresh transaction id. If the server answers with an event id, it uploads each attachment
 * to the media endpoint and PUTs a file event that points at the returned content URI. Rooms are
 * addressed by id, or through eRaume, which GetRaumId maps to stored ids. Failures are logged and
 * reported as false instead of being thrown.
 */
using IXRITRA.Funktionen.Messanger.MatrixMessanger.Event;
using IXRITRA.Logging;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace IXRITRA.Funktionen.Messanger.MatrixMessanger
{
    public class MatrixClient
    {
        public enum eRaume { DORRENIX, GeoMobileLT, GeowertRa, PRIRILOR, GEO8, GEOmobile2 }

        /// <summary>
        /// Each send needs a different transaction id, or the server treats the PUT as a repeat.
        /// Millisecond time plus a counter keeps two sends in the same millisecond apart:
        /// m&lt;millis&gt;.0, then m&lt;millis&gt;.1, since the counter starts at -1.
        /// </summary>
        private static string CreateTransactionId()
        {
            long Zeit = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            transactionIdIndex++;
            return $"m{Zeit}.{transactionIdIndex}";
        }

        /// <summary>
        /// A new client is built per send; each one carries the bot token as bearer authorization
        /// and the homeserver base address, so the request paths below are relative.
        /// </summary>
        private static HttpClient ErstelleHttpClient()
        {
            return new GsHttpClient()
            {
                DefaultRequestHeaders =
                {
                    Authorization = new AuthenticationHeaderValue("Bearer", tokenIxritraBot)
                },
                BaseAddress = new Uri("https://matrix-client.matrix.org/"),
            };
        }

        private static string GetAnfrageUri(string raumId)
        {
            return $"_matrix/client/r0/rooms/{raumId}/send/m.room.message/{CreateTransactionId()}";
        }

        /// <summary>
        /// Returns null for a value outside the listed cases, and that null then ends up empty in
        /// the request path.
        /// </summary>
        private static string GetRaumId(eRaume raum)
        {
            string raumId = null;
            switch (raum)
            {
                case eRaume.DORRENIX:
                    {
                        raumId = raumIdDORRENIX;
                        break;
                    }
                case eRaume.GeoMobileLT:
                    {
                        raumId = raumIdGEOmobileLT;
                        break;
                    }
                case eRaume.GeowertRa:
                    {
                        raumId = raumIdGEOWERT;
                        break;
                    }
                case eRaume.PRIRILOR:
                    {
                        raumId = raumIdPRIRILOR;
                        break;
                    }
                case eRaume.GEO8:
                    {
                        raumId = raumIdGEO8;
                        break;
                    }
                case eRaume.GEOmobile2:
                    {
                        raumId = raumIdGEOmobile2;
                        break;
                    }
            }

            return raumId;
        }

        /// <summary>
        /// Returns true only when the last PUT yielded a non-empty event id; with attachments, that
        /// is the id of the last file message.
        /// </summary>
        public static async Task<bool> SendeNachrichtAnAsync(string raumId, string nachricht, IEnumerable<string> dateianhange = null)
        {
            ILogger logger = Log.Logger.ForContext<MatrixClient>();

            SerilogExtension.TraceStart(logger, "SendeNachrichtAnAsync");
            string strEventId = null;
            try
            {
                HttpClient httpClient = ErstelleHttpClient();
                StringContent content = null;
                // Nachricht an den Raum senden
                MessageEvent message = new(nachricht);
                using (MemoryStream ms = new())
                {
                    // The message is serialized into a MemoryStream and decoded as UTF-8 into the
                    // JSON string body.
                    await System.Text.Json.JsonSerializer.SerializeAsync(ms, message);
                    ms.Position = 0;
                    content = new StringContent(Encoding.UTF8.GetString(ms.ToArray()), Encoding.Default, "application/json");
                }

                HttpResponseMessage response = await httpClient.PutAsync(GetAnfrageUri(raumId), content);
                // An error body without event_id leaves the id null, which skips the attachments
                // and makes the result false.
                PutResponse putResponse = JsonConvert.DeserializeObject<PutResponse>(await response.Content.ReadAsStringAsync());
                strEventId = putResponse.event_id;

                // Attachments are sent only after the text was accepted, each as its own event
                // after the text.
                if (!string.IsNullOrWhiteSpace(strEventId) && dateianhange != null)
                {
                    foreach (string datei in dateianhange)
                    {
                        // UploadFileAsync throws on a missing extension or a failed upload; that
                        // aborts the remaining attachments, and the catch turns the result to
                        // false.
                        string url = await UploadFileAsync(httpClient, datei);

                        using (MemoryStream ms = new())
                        {
                            await System.Text.Json.JsonSerializer.SerializeAsync(ms, new FileMessageEvent(Path.GetFileName(datei), url));
                            ms.Position = 0;
                            content = new StringContent(Encoding.UTF8.GetString(ms.ToArray()), Encoding.Default, "application/json");
                        }
                        response = await httpClient.PutAsync(GetAnfrageUri(raumId), content);
                        putResponse = JsonConvert.DeserializeObject<PutResponse>(await response.Content.ReadAsStringAsync());
                        strEventId = putResponse.event_id;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception clears the id, so the method reports false even if earlier sends
                // succeeded.
                strEventId = null;
                SerilogExtension.Error(logger, ex);
            }

            SerilogExtension.TraceStop(logger, "SendeNachrichtAnAsync");
            if (string.IsNullOrEmpty(strEventId))
                return false;

            return true;
        }

        public static async Task<bool> SendeNachrichtAnAsync(eRaume raum, string nachricht, IEnumerable<string> dateianhange = null)
        {
            string raumid = GetRaumId(raum);
            return await SendeNachrichtAnAsync(raumid, nachricht, dateianhange);
        }

        /// <summary>
        /// Only the field read here is declared; Newtonsoft ignores the other keys in the response.
        /// </summary>
        private struct PutResponse
        {
            public string event_id;
        }

        private struct UploadResponse
        {
            public string content_uri;
        }

        /// <summary>
        /// Posts the file's raw bytes to the media upload endpoint and returns the content URI the
        /// server assigns.
        /// </summary>
        private static async Task<string> UploadFileAsync(HttpClient httpClient, string filename)
        {
            string extension = Path.GetExtension(filename);
            if (string.IsNullOrEmpty(extension))
                throw new Exception("Es werden nur Uploads mit Datei Extensionen unterstützt: " + filename);

            // The whole path as given, URL-encoded, becomes the filename query parameter.
            string encoded = HttpUtility.UrlEncode(filename);


            var path = $"_matrix/media/r0/upload?filename={encoded}";


            var file = File.ReadAllBytes(filename);
            ByteArrayContent byteContent = new(file);
            // The content type is built from the extension: report.pdf gives application/pdf, and
            // photo.png gives application/png.
            byteContent.Headers.ContentType = new MediaTypeHeaderValue($@"application/{extension.Remove(0, 1)}");
            byteContent.Headers.ContentLength = file.Length;

            var response = await httpClient.PostAsync(path, byteContent);
            response.EnsureSuccessStatusCode();
            UploadResponse uploadResponse = JsonConvert.DeserializeObject<UploadResponse>(await response.Content.ReadAsStringAsync());
            return uploadResponse.content_uri;
        }
        private static string tokenIxritraBot = "<MATRIX_ACCESS_TOKEN>";
        private static string raumIdGEOmobileLT = "<MATRIX_RAUM_ID_GEOMOBILELT>";
        private static string raumIdDORRENIX = "<MATRIX_RAUM_ID_DORRENIX>";
        private static string raumIdGEOWERT = "<MATRIX_RAUM_ID_GEOWERT>";
        private static string raumIdPRIRILOR = "<MATRIX_RAUM_ID_PRIRILOR>";
        private static string raumIdGEO8 = "<MATRIX_RAUM_ID_GEO8>";
        private static string raumIdGEOmobile2 = "<MATRIX_RAUM_ID_GEOMOBILE2>";
        private static int transactionIdIndex = -1;
    }
}
