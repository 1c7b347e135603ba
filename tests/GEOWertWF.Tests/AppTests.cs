using System.Diagnostics;
using GEOwert.Projekt;
using Xunit;

namespace GEOWertWF.Tests
{
    [Collection("App")]
    public class ProjektlisteTests
    {
        private readonly AppSitzung _app;
        public ProjektlisteTests(AppSitzung app) => _app = app;

        private string Projekte => Path.Combine(_app.Appdaten, "Projekte");

        [Fact]
        public void Neues_Projekt_wird_angelegt_und_geöffnet()
        {
            string bild = _app.NeuesProjekt("Haus Test");
            Assert.Contains("Neues Gebäude", bild);
            Assert.Single(Directory.GetFiles(_app.Appdaten, "Haus Test.wertx", SearchOption.AllDirectories));
            Assert.Contains("Haus Test", _app.Projektliste());
        }

        [Fact]
        public void J3_Vorgabe_Datum_leer_oder_Abbruch_legt_nichts_an_neuestes_oben_Zeile_aufklappen_und_öffnen()
        {
            _app.Projektliste();
            int anzahl = Directory.GetFiles(Projekte, "*.wertx").Length;
            string bild = _app.Eingabe("tap #{Neues Projekt}");
            Assert.Contains($"Vorgabe: \"{DateTime.Now:yyyy-MM-dd}\"", bild);
            _app.Eingabe("", "tap #{Neues Projekt}", "   ");
            Assert.Equal(anzahl, Directory.GetFiles(Projekte, "*.wertx").Length);

            Assert.Contains("Neues Gebäude", _app.Eingabe("tap #{Neues Projekt}", "="));
            _app.NeuesProjekt("J3 Neu");
            bild = _app.Projektliste();
            Assert.True(bild.IndexOf("J3 Neu") < bild.IndexOf($"Text: {DateTime.Now:yyyy-MM-dd}"), bild);
            Assert.DoesNotContain("Öffnen", bild);
            bild = _app.Eingabe($"tap {Zeile(bild, "J3 Neu")}");
            Assert.True(Nr(bild, "J3 Neu", "Öffnen") < Nr(bild, "J3 Neu", "Zeile"), bild);
            Assert.Contains("=== Gebäude ===", _app.Eingabe("tap #{Öffnen}"));
            Assert.Equal("J3 Neu", App.Projekt.Projektname);
        }

        [Fact]
        public void J4_Projekt_löschen_nach_Frage_und_Projekte_älter_als_30_Tage_auch_fern_von_UTC()
        {
            _app.NeuesProjekt("J4 eins");
            string bild = _app.Projektliste();
            bild = _app.Eingabe($"tap {Nr(bild, "J4 eins", "punkte_vertikal")}", "tap #{Projekt löschen}");
            Assert.Contains("Projekt 'J4 eins' wirklich löschen?", bild);
            Assert.Contains("J4 eins", _app.Eingabe("2"));
            bild = _app.Eingabe($"tap {Nr(bild, "J4 eins", "punkte_vertikal")}", "tap #{Projekt löschen}", "1");
            Assert.DoesNotContain("J4 eins", bild);
            Assert.Empty(Directory.GetFiles(Projekte, "J4 eins*"));

            // Last edited 31 and 29.5 days ago; on a phone at UTC+14 the local clock is half a day ahead.
            string fern = Path.Combine(Path.GetTempPath(), "gwapp-" + Guid.NewGuid()), ordner = Path.Combine(fern, "Projekte");
            Directory.CreateDirectory(ordner);
            foreach (var (name, tage) in new[] { ("alt", 31.0), ("jung", 29.5) })
            {
                File.WriteAllText(Path.Combine(ordner, name + ".wertx"), "");
                File.SetLastWriteTimeUtc(Path.Combine(ordner, name + ".wertx"), DateTime.UtcNow.AddDays(-tage));
            }
            string aus = HostLauf(fern, "Pacific/Kiritimati", "tap 1", "1");
            Assert.Contains("Es sind 1 von 2 Projekte älter als 30 Tage.", aus);
            Assert.Equal(new[] { "jung.wertx" }, Directory.GetFiles(ordner).Select(Path.GetFileName));
        }

