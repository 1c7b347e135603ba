// Stand-in for the maker's Web API (not to be had here): the cache endpoints the QR-code transfer
// uses, ping, time and the mail endpoint of MailClient. Keeps what it receives in a folder.
// Start: dotnet run --project stubs/WebApi -- [http://127.0.0.1:5080] [folder]
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace WebApiStandIn
{
    public static class WebApiServer
    {
        public static async Task Main(string[] args)
        {
            var app = Starten(args.Length > 0 ? args[0] : "http://127.0.0.1:5080", args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "GEOWertWebApi"));
            Console.WriteLine("Web API stand-in: " + string.Join(" ", app.Urls));
            await app.WaitForShutdownAsync();
        }

        /// <summary>Starts the server on url (port 0 = a free one) and keeps the data in folder.</summary>
        public static WebApplication Starten(string url, string ordner)
        {
            Directory.CreateDirectory(Path.Combine(ordner, "mail"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            string Datei(Guid id) => Path.Combine(ordner, id.ToString());

            app.MapPost("api/v1/cache/{id:guid}/chunk", async (Guid id, int index, int totalChunks, HttpRequest request) =>
            {
                using (var fs = File.Create(Datei(id) + ".part" + index))
                    await request.Body.CopyToAsync(fs);
                var teile = Enumerable.Range(0, totalChunks).Select(i => Datei(id) + ".part" + i).ToList();
                if (teile.All(File.Exists))
                {
                    using (var ziel = File.Create(Datei(id)))
                        foreach (var teil in teile)
                            using (var fs = File.OpenRead(teil))
                                await fs.CopyToAsync(ziel);
                    teile.ForEach(File.Delete);
                }
                return "true";
            });
            app.MapGet("api/v1/cache/{id:guid}", (Guid id) => File.Exists(Datei(id)) ? Results.File(Datei(id), "application/octet-stream") : Results.NotFound());
            app.MapGet("api/v1/cache/{id:guid}/exists", (Guid id) => File.Exists(Datei(id)) ? "true" : "false");
            app.MapDelete("api/v1/cache/{id:guid}", (Guid id) =>
            {
                if (!File.Exists(Datei(id))) return "false";
                File.Delete(Datei(id));
                return "true";
            });
            app.MapGet("api/v1/ping/", () => Results.Json("PONG"));
            app.MapGet("api/v1/uhrzeit/", () => Results.Json(DateTime.Now));
            app.MapPost("api/v1/mail/", async (HttpRequest request) =>
            {
                using (var fs = File.Create(Path.Combine(ordner, "mail", DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".json")))
                    await request.Body.CopyToAsync(fs);
                return "true";
            });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }
}
