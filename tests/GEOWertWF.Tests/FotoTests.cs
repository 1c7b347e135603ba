/*
 * Drives photo capture, gallery deletion, the photo setting and the loading of older projects'
 * photos through the shared app session, then checks both the screen text and the project's
 * in-memory photo data. Helpers write fresh JPEGs to the temp folder, write old-style project
 * files into the app-data "Projekte" folder, and read a photo's stored bytes by its ID. Because
 * every test in the "App" collection shares one session, J16 switches its setting back in a
 * finally block.
 */
using GEOwert.Projekt.Fotodokumentation;
using GEOWertWF.Klassen;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace GEOWertWF.Tests
{
    /// <summary>Photos (J15), the photo setting (J16) and older projects' photos (J18), through the host's camera.</summary>
    [Collection("App")]
    public class FotoTests
    {
        private readonly AppSitzung _app;

        public FotoTests(AppSitzung app)
        {
            _app = app;
            // Opens a project file as its row's "Öffnen" does (older files lie in the folder before the list is built).
            _app.Schirm.Befehle["öffne"] = pfad => Views.frmProjektauswahl.Current.ProjektLaden(new ProjektDatei(pfad));
        }

        /// <summary>
        /// Reads the open project's photo documentation, so it is only meaningful after a project
        /// has been opened or created.
        /// </summary>
        private static Fotodokumentation Fotos => App.Projekt.Projekt.Information.Fotodokumentation;

        /// <summary>
        /// Blocks on the async read. J15 expects null here once the photo has been deleted.
        /// </summary>
        private static byte[] ImSpeicher(FotoItem foto) => App.Projekt.Fotomappe.GetBytesAsync($"/Fotomappe/{foto.ID}.jpg").Result;

        private static string Bild(int breite = 800, int höhe = 600)
        {
            // A new Guid per call gives every image its own file, so tests never overwrite each
            // other's pictures.
            string pfad = Path.Combine(Path.GetTempPath(), $"gwfoto-{Guid.NewGuid():N}.jpg");
            using (var bild = new Image<Rgba32>(breite, höhe, Color.CornflowerBlue))
                bild.SaveAsJpeg(pfad);
            return pfad;
        }

        /// <summary>
        /// Builds a new project file, lets the caller change its photo documentation, and writes it
        /// straight to disk so it is already in the folder when the project list is built.
        /// </summary>
        private string AltesProjekt(string name, Action<Fotodokumentation> fotos)
        {
            string pfad = Path.Combine(_app.Appdaten, "Projekte", name + ".wertx");
            var datei = new GEOwert.Projekt.Datei();
            fotos(datei.Information.Fotodokumentation);
            File.WriteAllBytes(pfad, datei.Speichern(false));
            return pfad;
        }

        [Fact]
        public void J15_Raumfoto_landet_als_Vorschau_und_im_Speicher_und_Löschen_in_der_Galerie_entfernt_es()
        {
            _app.NeuesProjekt("Fotos J15");
            _app.Eingabe("tap #{Neues Gebäude}", "Haus", "tap #{Neues Geschoss}", "EG", "tap #{Neuer Raum}", "Küche");
            string bild = Bild();
            // The camera step takes the image path as its answer, and "resume" returns to the room
            // page.
            _app.Eingabe("tap #{Foto aufnehmen}", bild, "resume");

            var foto = Assert.Single(Fotos.FotoItems);
            Assert.Equal("Küche_EG_1", foto.Bezeichnung);
            // The 800-pixel-wide source is stored as a 500-pixel-wide thumbnail, while the store
            // keeps the original bytes unchanged.
            Assert.Equal(500, Image.Identify(foto.Thumbnail).Width);
            Assert.Equal(File.ReadAllBytes(bild), ImSpeicher(foto));
            // The floor's row counts the room's photo at once.
            Assert.Contains("1x", _app.Eingabe("back"));

            Assert.Contains("=== Foto 1 von 1 ===", _app.Eingabe("tap #{Zeile: 1}", "tap #{gallerie_hell}"));
            Assert.DoesNotContain("=== Foto", _app.Eingabe("tap #{Löschen}", "1"));
            Assert.Empty(Fotos.FotoItems);
            Assert.Null(ImSpeicher(foto));
            Assert.Contains("0x", _app.Eingabe("back"));
        }

        [Fact]
        public void J16_Einstellung_wählt_die_ältere_Aufnahme_und_bleibt_erhalten()
        {
            string bild = _app.Eingabe("menu", "tap #{einstellungen}", "tap #{Schalter}");
            // The setting is switched off here, and the finally block switches it on again, so
            // later tests in the same session still use the newer capture.
            try
            {
                Assert.Contains("Schalter: aus", bild);
                Assert.Contains("\"LokaleEinstellungen.NeueFotoFunktion\":\"False\"", File.ReadAllText(Path.Combine(_app.Appdaten, "preferences.json")));
                _app.Eingabe("back");
                _app.NeuesProjekt("Fotos J16");
                Assert.Contains("KAMERA: Pfad", _app.Eingabe("tap #{Foto aufnehmen}"));
                // The older capture asks again after each photo, until cancelled.
                Assert.Contains("KAMERA: Pfad", _app.Eingabe(Bild()));
                // The empty entry is the cancel that ends the older capture's repeated prompt.
                _app.Eingabe("");
                // A project photo shows in the project's gallery.
                Assert.Contains("=== Foto 1 von 1 ===", _app.Eingabe("tap #{gallerie_hell}"));
                Assert.NotNull(ImSpeicher(Assert.Single(Fotos.FotoItems)));
            }
            finally
            {
                _app.Projektliste();
                Assert.Contains("Schalter: an", _app.Eingabe("menu", "tap #{einstellungen}", "tap #{Schalter}"));
                _app.Eingabe("back");
            }
        }

        [Fact]
        public void J18_Fotos_aus_LiteDB_Fotomappe_und_aus_der_wertx_kommen_beim_Öffnen_in_den_Speicher()
        {
            byte[] jpg = File.ReadAllBytes(Bild(40, 30));
            // Both photos carry the same JPEG. The first has its bytes only in the separate LiteDB
            // file, and the second carries them as originalImage inside the project file.
            FotoItem ausLiteDb = new(FotoItem.GuidProjektFoto, jpg, "Projekt_1", 0), eingebettet = new(FotoItem.GuidProjektFoto, jpg, "Projekt_2", 0) { originalImage = jpg };
            string pfad = AltesProjekt("Alt J18", f => f.lstMappen.Add(new Fotomappe { lstFotos = { ausLiteDb, eingebettet } }));
            // The LiteDB file is named after the project path without its extension; after
            // opening, the test expects this file to be gone.
            string liteDb = Path.ChangeExtension(pfad, null) + "-Fotomappe.litedb";
            var lite = new GsLiteDatabase(liteDb);
            lite.FileStorage.Upload($"/Fotomappe/{ausLiteDb.ID}.jpg", jpg);
            // Closing the database first releases the file before the app opens the project.
            lite.Close();

            Assert.Contains("2 Projektfotos", _app.Eingabe("öffne " + pfad));
            Assert.False(File.Exists(liteDb));
            Assert.Equal(jpg, ImSpeicher(Fotos.FotoItems.First()));
            Assert.Equal(jpg, ImSpeicher(Fotos.FotoItems.Last()));
            // After opening, the project file must no longer contain the embedded originalImage
            // copies.
            Assert.DoesNotContain("originalImage", File.ReadAllText(pfad));
        }

        [Fact]
        public void Foto_in_älterem_Projekt_ohne_Fotomappe_nach_einem_anderen_Projekt_geht_nicht_verloren()
        {
            _app.NeuesProjekt("Fotos vorher");
            _app.Eingabe("tap #{Foto aufnehmen}", Bild(), "resume");
            // The older project has no photo folder at all and is opened right after another
            // project that held a photo; a new capture must still reach the store.
            string pfad = AltesProjekt("Ohne Mappe", f => f.lstMappen.Clear());
            _app.Projektliste();
            _app.Eingabe("öffne " + pfad);

            Assert.Contains("Text: Projektfoto", _app.Eingabe("tap #{Foto aufnehmen}", Bild(), "resume"));
            Assert.NotNull(ImSpeicher(Assert.Single(Fotos.FotoItems)));
        }
    }
}