        [Fact]
        public void J5_Optionen_umbenennen_geprüft_exportieren_in_Dokumente_und_nur_Fotos_speichern()
        {
            _app.NeuesProjekt("J5 belegt");
            _app.NeuesProjekt("J5 Haus");
            Assert.Contains("Fotos", _app.Eingabe("tap #{Foto aufnehmen}", Foto(), "resume"));
            string bild = _app.Projektliste();
            bild = _app.Eingabe($"tap {Nr(bild, "J5 Haus", "punkte_vertikal")}", "tap #{Projekt umbenennen}", "J5 belegt");
            Assert.Contains("Ein Projekt mit diesem Namen existiert bereits.", bild);
            Assert.Contains("Der Name darf nicht nur aus Sonderzeichen bestehen.", _app.Eingabe("", "???"));
            bild = _app.Eingabe("", "J5 Neu");
            Assert.Contains("Text: J5 Neu", bild);
            Assert.Empty(Directory.GetFiles(Projekte, "J5 Haus*"));
            Assert.True(File.Exists(Path.Combine(Projekte, "J5 Neu-Fotomappe.sqlite")));

            string optionen = $"tap {Nr(bild, "J5 Neu", "punkte_vertikal")}";
            _app.Eingabe(optionen, "tap #{Projekt exportieren}");
            Assert.Contains("<originalImage>", File.ReadAllText(Path.Combine(_app.Appdaten, "Share", "J5 Neu.wertx")));

            string dokumente = Path.Combine(_app.Appdaten, "Dokumente");
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dokumente);
            Assert.Contains("Projekt erfolgreich in Dokumente gespeichert", _app.Eingabe(optionen, "tap #{in Dateisystem speichern}"));
            Assert.True(File.Exists(Path.Combine(dokumente, "J5 Neu.wertx")));
            Assert.Contains("Fotos erfolgreich in Dokumente gespeichert", _app.Eingabe("", optionen, "tap #{nur Fotos speichern}"));
            Assert.Single(Directory.GetFiles(Path.Combine(dokumente, "J5 Neu-Fotos"), "Projekt_1_*.jpg"));
            _app.Eingabe("");
        }

        [Fact]
        public void Umbenanntes_oder_gelöschtes_offenes_Projekt_kommt_beim_Schlafen_nicht_zurück_und_die_Liste_bleibt_die_der_Seite()
        {
            _app.NeuesProjekt("Schlaf A");
            string bild = _app.Projektliste();
            _app.Eingabe($"tap {Nr(bild, "Schlaf A", "punkte_vertikal")}", "tap #{Projekt umbenennen}", "Schlaf B");
            _app.NeuesProjekt("Schlaf C");
            bild = _app.Projektliste();
            bild = _app.Eingabe($"tap {Nr(bild, "Schlaf C", "punkte_vertikal")}", "tap #{Projekt löschen}", "1", "sleep", "resume");
            Assert.DoesNotContain("FEHLER", bild);
            Assert.Contains("Schlaf B", bild);
            Assert.DoesNotContain("Schlaf C", bild);
            Assert.Equal(new[] { "Schlaf B.wertx" }, Directory.GetFiles(Projekte, "Schlaf*.wertx").Select(Path.GetFileName));
        }

        [Fact]
        public void Geöffnetes_Projekt_bleibt_Datei_Instanz_wenn_die_Liste_ein_anderes_lädt()
        {
            _app.NeuesProjekt("Instanz B");
            _app.NeuesProjekt("Instanz A");
            string bild = _app.Projektliste();
            _app.Eingabe($"tap {Nr(bild, "Instanz B", "punkte_vertikal")}", "tap #{Projekt exportieren}");
            Assert.Equal("Instanz A", App.Projekt.Projektname);
            Assert.Same(App.Projekt.Projekt, Datei.Instanz);
            _app.NeuesProjekt("Instanz C");
            Assert.Equal("Instanz C", App.Projekt.Projektname);
            Assert.Same(App.Projekt.Projekt, Datei.Instanz);
        }

        #region Hilfen

        /// <summary>The number of the first element at or after the line containing text whose line contains art.</summary>
        internal static int Nr(string bild, string text, string art)
        {
            var zeilen = bild.Split('\n');
            int i = Array.FindIndex(zeilen, z => z.Contains(text));
            Assert.True(i >= 0, $"'{text}' nicht auf dem Bildschirm:\n{bild}");
            return AppSitzung.Nr(string.Join('\n', zeilen.Skip(i)), art);
        }

        /// <summary>The number of the list row that holds the line containing text.</summary>
        internal static int Zeile(string bild, string text)
        {
            var zeilen = bild.Split('\n');
            int i = Array.FindIndex(zeilen, z => z.Contains(text));
            Assert.True(i >= 0, $"'{text}' nicht auf dem Bildschirm:\n{bild}");
            return AppSitzung.Nr(string.Join('\n', zeilen.Take(i).Reverse()), "Zeile:");
        }

        /// <summary>A small JPEG file for the camera app.</summary>
        internal static string Foto()
        {
            string pfad = Path.Combine(Path.GetTempPath(), "gwfoto-" + Guid.NewGuid() + ".jpg");
            using var bild = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgb24>(64, 48);
            SixLabors.ImageSharp.ImageExtensions.SaveAsJpeg(bild, pfad);
            return pfad;
        }

        /// <summary>Runs the host in its own process (own time zone and app data) with the lines piped in; returns what it printed.</summary>
        static string HostLauf(string appdaten, string zeitzone, params string[] zeilen)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(typeof(Host.Programm).Assembly.Location);
            start.Environment["GEOWERT_APPDATA"] = appdaten;
            start.Environment["GEOWERT_OFFLINE"] = "1";
            start.Environment["TZ"] = zeitzone;
            using var p = Process.Start(start);
            var fehler = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(string.Join("\n", zeilen.Append("quit")) + "\n");
            p.StandardInput.Close();
            string aus = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), "Host endet nicht");
            return aus + fehler.Result;
        }

        #endregion
    }
}
