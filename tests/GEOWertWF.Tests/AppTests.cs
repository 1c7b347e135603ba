/*
 * Drives the one app started by AppSitzung through typed screen commands (tap, type, drag, hold,
 * back, sleep, resume) and dialog answers, then checks the screen text, the files under the app
 * data folder and the open project in App.Projekt. Both classes share that running app, so
 * projects made by one test are still there for the next; each test therefore uses its own
 * prefixed project names and starts from the project list. Nr and Zeile turn visible text into the
 * element numbers the commands need, Foto supplies an image for the camera prompt, and HostLauf
 * runs a second host process when a test needs its own time zone and folder.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using GEOwert.Projekt.Gebaude;
using GEOwert.Projekt;
using Xunit;

namespace GEOWertWF.Tests
{
    /// <summary>
    /// Joins the App collection, so the class gets the shared AppSitzung and runs against the same
    /// app instance as ProjektseitenTests.
    /// </summary>
    [Collection("App")]
    public class ProjektlisteTests
    {
        private readonly AppSitzung _app;
        public ProjektlisteTests(AppSitzung app) => _app = app;

        private string Projekte => Path.Combine(_app.Appdaten, "Projekte");

        [Fact]
        public void J3_Vorgabe_Datum_leer_oder_Abbruch_legt_nichts_an_neuestes_oben_Zeile_aufklappen_und_öffnen()
        {
            _app.Projektliste();
            // Counted before the dialog so the check below can show that neither an empty answer
            // nor an answer of only blanks creates a project file.
            int anzahl = Directory.GetFiles(Projekte, "*.wertx").Length;
            string bild = _app.Eingabe("tap #{Neues Projekt}");
            Assert.Contains($"Vorgabe: \"{DateTime.Now:yyyy-MM-dd}\"", bild);
            _app.Eingabe("", "tap #{Neues Projekt}", "   ");
            Assert.Equal(anzahl, Directory.GetFiles(Projekte, "*.wertx").Length);

            // The answer = creates a project and opens its page, where Neues Gebäude is offered.
            Assert.Contains("Neues Gebäude", _app.Eingabe("tap #{Neues Projekt}", "="));
            _app.NeuesProjekt("J3 Neu");
            bild = _app.Projektliste();
            // J3 Neu is created after the date-named project, so with the newest first its line
            // must come before the Text: line with today's date.
            Assert.True(bild.IndexOf("J3 Neu") < bild.IndexOf($"Text: {DateTime.Now:yyyy-MM-dd}"), bild);
            // Öffnen only shows for an expanded row, so no row may be expanded yet.
            Assert.DoesNotContain("Öffnen", bild);
            bild = _app.Eingabe($"tap {Zeile(bild, "J3 Neu")}");
            // The Öffnen found after the J3 Neu line must have a lower number than the next row's
            // Zeile element, so it belongs to the J3 Neu row; this needs another row below it,
            // such as the date-named project.
            Assert.True(Nr(bild, "J3 Neu", "Öffnen") < Nr(bild, "J3 Neu", "Zeile"), bild);
            Assert.Contains("=== Gebäude ===", _app.Eingabe("tap #{Öffnen}"));
            // App.Projekt holds the opened project, so opening from the list must switch it to J3
            // Neu.
            Assert.Equal("J3 Neu", App.Projekt.Projektname);
        }

        [Fact]
        public void J4_Projekt_löschen_nach_Frage_und_Projekte_älter_als_30_Tage_auch_fern_von_UTC()
        {
            _app.NeuesProjekt("J4 eins");
            string bild = _app.Projektliste();
            // punkte_vertikal marks a row's options button; Nr takes the first one after the J4
            // eins line.
            bild = _app.Eingabe($"tap {Nr(bild, "J4 eins", "punkte_vertikal")}", "tap #{Projekt löschen}");
            Assert.Contains("Projekt 'J4 eins' wirklich löschen?", bild);
            // Answer 2 declines, and the project stays listed.
            Assert.Contains("J4 eins", _app.Eingabe("2"));
            // The options number comes from the screen before the declined question, which relies
            // on the list being numbered the same again; answer 1 confirms.
            bild = _app.Eingabe($"tap {Nr(bild, "J4 eins", "punkte_vertikal")}", "tap #{Projekt löschen}", "1");
            Assert.DoesNotContain("J4 eins", bild);
            // The pattern also catches files that use the project name as a prefix, such as the
            // photo database.
            Assert.Empty(Directory.GetFiles(Projekte, "J4 eins*"));

            // Last edited 31 and 29.5 days ago; on a phone at UTC+14 the local clock is half a day ahead.
            string fern = Path.Combine(Path.GetTempPath(), "gwapp-" + Guid.NewGuid()), ordner = Path.Combine(fern, "Projekte");
            // A fresh app data folder keeps the shared app's projects out of this count.
            Directory.CreateDirectory(ordner);
            // If the age were taken from the local clock against a UTC write time, jung would
            // reach about 29.5 days plus 14 hours, roughly 30.08 days, and count as old; the
            // expected 1 of 2 rules that out.
            foreach (var (name, tage) in new[] { ("alt", 31.0), ("jung", 29.5) })
            {
                // The files stay empty; only their names and write times are checked.
                File.WriteAllText(Path.Combine(ordner, name + ".wertx"), "");
                File.SetLastWriteTimeUtc(Path.Combine(ordner, name + ".wertx"), DateTime.UtcNow.AddDays(-tage));
            }
            // Pacific/Kiritimati is UTC+14; the two answers go to the host started in that zone.
            string aus = HostLauf(fern, "Pacific/Kiritimati", "tap 1", "1");
            Assert.Contains("Es sind 1 von 2 Projekte älter als 30 Tage.", aus);
            Assert.Equal(new[] { "jung.wertx" }, Directory.GetFiles(ordner).Select(Path.GetFileName));
        }

        [Fact]
        public void J5_Optionen_umbenennen_geprüft_exportieren_in_Dokumente_und_nur_Fotos_speichern()
        {
            // J5 belegt exists first so that renaming J5 Haus to that name hits the duplicate
            // check.
            _app.NeuesProjekt("J5 belegt");
            _app.NeuesProjekt("J5 Haus");
            // The photo path answers the camera prompt and resume brings the app back; with a
            // photo in the project the tool shows the gallery symbol.
            Assert.Contains("Werkzeug: Symbol gallerie_hell", _app.Eingabe("tap #{Foto aufnehmen}", Foto(), "resume"));
            string bild = _app.Projektliste();
            bild = _app.Eingabe($"tap {Nr(bild, "J5 Haus", "punkte_vertikal")}", "tap #{Projekt umbenennen}", "J5 belegt");
            Assert.Contains("Ein Projekt mit diesem Namen existiert bereits.", bild);
            // Each empty line answers the message shown before the next name is tried; a name of
            // only special characters is refused.
            Assert.Contains("Der Name darf nicht nur aus Sonderzeichen bestehen.", _app.Eingabe("", "???"));
            bild = _app.Eingabe("", "J5 Neu");
            Assert.Contains("Text: J5 Neu", bild);
            // Renaming moves all the project's files to the new name, the photo database included.
            Assert.Empty(Directory.GetFiles(Projekte, "J5 Haus*"));
            Assert.True(File.Exists(Path.Combine(Projekte, "J5 Neu-Fotomappe.sqlite")));

            string optionen = $"tap {Nr(bild, "J5 Neu", "punkte_vertikal")}";
            _app.Eingabe(optionen, "tap #{Projekt exportieren}");
            // Exporting goes through Share, which here copies the file into Share under the app
            // data folder; the copy must carry the photo's originalImage element.
            Assert.Contains("<originalImage>", File.ReadAllText(Path.Combine(_app.Appdaten, "Share", "J5 Neu.wertx")));

            string dokumente = Path.Combine(_app.Appdaten, "Dokumente");
            // Set for the whole test process, so it stays set for later tests; the saved files
            // must land in this folder.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dokumente);
            Assert.Contains("Projekt erfolgreich in Dokumente gespeichert", _app.Eingabe(optionen, "tap #{in Dateisystem speichern}"));
            Assert.True(File.Exists(Path.Combine(dokumente, "J5 Neu.wertx")));
            Assert.Contains("Fotos erfolgreich in Dokumente gespeichert", _app.Eingabe("", optionen, "tap #{nur Fotos speichern}"));
            // One photo was taken, so exactly one JPEG matching Projekt_1_* is saved.
            Assert.Single(Directory.GetFiles(Path.Combine(dokumente, "J5 Neu-Fotos"), "Projekt_1_*.jpg"));
            // Closes the last message so no dialog stays open for the next test on the shared app.
            _app.Eingabe("");
        }

        [Fact]
        public void Umbenanntes_oder_gelöschtes_offenes_Projekt_kommt_beim_Schlafen_nicht_zurück_und_die_Liste_bleibt_die_der_Seite()
        {
            // NeuesProjekt opens Schlaf A, so the rename and later the delete of Schlaf C both hit
            // the project that is open.
            _app.NeuesProjekt("Schlaf A");
            string bild = _app.Projektliste();
            _app.Eingabe($"tap {Nr(bild, "Schlaf A", "punkte_vertikal")}", "tap #{Projekt umbenennen}", "Schlaf B");
            _app.NeuesProjekt("Schlaf C");
            bild = _app.Projektliste();
            // Sleep and resume come right after deleting the open project; the disk check below
            // shows that neither the deleted nor the renamed project was written back under its
            // old name.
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
            // Exporting B from the list loads it, yet the opened project must stay A and remain
            // the very object in Datei.Instanz.
            Assert.Equal("Instanz A", App.Projekt.Projektname);
            Assert.Same(App.Projekt.Projekt, Datei.Instanz);
            // Opening another project must move both references together.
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
            // Searching only from the first line holding text keeps an earlier row's element of
            // the same kind from being chosen; AppSitzung.Nr fails the test when none follows.
            return AppSitzung.Nr(string.Join('\n', zeilen.Skip(i)), art);
        }

        /// <summary>The number of the list row that holds the line containing text.</summary>
        internal static int Zeile(string bild, string text)
        {
            var zeilen = bild.Split('\n');
            int i = Array.FindIndex(zeilen, z => z.Contains(text));
            Assert.True(i >= 0, $"'{text}' nicht auf dem Bildschirm:\n{bild}");
            // The lines above the text are searched in reverse, so the nearest Zeile: element
            // above it, the row holding the text, is found; the text's own line is left out.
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
            // Starts the built host assembly with dotnet so the child has its own environment.
            start.ArgumentList.Add(typeof(Host.Programm).Assembly.Location);
            start.Environment["GEOWERT_APPDATA"] = appdaten;
            // Makes the Connectivity stub report no network in the child.
            start.Environment["GEOWERT_OFFLINE"] = "1";
            // TZ gives the child its local time zone without touching the test process.
            start.Environment["TZ"] = zeitzone;
            using var p = Process.Start(start);
            // Standard error is read in the background while input is written and output read, so
            // neither pipe can fill up and stall the child.
            var fehler = p.StandardError.ReadToEndAsync();
            // quit is appended so the host ends after the given lines; closing input marks the
            // end.
            p.StandardInput.Write(string.Join("\n", zeilen.Append("quit")) + "\n");
            p.StandardInput.Close();
            string aus = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), "Host endet nicht");
            // Error output is appended so assertions also see what the host wrote there.
            return aus + fehler.Result;
        }

        #endregion
    }
    [Collection("App")]
    public class ProjektseitenTests
    {
        private readonly AppSitzung _app;
        public ProjektseitenTests(AppSitzung app) => _app = app;

        private static int Zeile(string bild, string text) => ProjektlisteTests.Zeile(bild, text);
        /// <summary>
        /// Read anew on each use, so it follows whichever project is open: the buildings of its
        /// first Bewertungsteilbereich.
        /// </summary>
        private static ObservableCollection<GebaudeItem> Gebäude => App.Projekt.Projekt.Information.Flurstuecke.lstBewertungsteilbereiche[0].Gebaeude.lstGebaeude;

        [Fact]
        public void J7_Projektseite_Gebäude_mit_Fläche_anlegen_öffnen_sortieren_löschen()
        {
            _app.NeuesProjekt("J7 Haus");
            Assert.Contains("\"Wohnhaus\" (Bezeichnung)", _app.Eingabe("tap #{Neues Gebäude}", "Wohnhaus"));
            string bild = _app.Eingabe("back", "tap #{Neues Gebäude}", "Garage", "tap #{Neues Geschoss}", "EG",
                "tap #{Neuer Raum}", "Stellplatz 6 mal 3", "back", "back");
            // Stellplatz 6 mal 3 gives 6 × 3 = 18 m², shown with a decimal comma; Wohnhaus has no
            // rooms and adds nothing.
            Assert.Contains("Gesamtfläche 18,00 m²", bild);
            Assert.Contains("2 Einträge", bild);
            Assert.Contains("Werkzeug: Symbol kamera_hell Foto aufnehmen", bild);

            bild = _app.Eingabe("tap #{Sortieren}");
            // drag moves the Garage row onto the Wohnhaus row; the order counts only after
            // Sortierung speichern.
            bild = _app.Eingabe($"drag {Zeile(bild, "Garage")} {Zeile(bild, "Wohnhaus")}", "tap #{Sortierung speichern}");
            Assert.True(bild.IndexOf("Garage") < bild.IndexOf("Wohnhaus"), bild);
            // After the save Garage is first in the model and the only one flagged Hauptgebaude.
            Assert.Equal(new[] { true, false }, Gebäude.Select(g => g.Hauptgebaude));

            // Holding a row asks before deleting; answer 1 confirms.
            bild = _app.Eingabe($"hold {Zeile(bild, "Wohnhaus")}");
            Assert.Contains("Gebäude 'Wohnhaus' löschen?", bild);
            bild = _app.Eingabe("1");
            Assert.Contains("1 Eintrag", bild);
            Assert.DoesNotContain("Wohnhaus", bild);
            Assert.Contains("\"Garage\" (Bezeichnung)", _app.Eingabe($"tap {Zeile(bild, "Garage")}"));
        }

        [Fact]
        public void J8_Erläuterungen_zum_Gutachten_und_zum_Gebäude_bleiben_nach_Speichern_und_Öffnen()
        {
            _app.NeuesProjekt("J8 Haus");
            _app.Eingabe("tap #{Erläuterung zum Gutachten}", "type #{(Überschrift)} Lage", "type #{(Text)} Ruhige Wohnlage", "back",
                "tap #{Neues Gebäude}", "Wohnhaus", "tap #{Erläuterung zum Gebäude}", "type #{(Überschrift)} Bauweise", "type #{(Text)} Massivbau");
            // Leaving for the list and opening the project again shows that both explanations were
            // kept beyond the page.
            string bild = _app.Projektliste();
            bild = _app.Eingabe($"tap {Zeile(bild, "J8 Haus")}", "tap #{Öffnen}", "tap #{Erläuterung zum Gutachten}");
            Assert.Contains("=== Erläuterung zum Gutachten ===", bild);
            Assert.Contains("\"Lage\" (Überschrift)", bild);
            Assert.Contains("\"Ruhige Wohnlage\" (Text)", bild);
            bild = _app.Eingabe("back");
            bild = _app.Eingabe($"tap {Zeile(bild, "Wohnhaus")}", "tap #{Erläuterung zum Gebäude}");
            Assert.Contains("\"Bauweise\" (Überschrift)", bild);
            Assert.Contains("\"Massivbau\" (Text)", bild);
        }

        [Fact]
        public void J9_Gebäudeseite_Name_getippt_und_gesprochen_Geschosse_mit_Fläche_anlegen_sortieren_löschen_öffnen()
        {
            _app.NeuesProjekt("J9 Haus");
            // An empty name is answered first, then the name is typed into the Bezeichnung field.
            Assert.Contains("\"Anbau\" (Bezeichnung)", _app.Eingabe("tap #{Neues Gebäude}", "", "type #{(Bezeichnung)} Anbau"));
            // Speech input with Altbau replaces the typed name.
            Assert.Contains("\"Altbau\" (Bezeichnung)", _app.Eingabe("tap #{spracheingabe}", "Altbau"));
            string bild = _app.Eingabe("tap #{Neues Geschoss}", "EG", "tap #{Neuer Raum}", "Flur 2 mal 3", "back",
                "tap #{Neues Geschoss}", "OG", "tap #{Neuer Raum}", "Bad 2 mal 2", "back");
            // Flur 2 × 3 = 6 m² plus Bad 2 × 2 = 4 m² gives 10,00 m².
            Assert.Contains("Gesamtfläche 10,00 m²", bild);
            Assert.Contains("2 Einträge", bild);

            _app.Eingabe("sleep", "resume");
            bild = _app.Eingabe("tap #{Sortieren}");
            // This page's button reads Sortierung Speichern with a capital S, and the match is
            // case-sensitive.
            bild = _app.Eingabe($"drag {Zeile(bild, "Text: OG")} {Zeile(bild, "Text: EG")}", "tap #{Sortierung Speichern}");
            Assert.True(bild.IndexOf("Text: OG") < bild.IndexOf("Text: EG"), bild);
            bild = _app.Eingabe("back");
            string gespeichert = File.ReadAllText(Path.Combine(_app.Appdaten, "Projekte", "J9 Haus.wertx"));
            // OG must also come before EG in the saved file, not only on the screen.
            Assert.True(gespeichert.IndexOf(">OG<") < gespeichert.IndexOf(">EG<"), gespeichert);
            bild = _app.Eingabe($"tap {Zeile(bild, "Altbau")}");
            bild = _app.Eingabe($"hold {Zeile(bild, "Text: EG")}", "1");
            Assert.Contains("1 Eintrag", bild);
            // Only OG's Bad, 2 × 2 = 4 m², remains after EG is deleted.
            Assert.Contains("Gesamtfläche 4,00 m²", bild);
            Assert.Contains("\"OG\" (Bezeichnung)", _app.Eingabe($"tap {Zeile(bild, "Text: OG")}"));
        }

        [Fact]
        public void J10_Geschossseite_Raum_gesprochen_mit_Maßen_oder_Name_Fotonamen_folgen_sortieren_löschen_mit_Fotos()
        {
            _app.NeuesProjekt("J10 Haus");
            // Küche 4,5 mal 3 gives 4.5 × 3 = 13.5 m², shown as 13,50; a room given with measures
            // leaves the floor page showing.
            string bild = _app.Eingabe("tap #{Neues Gebäude}", "Haus", "tap #{Neues Geschoss}", "EG", "tap #{Neuer Raum}", "Küche 4,5 mal 3");
            Assert.Contains("=== Räume ===", bild);
            Assert.Contains("Text: Küche", bild);
            Assert.Contains("Gesamtfläche 13,50 m²", bild);
            // A name without measures opens the new room's own page instead.
            bild = _app.Eingabe("tap #{Neuer Raum}", "Bad");
            Assert.Contains("\"Bad\" (Bezeichnung)", bild);
            bild = _app.Eingabe("tap #{Foto aufnehmen}", ProjektlisteTests.Foto(), "resume", "back", "type #{(Bezeichnung)} Erdgeschoss");
            // Fetched once; the checks below rely on this same collection being renamed and
            // emptied in place.
            var fotos = App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].lstFotos;
            // Photo names follow room and floor: Bad on Erdgeschoss, photo 1.
            Assert.Equal("Bad_Erdgeschoss_1", Assert.Single(fotos).Bezeichnung);
            bild = _app.Eingabe("tap #{spracheingabe}", "Keller");
            // Renaming the floor by speech renames the photo too.
            Assert.Equal("Bad_Keller_1", Assert.Single(fotos).Bezeichnung);
            Assert.Contains("2 Räume", bild);

            bild = _app.Eingabe("tap #{Sortieren}");
            bild = _app.Eingabe($"drag {Zeile(bild, "Text: Bad")} {Zeile(bild, "Text: Küche")}", "tap #{Sortierung Speichern}");
            Assert.True(bild.IndexOf("Text: Bad") < bild.IndexOf("Text: Küche"), bild);
            bild = _app.Eingabe($"hold {Zeile(bild, "Text: Bad")}");
            Assert.Contains("Raum 'Bad' löschen?", bild);
            bild = _app.Eingabe("1");
            Assert.Contains("1 Raum", bild);
            // Deleting the room removed its photo as well.
            Assert.Empty(fotos);
            Assert.Contains("\"Küche\" (Bezeichnung)", _app.Eingabe($"tap {Zeile(bild, "Text: Küche")}"));
            Assert.Contains("Text: 0x", _app.Eingabe("back", "back"));
        }
    }
}
