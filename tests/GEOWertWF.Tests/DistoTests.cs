using Xunit;

namespace GEOWertWF.Tests
{
    /// <summary>The laser meter (J13, J14): the BLE stand-in's DISTO delivers readings typed with the host's disto command.</summary>
    [Collection("App")]
    public class DistoTests
    {
        private readonly AppSitzung _app;
        public DistoTests(AppSitzung app) => _app = app;

        /// <summary>New project → building → floor → room "Küche" (by speech); returns the room page.</summary>
        private string Küche(string projekt)
        {
            _app.NeuesProjekt(projekt);
            _app.Eingabe("tap #{Neues Gebäude}", "Haupthaus", "tap #{Neues Geschoss}", "EG");
            return _app.Eingabe("tap #{Neuer Raum}", "Küche");
        }

        /// <summary>Waits until the page title shows the connected DISTO (it connects shortly after the scan finds it).</summary>
        private string Verbunden()
        {
            string bild = _app.Eingabe("");
            for (int i = 0; i < 100 && !bild.Contains("- Disto verbunden ==="); i++) { Thread.Sleep(100); bild = _app.Eingabe(""); }
            Assert.Contains("- Disto verbunden ===", bild);
            return bild;
        }

        /// <summary>A knee-wall page on a 5 × 6 line, connected to the DISTO.</summary>
        private string Drempelseite(string projekt)
        {
            Küche(projekt);
            string bild = _app.Eingabe("type #{\"0,00\"} 5", "type #{\"0,00\"} 6", "tap #{drempel_farbig}");
            Assert.Contains("=== Drempeldefinition", bild);
            if (bild.Contains("Disto zu suchen")) _app.Eingabe("tap #{Disto zu suchen}");
            return Verbunden();
        }

        [Fact]
        public void J13_Drempel_aus_Messwerten_mindert_die_Fläche()
        {
            Drempelseite("Disto J13");
            // Height, length, angle; the full entry adds the next: 0,5 m under 30° over 4 m deducts 6,93 m².
            _app.Eingabe("disto 0,5 10", "disto 4 20");
            string bild = _app.Eingabe("disto 1 30");
            Assert.Contains("#2", bild);
            Assert.Contains("23,07 m²", bild);
            // Without height: length, then angle (3 m under 45° deducts 4,50 m²).
            bild = _app.Eingabe("tap #{Haken}", "disto 3", "disto 1 45");
            Assert.Contains("18,57 m²", bild);
            // Edit the first height to 1,5 m (only half of the 1–2 m strip: 1,73 m²), then delete the first row.
            Assert.Contains("23,77 m²", _app.Eingabe("type #{\"0,50\"} 1,5"));
            Assert.Contains("23,77 m²", _app.Eingabe("type #{\"1,50\"} 1,5x"));      // a typo keeps 1,5 m
            Assert.Contains("25,50 m²", _app.Eingabe("tap #{loeschen_hell}", "Ja"));
            bild = _app.Eingabe("back");
            Assert.Contains("Eingabe: \"25,50\"", bild);
            Assert.Contains("Gesamtfläche 25,50 m²", bild);
        }

        [Fact]
        public void J14_Disto_suchen_Messwert_ins_Feld_und_Mittel_per_langem_Druck()
        {
            Küche("Disto J14");
            _app.Eingabe("tap #{Disto suchen}");
            Verbunden();
            _app.Eingabe("focus #{\"0,00\"}", "disto 2,5");
            string bild = _app.Eingabe("disto 4");
            Assert.Contains("Gesamtfläche 10,00 m²", bild);
            bild = _app.Eingabe("hold #{\"2,50\"}", "disto 2,10", "disto 2,14", "disto 2,12");
            Assert.Contains("⌀2,12 m", bild);
            bild = _app.Eingabe("tap #{Übernehmen}");
            Assert.Contains("Eingabe: \"2,12\"", bild);
            Assert.Contains("Gesamtfläche 8,48 m²", bild);
        }

        /// <summary>Fault mended: the knee-wall page lost its binding when a long press opened the single-distance page.</summary>
        [Fact]
        public void Drempelseite_bleibt_nach_langem_Druck_gebunden()
        {
            Drempelseite("Disto Drempel lang");
            _app.Eingabe("disto 0,5 10", "disto 4 20", "disto 1 30");
            string bild = _app.Eingabe("hold #{\"4,00\"}", "disto 2,9", "disto 3,1", "tap #{Übernehmen}");
            Assert.Contains("Eingabe: \"3,00\"", bild);
            Assert.Contains("24,80 m²", bild);
            Assert.Contains("#2", _app.Eingabe("disto 1 20"));
        }
    }
}
