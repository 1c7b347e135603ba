/*
 * End-to-end tests that drive the shared app session through its text screen: start and sleep,
 * opening projects by link and order file, sending a project by QR code, and logging a warning.
 * Names get a random suffix so tests sharing the app data folder do not clash. The send and
 * logging tests run inside MitWebApi, which points the app's Web API base address at a local
 * server on a free port and restores it afterwards. Warten polls for results the app produces
 * asynchronously, and Lesen reads files the server may still be writing.
 */
using GEOwert.Projekt;
using GEOWertReceiver;
using IXRITRA.Funktionen.JsonRpc;
using IXRITRA.Funktionen.QrCodeAustausch;
using Microsoft.AspNetCore.Builder;
using Xunit;
using Einstellungen = IXRITRA.Funktionen.WebApi.Einstellungen;

namespace GEOWertWF.Tests
{
    /// <summary>J1 start and lifecycle, J2 opening from outside, J6 sending by QR code, J17 logging.</summary>
    [Collection("App")]
    public class StartUndSendenTests
    {
        /// <summary>
        /// Supplied by xUnit from the "App" collection, so the same session and its open project
        /// carry over between tests.
        /// </summary>
        private readonly AppSitzung _app;
        public StartUndSendenTests(AppSitzung app) => _app = app;

        /// <summary>
        /// Appends the first six hex digits of a new Guid, e.g. "J2" becomes something like
        /// "J2-3f9a1c".
        /// </summary>
        static string Eindeutig(string name) => name + "-" + Guid.NewGuid().ToString("N")[..6];

        string Wertx(string projekt) => Path.Combine(_app.Appdaten, "Projekte", projekt + ".wertx");

        /// <summary>Runs the test with the Web API stand-in on a free port as the app's Web API.</summary>
        static async Task MitWebApi(Func<string, Task> test)
        {
            string ordner = Path.Combine(Path.GetTempPath(), "gwapi-" + Guid.NewGuid());
            // Port 0 lets the system pick a free port; the actual address is read back from
            // server.Urls.
            var server = WebApiStandIn.WebApiServer.Starten("http://127.0.0.1:0", ordner);
            // The static base address is kept and restored in finally because the whole process
            // shares it.
            var vorher = Einstellungen.BaseAdress;
            Einstellungen.BaseAdress = new Uri(server.Urls.First() + "/");
            try { await test(ordner); }
            finally { Einstellungen.BaseAdress = vorher; await server.DisposeAsync(); }
        }

        /// <summary>A desktop receiver that answers the ping but refuses the transfer.</summary>
        class Verweigerer : iRpcProjektÜbetragung
        {
            /// <summary>
            /// Ping succeeds so the receiver looks reachable, while BeginAsync returning false is
            /// the refusal that sends the project to the Web API.
            /// </summary>
            public Task<bool> PingAsync() => Task.FromResult(true);
            public Task<bool> BeginAsync() => Task.FromResult(false);
            public Task SendAsync(byte[] daten) => Task.CompletedTask;
        }

        static async Task<T> Warten<T>(Func<T> wert) where T : class
        {
            // Polls every 100 ms at most 100 times, about 10 seconds, and returns the last value,
            // which is null on timeout so the caller's assert fails.
            for (int i = 0; i < 100 && wert() == null; i++) await Task.Delay(100);
            return wert();
        }

        /// <summary>The file's text, or "" while the stand-in still writes it.</summary>
        static string Lesen(string datei)
        {
            // FileShare.ReadWrite allows opening while the writer still holds the file; an
            // IOException yields "" so the caller can poll again or fail on content.
            try { using var leser = new StreamReader(new FileStream(datei, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)); return leser.ReadToEnd(); }
            catch (IOException) { return ""; }
        }

        [Fact]
        public void J1_Projektliste_nach_dem_Start_und_Schlafen_speichert_das_offene_Projekt()
        {
            string bild = _app.Projektliste();
            Assert.Contains("Neues Projekt", bild);

            string projekt = Eindeutig("J1 Schlaf"), gebäude = Eindeutig("Schlafhaus");
            _app.NeuesProjekt(projekt);
            // The queued answer feeds the prompt that follows the tap; the building name itself is
            // typed into the Bezeichnung field.
            _app.Schirm.Antworten.Enqueue("Haus");
            _app.Eingabe("tap #{Neues Gebäude}", "type #{Bezeichnung} " + gebäude);
            // Typing alone does not save, so the file must not yet hold the name.
            Assert.DoesNotContain(gebäude, File.ReadAllText(Wertx(projekt)));

            // Sleeping and resuming is what writes the open project to disk.
            _app.Eingabe("sleep", "resume");
            Assert.Contains(gebäude, File.ReadAllText(Wertx(projekt)));
        }

