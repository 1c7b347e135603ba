/*
 * Stores one value of type T in a remote cache under a Guid, using an HTTP client and routes of
 * the form api/v1/cache/{id}. Uploading first writes the value to a temporary file, as raw bytes
 * for byte[] and otherwise as JSON that is gzip-compressed unless CompressionLevel is
 * NoCompression. It then posts that file in 5 MB chunks, each tagged with its index and the total
 * count. Downloading reverses the same format choice, so the reading instance needs the same
 * CompressionLevel as the writing one. Exists and Delete query the same entry on the same client,
 * and Dispose releases that client.
 */
using Serilog;
using Serilog.Context;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using IXRITRA.Logging;
using Serilog.Exceptions;
using System.Text.Json;
using Newtonsoft.Json;

namespace IXRITRA.Funktionen.WebApi.BlobStorage
{
    public class CacheStorage<T> : IDisposable, IStorageSchnittstelle<T>
    {
        #region Eigenschaften

        /// <summary>
        /// Created by InitWebClient in both constructors, and every request in this class goes
        /// through it, either directly or via the client property.
        /// </summary>
        private WebApiClient _httpClient;
        Guid _id;

        /// <summary>
        /// Backing field for CompressionLevel. Its default is the enum's zero value, Optimal, so
        /// non-byte[] data is gzip-compressed unless this is set otherwise.
        /// </summary>
        public CompressionLevel _compressionLevel;

        private ProgressDelegate _progress;

        public WebApiClient client
        {
            get { return _httpClient; }
            set { _httpClient = value; }
        }

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private void InitWebClient()
        {
            client = new WebApiClient();
            // Switches off the Expect: 100-continue handshake and keeps connections open between
            // the repeated chunk posts.
            client.DefaultRequestHeaders.ExpectContinue = false;
            client.DefaultRequestHeaders.ConnectionClose = false;
        }
        #endregion

        #region CompressionLevel

        public CompressionLevel CompressionLevel
        {
            set { _compressionLevel = value; }
            get { return _compressionLevel; }
        }
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Reuses an existing Guid, so this instance addresses an entry that was written earlier
        /// under that key.
        /// </summary>
        public CacheStorage(Guid ID)
        {
            InitWebClient();
            _id = ID;
        }

        /// <summary>
        /// A fresh Guid names a cache entry that nothing has written to yet.
        /// </summary>
        public CacheStorage()
        {
            _id = Guid.NewGuid();
            InitWebClient();
        }
        #endregion


