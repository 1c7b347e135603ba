/*
 * Wraps one remote blob at the route api/v1/blob/{Pfad}/{BlobID} in a typed object that can check,
 * download, upload and delete it over a single WebApiClient. Byte arrays travel unchanged. Any
 * other T is sent as UTF-8 JSON, optionally gzip-compressed. On download, gzip is detected from
 * the payload's first two bytes, so callers need not remember how a blob was stored. Every request
 * reuses the shared client, so most calls first reset its Accept header to the media type they
 * expect.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using IXRITRA.Funktionen.WebApi.BlobStorage.Blob;

namespace IXRITRA.Funktionen.WebApi.BlobStorage
{
    /// <summary>
    /// Pfad and BlobID together form the blob's address, and the owned client must be released
    /// through Dispose.
    /// </summary>
    public class BlobStorage<T> : IDisposable
    {
        private WebApiClient client;
        private string _BlobID;
        private string _Pfad;

        /// <summary>
        /// The setter rejects null or empty values, so every request URL built from it has a
        /// non-empty segment.
        /// </summary>
        public string BlobID
        {
            get => _BlobID;
            set
            {
                if (value == null || value.Length == 0) throw new ArgumentNullException("BlobId kann nicht Leer oder Null sein");
                _BlobID = value;
            }
        }

        public string Pfad
        {
            get => _Pfad;
            set
            {
                if (value == null || value.Length == 0) throw new ArgumentNullException("Pfad kann nicht Leer oder Null sein");
                _Pfad = value;
            }
        }

        private void InitWebClient()
        {
            client = new WebApiClient();
        }

        /// <summary>
        /// The client is created before the properties are assigned, so an invalid argument throws
        /// only after the client exists.
        /// </summary>
        public BlobStorage(string Pfad, string BlobID)
        {
            InitWebClient();
            this.BlobID = BlobID;
            this.Pfad = Pfad;
        }

        public async Task<bool> PingAsync()
        {
            return await client.PingAsync();
        }
        public void Dispose()
        {
            if (client != null) client.Dispose();
        }

        /// <summary>
        /// Returns the raw body, and maps an empty body to null so the typed overload can tell "no
        /// content" apart from data.
        /// </summary>
        private async Task<byte[]> DownloadAsync()
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
            var response = await client.GetAsync($"api/v1/blob/{Pfad}/{BlobID}");
            response.EnsureSuccessStatusCode();

            var raw = await response.Content.ReadAsByteArrayAsync();
            if (raw == null || raw.Length == 0) return null;
            return raw;
        }

        /// <summary>
        /// The server's JSON reply is expected to be a bare true or false literal.
        /// </summary>
        public async Task<bool> ExistsAsync()
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = await client.GetAsync($"api/v1/blob/{Pfad}/{BlobID}/exists");
            response.EnsureSuccessStatusCode();

            // bool.Parse accepts "true" or "false" in any case. Any other body, including a quoted
            // string, throws FormatException.
            return bool.Parse(await response.Content.ReadAsStringAsync());
        }
        public async Task<BlobItem> GetValueInfoAsync()
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = await client.GetAsync($"api/v1/blob/{Pfad}/{BlobID}/fileinfo");
            response.EnsureSuccessStatusCode();

            return await response.Content.ReadAsAsync<BlobItem>();
        }

        /// <summary>
        /// Produces default(T) when the blob body is empty. A non-success status throws from the
        /// inner call before anything is deserialized.
        /// </summary>
        public async Task<T> DownloadAsync(bool DeleteAfterwards = false)
        {
            byte[] raw = await DownloadAsync();
            T ret = default(T);
            // Returning here skips the delete, so an empty blob is never removed by
            // DeleteAfterwards.
            if (raw == null) return ret;
            // For byte[] the payload is handed back unchanged, and the double cast through object
            // is what lets the generic T accept it.
            if (typeof(T) == typeof(byte[]))
            {
                ret = (T)(object)raw;
            }
            else
            {
                using (var rawStream = new MemoryStream(raw))
                {
                    byte[] MagicBytes = new byte[2];
                    await rawStream.ReadAsync(MagicBytes, 0, 2);
                    // The two-byte peek advanced the stream, and both branches below must start
                    // reading at byte zero.
                    rawStream.Position = 0;
                    //Überprüfung der Gzip Kopfbytes. 
                    if (MagicBytes[0] == 0x1f && MagicBytes[1] == 0x8b)
                    {
                        using var Decompressed = new MemoryStream();
                        using (var gzip = new GZipStream(rawStream, CompressionMode.Decompress))
                        {
                            await gzip.CopyToAsync(Decompressed);
                        }
                        //Nach der Decomprimierung...
                        Decompressed.Position = 0;
                        ret = await JsonSerializer.DeserializeAsync<T>(Decompressed);
                    }
                    else
                    {
                        ret = await JsonSerializer.DeserializeAsync<T>(rawStream);
                    }
                }
            }
            // Runs only after deserialization succeeded, so a payload that fails to parse stays on
            // the server.
            if (DeleteAfterwards) await DeleteAsync();
            return ret;
        }

        /// <summary>
        /// Returns the server's reply parsed as a bool. The status code is not checked here, so an
        /// error body that is not true or false surfaces as a FormatException.
        /// </summary>
        private async Task<bool> UploadAsync(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                // 1 MiB is the buffer StreamContent uses when copying the memory stream into the
                // request.
                int sendChunkSize = 1024 * 1024;

                using (StreamContent bytesContent = new StreamContent(ms, sendChunkSize))
                {
                    bytesContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");

                    //Und Post!
                    var response = await client.PostAsync($"api/v1/blob/{Pfad}/{BlobID}", bytesContent);
                    return bool.Parse(await response.Content.ReadAsStringAsync());
                }
            }
        }

        /// <summary>
        /// A null Data throws at GetType before anything is sent. The Compress setting only affects
        /// non-byte[] data.
        /// </summary>
        public async Task<bool> UploadAsync(T Data, CompressionLevel Compress = CompressionLevel.NoCompression)
        {
            try
            {
                // The runtime type is checked rather than T, so byte[] data is sent raw even when
                // T is object.
                if (Data.GetType() == typeof(byte[]))
                {
                    return await UploadAsync(Data as byte[]);
                }
                else
                {
                    //Die Daten von dem typ Object, werden hier als Json serialisiert, und dann in ein byteArray zurückgegeben.
                    var rawObject = JsonSerializer.SerializeToUtf8Bytes(Data);
                    if (Compress != CompressionLevel.NoCompression)
                    {
                        //Komprimierung und Upload.
                        using (MemoryStream CompressedMs = new MemoryStream())
                        {
                            // The GZipStream must be disposed before ToArray, because disposing
                            // writes the remaining compressed data and the gzip footer. Reading
                            // earlier would upload a truncated stream.
                            using (GZipStream gzip = new GZipStream(CompressedMs, Compress))
                            {
                                await gzip.WriteAsync(rawObject, 0, rawObject.Length);
                            }
                            return await UploadAsync(CompressedMs.ToArray());
                        }
                    }
                    else
                    {
                        //Die Variable rawObject ist ein Json Byte Stream.
                        return await UploadAsync(rawObject);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Returns the server's response body as text and throws on a non-success status.
        /// </summary>
        public async Task<string> DeleteAsync()
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = await client.DeleteAsync($"api/v1/blob/{Pfad}/{BlobID}");
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
