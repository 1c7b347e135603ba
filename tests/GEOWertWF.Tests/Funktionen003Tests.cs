using System.Net;
using IXRITRA.Funktionen;
using IXRITRA.Funktionen.Datenbank.SQLite;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;
using IXRITRA.Funktionen.QrCodeAustausch;
using IXRITRA.Logging;
using Serilog;
using Xunit;

namespace GEOWertWF.Tests
{
    /// <summary>
    /// Contract the JSON-RPC host serves and the client calls through; one async method is enough
    /// to send a call there and back.
    /// </summary>
    public interface iEcho
    {
        Task<string> EchoAsync(string text);
    }

    // In the app tests' collection: both set the static Web API address, so they must not run at the same time.
    [Collection("App")]
    public class Funktionen003Tests
    {
        private class Echo : iEcho
        {
            public Task<string> EchoAsync(string text) => Task.FromResult("Echo " + text);
        }

        /// <summary>
        /// A GUID in the name makes a new, empty folder under the temp path on every call.
        /// </summary>
        private static string NeuerOrdner()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "gwtest-" + Guid.NewGuid());
            Directory.CreateDirectory(ordner);
            return ordner;
        }

        [Fact]
        public void Dateiname_wird_bereinigt_und_der_nächste_freie_gefunden()
        {
            // Slash and colon each become "_", and the tab before the extension leaves no trace,
            // so the result is "Haus_1_a.wertx".
            Assert.Equal("Haus_1_a.wertx", Dateisystem.BereinigeDateiname("Haus/1:a\t.wertx", "_"));
            string ordner = NeuerOrdner();
            string pfad = Path.Combine(ordner, "Haus.wertx");
            // A path not yet on disk comes back unchanged.
            Assert.Equal(pfad, Dateisystem.GetNächstenFreienDateiNamen(pfad));
            File.WriteAllText(pfad, "");
            File.WriteAllText(Path.Combine(ordner, "Haus (1).wertx"), "");
            // With "Haus.wertx" and "Haus (1).wertx" taken, the number in brackets before the
            // extension counts up to 2.
            Assert.Equal(Path.Combine(ordner, "Haus (2).wertx"), Dateisystem.GetNächstenFreienDateiNamen(pfad));
        }

        [Fact]
        public async Task SQLite_Fotomappe_speichert_listet_liest_und_löscht()
        {
            using var db = GsSQLiteDatabase.OpenFromFile(Path.Combine(NeuerOrdner(), "p-Fotomappe.sqlite"));
            await db.FileStorage.UploadAsync("/Fotomappe/a.jpg", new byte[] { 1, 2, 3 });
            await db.FileStorage.UploadAsync("/Fotomappe/b.jpg", new byte[] { 4 });
            // The folder prefix lists only file names without the folder; their order is not
            // relied on, hence OrderBy.
            var dateien = await db.FileStorage.GetFilesAsync("/Fotomappe/");
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, dateien.Select(d => d.FileName).OrderBy(n => n));
            Assert.Equal(new byte[] { 1, 2, 3 }, await (await db.FileStorage.GetFileAsync("/Fotomappe/a.jpg")).ToArrayAsync());
            Assert.True(await db.FileStorage.DeleteAsync("/Fotomappe/a.jpg"));
            // After a successful delete, reading the path yields null.
            Assert.Null(await db.FileStorage.GetFileAsync("/Fotomappe/a.jpg"));
        }

        [Fact]
        public async Task LiteDB_Fotomappe_wird_nach_SQLite_übernommen()
        {
            string ordner = NeuerOrdner();
            var lite = new GsLiteDatabase(Path.Combine(ordner, "p-Fotomappe.litedb"));
            lite.FileStorage.Upload("/Fotomappe/x.jpg", new byte[] { 9, 8, 7 });
            using var db = GsSQLiteDatabase.OpenFromFile(Path.Combine(ordner, "p-Fotomappe.sqlite"));
            // The return value is the number of files carried over: one here.
            Assert.Equal(1, lite.FileStorage.MigrateToSQLite(db));
            lite.Close();
            Assert.Equal(new byte[] { 9, 8, 7 }, await db.FileStorage.GetBytesAsync("/Fotomappe/x.jpg"));
        }

        [Fact]
        public async Task QrCodeAustausch_lädt_in_Stücken_hoch_und_wieder_herunter()
        {
            // Port 0 lets the system pick a free port; the real address is read back from
            // server.Urls.
            await using var server = WebApiStandIn.WebApiServer.Starten("http://127.0.0.1:0", NeuerOrdner());
            // This base address is static and shared with the app tests, which is why this class
            // joins the "App" collection.
            IXRITRA.Funktionen.WebApi.Einstellungen.BaseAdress = new Uri(server.Urls.First() + "/");
            // 12 MiB of data from seed 1 is the same on every run and large enough for the
            // piece-wise upload the test name describes.
            var daten = new byte[12 * 1024 * 1024];
            new Random(1).NextBytes(daten);
            var senden = new QrCodeAustausch<byte[]>("WERTX");
            Assert.True(await senden.UploadAsync(daten));
            // The receiver is built only from the sender's QR code data and must arrive at the
            // same Id.
            var empfang = new QrCodeAustausch<byte[]>("WERTX", senden.GetQrCodeData());
            Assert.Equal(senden.Id, empfang.Id);
            Assert.True(await empfang.ExistsAsync());
            Assert.Equal(daten, await empfang.DownloadAsync());
            Assert.True(await empfang.DeleteAsync());
            // After delete, the exchange no longer exists on the server.
            Assert.False(await empfang.ExistsAsync());
        }

        [Fact]
        public void Logdatei_enthält_log4net_Ereignisse()
        {
            string ordner = NeuerOrdner();
            // Disposing the logger at the end of the using flushes the file before it is read.
            using (var logger = SerilogExtension.CreateIxritraLogger(ordner, "Test").CreateLogger())
                logger.ForContext("SourceContext", "Prüfung").Warning(new InvalidOperationException("kaputt"), "Wert {Wert}", 42);
            // Exactly one file is expected, named by today's date as "yyyy-MM-dd" followed by "
            // Test.xml".
            string datei = Directory.GetFiles(ordner).Single();
            Assert.EndsWith(DateTime.Now.ToString("yyyy-MM-dd") + " Test.xml", datei);
            string xml = File.ReadAllText(datei);
            // SourceContext becomes the log4net logger name, Warning becomes WARN, the template is
            // rendered with 42, the property is repeated as log4net:data and the exception keeps
            // its type and message.
            Assert.Contains("<log4net:event logger=\"Prüfung\"", xml);
            Assert.Contains("level=\"WARN\"", xml);
            Assert.Contains("<log4net:message>Wert 42</log4net:message>", xml);
            Assert.Contains("<log4net:data name=\"Wert\" value=\"42\" />", xml);
            Assert.Contains("<log4net:exception>System.InvalidOperationException: kaputt", xml);
        }

        [Fact]
        public async Task JsonRpc_Host_und_Client_tauschen_Aufrufe()
        {
            var host = new IXRITRA.Funktionen.JsonRpc.Host<iEcho>();
            host.Start(new Echo());
            while (host.Port == 0) await Task.Delay(10);
            var client = new IXRITRA.Funktionen.JsonRpc.Client<iEcho>();
            var echo = await client.ConnectAsync(new[] { IPAddress.Loopback }, host.Port);
            Assert.Equal("Echo Hallo", await echo.EchoAsync("Hallo"));
            // The host's access data: one IP:Port a local address, joined by "|".
            var zweiter = await new IXRITRA.Funktionen.JsonRpc.Client<iEcho>().ConnectAsync($"RPC=127.0.0.1:{host.Port}|127.0.0.1:{host.Port}", false, null);
            Assert.Equal("Echo Du", await zweiter.EchoAsync("Du"));
            host.Stop();
        }
    }
}
