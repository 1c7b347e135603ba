// Stands in for the phone (the Android platform project): its services, the start of the app, the intent handler and the meter.
using System.Globalization;
using GEOWertWF.KameraOS;
using GEOWertWF.Klassen.Leica.Disto;
using IXRITRA.XF.Funktionen;
using JallaTia.Data.Datenhaltung.JsonDB;
using JallaTia.Data.Fremdprogramm;
using Plugin.BLE;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Mobile;

namespace Host
{
    public static class Programm
    {
        /// <summary>dotnet run --project stubs/Host -- [order number]; commands from standard input, one a line.</summary>
        public static void Main(string[] args)
        {
            var schirm = Starten(args.Length > 0 ? args[0] : null);
            Console.Write(schirm.Ausgabe());
            string zeile;
            while ((zeile = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + zeile);
                schirm.Befehl(zeile);
                if (schirm.Beendet) break;
                Console.Write(schirm.Ausgabe());
            }
        }

        /// <summary>Sets up the platform and the phone's services, creates the app and starts it; returns its screen.</summary>
        public static Bildschirm Starten(string auftragsNummer)
        {
            var ui = Plattform.Starten();
            var schirm = new Bildschirm(ui);
            IXRITRA.Funktionen.WebApi.Einstellungen.BaseAdress = new Uri(Environment.GetEnvironmentVariable("GEOWERT_WEBAPI") is string w && w != "" ? w : "http://127.0.0.1:5080/");

            DependencyService.RegisterSingleton<ISpracheZuText>(new Sprache(schirm));
            DependencyService.RegisterSingleton<iKameraOS>(new KameraApp(schirm));
            DependencyService.RegisterSingleton<IBluetoothBerechtigungHelfer>(new BluetoothBerechtigung());
            DependencyService.RegisterSingleton<IAnwendungPlattform>(new AnwendungPlattform(schirm));
            MediaPicker.PlatformCapturePhoto = () => schirm.Frage("KAMERA: Pfad der Bilddatei, die das Foto ist (Enter = abbrechen)");
            MobileBarcodeScanner.PlatformScan = s => schirm.Frage($"QR-SCANNER: {s.TopText} {s.BottomText}\n  gescannter Text (Enter = abbrechen)");

            schirm.Befehle["link"] = uri => GEOWertWF.App.Instanz.Fremdprogramm_Command(uri);
            schirm.Befehle["order"] = datei =>
            {
                var bytes = File.ReadAllBytes(datei);
                GEOWertWF.App.Instanz.Fremdprogramm_Command(JsonDatenSpeicherung.FromByte<DORRENIX_Fremdprogramm_Command>(ref bytes));
            };
            schirm.Befehle["disto"] = rest =>
            {
                var werte = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(z => float.Parse(z.Replace(',', '.'), CultureInfo.InvariantCulture)).ToArray();
                if (!SimulierteDisto.Messen(werte[0], werte.Length > 1 ? werte[1] : null)) schirm.Melden("DISTO ist nicht verbunden: Messwert verloren");
            };

            ui.Post(() => new GEOWertWF.App(auftragsNummer));
            schirm.Warten();
            ui.Post(() => Application.Current.SendStart());
            schirm.Warten();
            return schirm;
        }

        /// <summary>Speech to text: the "spoken" text is the next input line.</summary>
        sealed class Sprache : ISpracheZuText
        {
            readonly Bildschirm _schirm;
            public Sprache(Bildschirm schirm) => _schirm = schirm;
            public Task<string> GetSpracheZuText(string hinweis) => _schirm.Frage($"SPRACHE: {hinweis}\n  gesprochener Text (Enter = abbrechen)");
        }

        /// <summary>The camera app: each photo is a copy of an image file the user names (the app deletes what it collects); found again by their time.</summary>
        sealed class KameraApp : iKameraOS
        {
            readonly Bildschirm _schirm;
            readonly List<(string Pfad, DateTime Zeit)> _fotos = new();
            public KameraApp(Bildschirm schirm) => _schirm = schirm;

            public async Task<bool> StartekameraFunktion()
            {
                var pfad = await _schirm.Frage("KAMERA-APP: Pfad der Bilddatei, die das Foto ist (Enter = keins); danach zurück zur App mit 'resume'");
                var foto = Path.Combine(FileSystem.CacheDirectory, $"KAMERA_{DateTime.Now:yyyyMMdd_HHmmss_fff}{Path.GetExtension(pfad)}");
                if (File.Exists(pfad)) lock (_fotos) { File.Copy(pfad, foto); _fotos.Add((foto, DateTime.Now)); }
                else if (!string.IsNullOrEmpty(pfad)) _schirm.Melden("Keine Datei: " + pfad);
                return true;
            }

            public List<string> SammleFotos(DateTime seit) { lock (_fotos) return _fotos.Where(f => f.Zeit >= seit).Select(f => f.Pfad).ToList(); }
            public void DiensteStoppen() { }
        }

        sealed class BluetoothBerechtigung : IBluetoothBerechtigungHelfer
        {
            public Task<PermissionStatus> CheckAndRequestBluetoothPermissionsAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        /// <summary>Bars of the phone (nothing to colour here) and the app store, which has no newer version.</summary>
        sealed class AnwendungPlattform : IAnwendungPlattform
        {
            readonly Bildschirm _schirm;
            public AnwendungPlattform(Bildschirm schirm) => _schirm = schirm;
            public void SetNavigationBarColor(System.Drawing.Color farbe) { }
            public void SetStatusBarColor(System.Drawing.Color farbe) { }
            public Task<bool> IstNeuereVersionVerfügbarAsync() => Task.FromResult(false);
            public Task StoreÖffnenAsync() { _schirm.Melden("(App-Store geöffnet)"); return Task.CompletedTask; }
        }
    }
}