        [Fact]
        public void J2_Link_und_Auftragsdatei_öffnen_das_Projekt_der_Auftragsnummer()
        {
            string nr = Eindeutig("J2");
            _app.Projektliste();
            // A geowert link with an order number opens a project named after that number, landing
            // on its building page.
            Assert.Contains("Neues Gebäude", _app.Eingabe("link geowert://auftrag?aufnr=" + nr));
            Assert.Equal(nr, App.Projekt.Projektname);

            // The order command while that project is open: the app asks before switching.
            string intern = "2024" + Random.Shared.Next(100000, 999999);
            string datei = Path.Combine(_app.Appdaten, "auftrag.json");
            // The triple-dollar raw string keeps the JSON braces literal and interpolates only
            // {{{intern}}}.
            File.WriteAllText(datei, $$$"""{"UserToken":"","Auftrag":{"AuftragsnummerIntern":"{{{intern}}}","AufId":4712,"PostIt":"Wohnfläche Lindenweg 7"}}""");
            Assert.Contains("Projekt wechseln", _app.Eingabe("order " + datei));
            // Answering "1" to the prompt leads to the switch asserted below.
            _app.Eingabe("1");
            // The project name is the internal number without its first two characters, e.g.
            // "2024123456" gives "24123456".
            Assert.Equal(intern[2..], App.Projekt.Projektname);
            Assert.True(File.Exists(Wertx(intern[2..])));
        }

        [Fact]
        public Task J6_Senden_per_QrCode_an_den_Empfänger_und_über_die_WebApi() => MitWebApi(async ordner =>
        {
            string projekt = Eindeutig("J6 Projekt"), gebäude = Eindeutig("Sendehaus");
            _app.NeuesProjekt(projekt);
            _app.Schirm.Antworten.Enqueue(gebäude);
            _app.Eingabe("tap #{Neues Gebäude}");
            _app.Projektliste();

            // LAN and an RPC part: the desktop receiver gets the project without photos.
            var empfänger = new Empfaenger(Path.Combine(ordner, "empfaenger"));
            // Port 0 again; the receiver's real port goes into the QR text.
            var host = empfänger.Starten(0);
            try
            {
                // The queued text stands for the scanned QR code, and its RPC part names the local
                // receiver.
                _app.Schirm.Antworten.Enqueue($"GsQrCode;WERTX;V1.0;GUID={Guid.NewGuid()};RPC=127.0.0.1:{host.Port}");
                _app.Eingabe("tap #{Zeile: 1}", "tap #{Senden}");
                // Waits until the receiver reports a stored file, then checks that the file holds
                // the building name.
                Assert.Contains(gebäude, Lesen(await Warten(() => empfänger.LetzteDatei)));
            }
            finally { host.Stop(); host.TcpListener.Stop(); }

            // No RPC part: chunked upload to the Web API, read back equal to the project.
            string qr = $"GsQrCode;WERTX_Fotomappe;V1.0;GUID={Guid.NewGuid()}";
            _app.Schirm.Antworten.Enqueue(qr);
            _app.Eingabe("tap #{Zeile: 1}", "tap #{Senden}");
            var austausch = new QrCodeAustausch<byte[]>("WERTX_Fotomappe", qr);
            // Warten needs a reference type, so the file's existence is mapped to "" or null.
            Assert.NotNull(await Warten(() => File.Exists(Path.Combine(ordner, austausch.Id.ToString())) ? "" : null));
            // Downloading through the exchange must give back the saved project file byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(Wertx(projekt)), await austausch.DownloadAsync());

            // A receiver that refuses the transfer: the project goes to the Web API instead.
            var verweigerer = new Host<iRpcProjektÜbetragung>(0);
            // The port only exists after Start, so the following loop waits for it and a bound
            // listener before the port goes into the QR code.
            verweigerer.Start(new Verweigerer());
            while (verweigerer.Port == 0 || !verweigerer.TcpListener.Server.IsBound) await Task.Delay(10);
            try
            {
                qr = $"GsQrCode;WERTX;V1.0;GUID={Guid.NewGuid()};RPC=127.0.0.1:{verweigerer.Port}";
                _app.Schirm.Antworten.Enqueue(qr);
                _app.Eingabe("tap #{Zeile: 1}", "tap #{Senden}");
                austausch = new QrCodeAustausch<byte[]>("WERTX", qr);
                // For the refused transfer only the arrival of a file under the exchange Id is
                // checked.
                Assert.NotNull(await Warten(() => File.Exists(Path.Combine(ordner, austausch.Id.ToString())) ? "" : null));
            }
            finally { verweigerer.Stop(); }
        });

        [Fact]
        public Task J17_Warnung_steht_im_Tageslog_und_kommt_als_Mail_an() => MitWebApi(async ordner =>
        {
            _app.Projektliste();
            string text = Eindeutig("J17 Warnung");
            // The unique text lets the test find this warning in both the mail and the log.
            GEOwert.Log.Standard.Warning("Testwarnung {Text}", text);

            var mail = await Warten(() => Directory.GetFiles(Path.Combine(ordner, "mail")).FirstOrDefault(f => Lesen(f).Contains(text)));
            Assert.Contains("absturzbericht@", Lesen(mail));
            // The daily log is named by today's date as yyyy-MM-dd followed by "
            // GEOWERT.Standard.xml".
            string log = Path.Combine(_app.Appdaten, "Log", DateTime.Now.ToString("yyyy-MM-dd") + " GEOWERT.Standard.xml");
            // Single demands exactly one log line holding the text, and that line must carry the
            // WARN level.
            Assert.Contains("level=\"WARN\"", Lesen(log).Split('\n').Single(z => z.Contains(text)));
        });
    }
}
