using System.Text.RegularExpressions;
using Xunit;

namespace GEOWertWF.Tests
{
    /// <summary>The room page (J11) and averaging (J12), used through the host's screen.</summary>
    [Collection("App")]
    public class RaumTests
    {
        private readonly AppSitzung _app;
        private string _projekt;
        public RaumTests(AppSitzung app) => _app = app;

        /// <summary>New project → building → floor → room "Küche" (a plain spoken name opens the room page).</summary>
        private string NeuerRaum(string projekt)
        {
            _projekt = projekt + " " + Guid.NewGuid().ToString("N")[..6];
            _app.NeuesProjekt(_projekt);
            return _app.Eingabe("tap #{Neues Gebäude}", "Wohnhaus", "tap #{Neues Geschoss}", "EG", "tap #{Neuer Raum}", "Küche");
        }

        /// <summary>Numbers of the screen elements whose line contains text, in order.</summary>
        private static int[] Nummern(string bild, string text) => bild.Split('\n').Where(z => z.Contains(text))
            .Select(z => Regex.Match(z, @"^\s*\[(\d+)\]")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        /// <summary>Field (0 = A, 1 = B, 2 = area) of a row on the room page, or of a measurement on the averaging page.</summary>
        private static int Feld(string bild, int zeile, int spalte) => Nummern(bild, "\" ()")[zeile * (bild.Contains("=== Mitteln") ? 2 : 3) + spalte];
        private static int Menü(string bild, int zeile) => Nummern(bild, "punkte_vertikal")[zeile];

        [Fact]
        public void J11_Zeilen_getippt_gesprochen_Abzug_Anteil_Notiz_Löschen_mit_Raum_und_Geschosssumme()
        {
            string bild = NeuerRaum("J11");
            bild = _app.Eingabe($"type {Feld(bild, 0, 0)} 4,5");
            bild = _app.Eingabe($"type {Feld(bild, 0, 1)} 3");
            Assert.Contains("Gesamtfläche 13,50 m²", bild);                              // a new empty row follows
            bild = _app.Eingabe($"type {Feld(bild, 0, 0)} 4,6x");                         // a typo keeps the stored 4,5
            Assert.Contains("Gesamtfläche 13,50 m²", bild);
            bild = _app.Eingabe($"tap {Menü(bild, 1)}", "Maße einsprechen", "2 mal 1,5");
            bild = _app.Eingabe($"tap {Menü(bild, 1)}", "als Abzug");
            Assert.Contains("Gesamtfläche 10,50 m²", bild);
            bild = _app.Eingabe($"tap {Menü(bild, 0)}", "Anteilig", "2");                  // 50 %
            bild = _app.Eingabe($"tap {Menü(bild, 0)}", "Anteilig", "manuell", "abc");     // unreadable: stays 50 %
            Assert.Contains("Text: <>", bild);
            Assert.Contains("Gesamtfläche 3,75 m²", bild);
            bild = _app.Eingabe($"tap {Menü(bild, 0)}", "Notizen", "type #{(Notizen)} Erker", "back");
            bild = _app.Eingabe($"tap {Menü(bild, 1)}", "Löschen", "Ja");
            Assert.Contains("Gesamtfläche 6,75 m²", bild);
            Assert.Equal(2, Nummern(bild, "punkte_vertikal").Length);                    // the line and the empty one

            bild = _app.Eingabe("back");                                                  // the floor page follows; the room is saved
            Assert.Contains("Küche", bild);
            Assert.Contains("Gesamtfläche 6,75 m²", bild);
            Assert.Contains("Erker", File.ReadAllText(Directory.GetFiles(_app.Appdaten, _projekt + ".wertx", SearchOption.AllDirectories).Single()));
        }

        [Fact]
        public void J12_Mitteln_Messungen_hinzu_und_weg_Mittel_in_der_Zeile()
        {
            string bild = NeuerRaum("J12");
            bild = _app.Eingabe($"type {Feld(bild, 0, 0)} 4");
            bild = _app.Eingabe($"type {Feld(bild, 0, 1)} 3");
            bild = _app.Eingabe($"tap {Menü(bild, 0)}", "Mitteln");
            Assert.Contains("⌀ 4,00 × ⌀ 3,00 = 12,00 m²", bild);                           // the line's measure is the first one
            bild = _app.Eingabe($"type {Feld(bild, 1, 0)} 4,2");
            bild = _app.Eingabe($"type {Feld(bild, 1, 1)} 3,2");
            Assert.Contains("⌀ 4,10 × ⌀ 3,10 = 12,71 m²", bild);
            bild = _app.Eingabe($"type {Feld(bild, 0, 0)} 4,1x");                         // a typo keeps the stored 4
            Assert.Contains("⌀ 4,10 × ⌀ 3,10 = 12,71 m²", bild);
            bild = _app.Eingabe("tap #{loeschen_hell}", "Ja");
            Assert.Contains("⌀ 4,20 × ⌀ 3,20 = 13,44 m²", bild);
            bild = _app.Eingabe("back");
            Assert.Contains("\"(4,20)\"", bild);
            Assert.Contains("Gesamtfläche 13,44 m²", bild);
        }

        /// <summary>
        /// Faults of the row menu: "Abbruch" on the share sheet indexed -1 (error logged and mailed as a crash);
        /// a spoken lump sum turns the room to lump sums, but the other rows kept showing their old area.
        /// </summary>
        [Fact]
        public void Zeilenmenü_Abbruch_bei_Anteilig_und_gesprochene_Pauschale()
        {
            string bild = NeuerRaum("Zeilenmenü");
            bild = _app.Eingabe($"type {Feld(bild, 0, 0)} 4");
            bild = _app.Eingabe($"type {Feld(bild, 0, 1)} 3");
            int fehler = Fehler();
            bild = _app.Eingabe($"tap {Menü(bild, 0)}", "Anteilig", "");
            Assert.Equal(fehler, Fehler());
            Assert.Contains("Gesamtfläche 12,00 m²", bild);

            bild = _app.Eingabe($"tap {Menü(bild, 1)}", "Maße einsprechen", "12 Quadratmeter");
            Assert.Contains("Gesamtfläche 12,00 m²", bild);
            Assert.Single(Regex.Matches(bild, "\"12,00\" \\(\\)"));                        // the first row now counts 0,00
        }

        /// <summary>Errors the row control logged so far.</summary>
        private int Fehler() => Directory.GetFiles(Path.Combine(_app.Appdaten, "Log")).Sum(datei =>
        {
            using var s = new FileStream(datei, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            return Regex.Matches(new StreamReader(s).ReadToEnd(), "logger=\"GEOWertWF.Views.ctrlFlaechenbrechnungsItem\"[^>]*level=\"ERROR\"").Count;
        });
    }
}