        public async Task<bool> PingAsync()
        {
            Log.Logger.TraceStart();
            return await client.PingAsync();
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Asks the server whether an entry exists for the Guid. A non-success status throws, and a
        /// body that is not "true" or "false" makes bool.Parse throw.
        /// </summary>
        public async Task<bool> ExistsAsync()
        {
            Log.Logger.TraceStart();
            // Accept is changed on the client's default headers, so the change stays in effect for
            // later requests on the same client.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await client.GetAsync($"api/v1/cache/{_id.ToString()}/exists");
            response.EnsureSuccessStatusCode();
            bool respbool = bool.Parse(await response.Content.ReadAsStringAsync());
            Log.Logger.Debug($"Debug:{respbool}");
            return respbool;
        }

        public ProgressDelegate Progress
        {
            set
            {
                if (value == null)
                {
                    // A null assignment is replaced by a no-op delegate. Until the setter is
                    // called the field is null, which the ?.Invoke calls during upload tolerate.
                    _progress = (a, b, c) => { return; };
                }
                else
                {
                    _progress = value;
                }
            }
            get =>_progress;
        }

        /// <summary>
        /// Returns true only if the server accepts every chunk. Exceptions are logged and rethrown,
        /// and the temporary file is deleted in every case.
        /// </summary>
        public async Task<bool> UploadAsync(T Data)
        {

            Log.Logger.TraceStart();

            // Hier einstellen, wie groß die Chunks sein sollen
            int chunkSize = 5 * 1024 * 1024; // 5 MB;

            // 1) Temporäre Datei für die gesamte Kompression und den Upload
            string tempFile = Path.GetTempFileName();

            try
            {
                // 2) Serialisieren -> GZIP -> Temporäre Datei schreiben
                if (typeof(T) == typeof(byte[]))
                {
                    // A byte[] is stored exactly as given, neither serialized nor compressed,
                    // regardless of CompressionLevel.
                    File.WriteAllBytes(tempFile, Data as byte[]);
                }
                else
                {
                    if (CompressionLevel != CompressionLevel.NoCompression)
                    {
                        using (FileStream fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
                        {
                            // Passing leaveOpen as true keeps fs usable after the gzip stream is
                            // disposed, and that disposal writes the final gzip block into the
                            // file.
                            using (GZipStream gzs = new GZipStream(fs, CompressionLevel.Optimal, true))
                            {
                                await System.Text.Json.JsonSerializer.SerializeAsync(gzs, Data);
                            }
                            fs.Position = 0;
                        }
                    }
                    else
                    {
                        // Uncompressed values are written as UTF-8 JSON text.
                        var jsonString = JsonConvert.SerializeObject(Data);
                        byte[] encodedTextBytes = System.Text.Encoding.UTF8.GetBytes(jsonString);

                        File.WriteAllBytes(tempFile, encodedTextBytes);

                    }
                }

                // 3) Datei in Chunks lesen und hochladen

                if (File.Exists(tempFile))
                {
                    using (FileStream stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
                    {
                        // Uploads the whole temporary file from its start, and a false result from
                        // any chunk is returned unchanged.
                        bool b = await UploadInChunksAsync(stream, chunkSize);
                        stream.Close();
                        return b;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Fehler beim UploadAsync");
                throw;
            }
            finally
            {
                // 4) Datei wieder löschen
                if (File.Exists(tempFile))
                {
                    // Errors while deleting are swallowed so they cannot replace the upload's
                    // result or its exception.
                    try { File.Delete(tempFile); } catch { /* ignorieren */ }
                }
            }
        }

        /// <summary>
        /// Liest einen Stream in Chunks und schickt sie mit mehreren POST-Requests an den Server.
        /// </summary>
        private async Task<bool> UploadInChunksAsync(Stream stream, int chunkSize)
        {
            // Puffer für den aktuellen Chunk
            byte[] buffer = new byte[chunkSize];

            // Server-Endpoint-Parameter
            // (beispielsweise: ?index=x&totalChunks=y)
            int chunkIndex = 0;

            // Statusvariablen
            long totalBytesSent = 0;

            long totalLength = stream.Length;
            // For example, 12,582,912 bytes divided by 5,242,880 gives 2.4, which rounds up to 3
            // chunks with indexes 0, 1 and 2, the last one carrying 2,097,152 bytes.
            int totalChunks = (int)Math.Ceiling((double)totalLength / chunkSize);

            // Mind. 1 Chunk, wenn die Datei leer sein sollte
            if (totalChunks == 0)
                totalChunks = 1;

            Log.Information($"Starte Upload: {totalLength} Bytes in {totalChunks} Chunks.");

            // Falls du ein Progress-Delegate hast, initial einmal aufrufen (z. B. 0%)
            Progress?.Invoke(0, 0, totalLength);

            int bytesRead;
            // One buffer is reused for every chunk, and each post sends only bytesRead bytes, so a
            // shorter last chunk carries no leftover bytes from the previous one.
            while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                // Da wir im Post-Request direkt aus dem Puffer schicken, 
                // nutzen wir "bytesRead" für die tatsächlich gelesenen Bytes.
                // Das letzte Stück kann kleiner als chunkSize ausfallen.
                using (var bytesContent = new ByteArrayContent(buffer, 0, bytesRead))
                {
                    bytesContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                    // The index and total count let the server place each part. The response body
                    // is parsed as a bool, and false ends the upload with false.
                    HttpResponseMessage response = await client.PostAsync($"api/v1/cache/{_id}/chunk?index={chunkIndex}&totalChunks={totalChunks}", bytesContent);
                    bool b = bool.Parse(await response.Content.ReadAsStringAsync());
                    Log.Logger.Debug($"Antwort {b}");
                    if (!b)
                        return false;

                }

                // Fortschritt berechnen
                totalBytesSent += bytesRead;
                chunkIndex++;

                // Fortschritt informieren
                Progress?.Invoke(bytesRead, totalBytesSent, totalLength);

            }

            // An empty file gives no reads, so the loop posts nothing. This branch posts one empty
            // chunk at index 0 of 1, which matches the count announced above, and a failing status
            // throws.
            if (totalLength == 0)
                // Spezielle Behandlung: leere Datei -> genau 1 Chunk an den Server senden
            {
                using (var bytesContent = new ByteArrayContent(new byte[] { }))
                {
                    bytesContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");

                    // The route is appended to BaseAddress as plain text, and if BaseAddress is
                    // null the route alone is used as the URI.
                    string uri = _httpClient.BaseAddress?.ToString() + $"api/v1/cache/{_id}/chunk?index=0&totalChunks=1";

                    using (var request = new HttpRequestMessage(HttpMethod.Post, uri))
                    {
                        request.Content = bytesContent;
                        request.Headers.ExpectContinue = false;
                        using (var response = await _httpClient.SendAsync(request))
                        {
                            response.EnsureSuccessStatusCode();
                        }
                     
                    }
                }

                // Einmalig Progress zurücksetzen oder melden
                Progress?.Invoke(0, 0, 0);
            }

            return true;
        }


        /// <summary>
        /// Returns default(T), which is null for reference types, when the server answers 404, and
        /// any other failure status throws.
        /// </summary>
        public async Task<T> DownloadAsync()
        {
            Log.Logger.TraceStart();
            string uri = _httpClient.BaseAddress?.ToString() + $"api/v1/cache/{_id.ToString()}";
            HttpResponseMessage response;
            using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));

                // ResponseHeadersRead lets the body be read as a stream instead of being buffered
                // completely first.
                using (response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        return default(T);
                    }

                    response.EnsureSuccessStatusCode();
                 
                    using (Stream networkStream = await response.Content.ReadAsStreamAsync())
                    {
                        try
                        {
                            if (typeof(T) == typeof(byte[]))
                            {
                                using (var ms = new MemoryStream())
                                {
                                    await networkStream.CopyToAsync(ms);
                                    // Going through dynamic lets the byte array be returned as T,
                                    // which on this branch is byte[].
                                    return ms.ToArray() as dynamic;
                                }
                            }
                            else
                            {
                                // This must match the CompressionLevel used when uploading,
                                // because gzip data read as plain JSON, or the reverse, fails to
                                // deserialize.
                                if (CompressionLevel != CompressionLevel.NoCompression)
                                {
                                    using (GZipStream gzs = new GZipStream(networkStream, CompressionMode.Decompress))
                                    {
                                        return await System.Text.Json.JsonSerializer.DeserializeAsync<T>(gzs);
                                    }
                                }

                                else
                                {
                                    return await System.Text.Json.JsonSerializer.DeserializeAsync<T>(networkStream);
                                }

                            }
                        }
                        catch (InvalidDataException ex)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public async Task<bool> DeleteAsync()
        {
            Log.Logger.TraceStart();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await client.DeleteAsync($"api/v1/cache/{_id.ToString()}");
            response.EnsureSuccessStatusCode();
            string base64EncodedAuthenticationString = await response.Content.ReadAsStringAsync();
            Log.Logger.Debug($"Antwort " + base64EncodedAuthenticationString);
            // Returns the server's bool answer for the deletion, and a non-success status has
            // already thrown above.
            return bool.Parse(base64EncodedAuthenticationString);
        }
    }
}
