/*
 * Tests the appraisal model without screens: areas that add up from row to room, floor and
 * building, knee-wall deductions, spoken dimensions, saving and loading a project, photo numbering
 * and remaining useful life. The constructor prepares culture, log and shared data as the app's
 * start does, and NeuesGeschoss and Zeile repeat the steps the forms take. Each new Datei becomes
 * the process-wide current project, so these tests must not overlap with other tests.
 */
using System.Globalization;
using GEOwert;
using GEOwert.NHK2010;
using GEOwert.Projekt;
using GEOwert.Projekt.Fotodokumentation;
using GEOwert.Projekt.Gebaude;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOwert.Projekt.Spracherkennung;
using Xunit;

namespace GEOWertWF.Tests
{
    public class GEOwertTests
    {
        /// <summary>
        /// Wie beim Start der App: deutsche Kultur, Log und die beiden Datenbestände.
        /// </summary>
        public GEOwertTests()
        {
            // Asserted texts such as "52,50 m²" depend on the German decimal comma.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            // xUnit makes a new instance for every test, so the log and the two data sets are only
            // created when none exists yet.
            if (GEOwert.Log.Standard == null)
                GEOwert.Log.InitLog(Path.Combine(Path.GetTempPath(), "gwtest-log"), new Version(1, 0), "");
            NHK2010.Instanz ??= new NHK2010();
            GEOwert.BaupreisIndex.BaupreisIndex.Instanz ??= new GEOwert.BaupreisIndex.BaupreisIndex();
        }

        /// <summary>
        /// Neues Projekt mit einem Gebäude (frmProjekt) und einem Geschoss (frmGebaude).
        /// </summary>
        private static (Datei datei, GebaudeItem gebäude, Geschoss geschoss) NeuesGeschoss()
        {
            // A new Datei comes with one assessment area at index 0, into which the building is
            // added.
            var datei = new Datei();
            var gebäude = datei.Information.Flurstuecke.lstBewertungsteilbereiche[0].Gebaeude.AddNeuesGebaude();
            var geschoss = gebäude.BerechnungWohnfläche.NeuesProjekt(false);
            geschoss.Bezeichnung = "EG";
            return (datei, gebäude, geschoss);
        }

        /// <summary>
        /// Wie frmRaum/ctrlFlaechenbrechnungsItem: die leere letzte Zeile wird gefüllt, danach folgt eine neue.
        /// </summary>
        private static BerechnungsAnsatz Zeile(Berechnung raum, decimal a, decimal b)
        {
            // When CheckNeuEingabe returns null, the existing empty last row is the one filled.
            var zeile = raum.CheckNeuEingabe() ?? raum.lstBerechnungsAnsätze.Last();
            zeile.A = a;
            zeile.B = b;
            // The second call adds the next empty row, so the next Zeile call and the averaging
            // below each find an empty last row.
            raum.CheckNeuEingabe();
            return zeile;
        }

        [Fact]
        public void Flächen_summieren_sich_von_Zeile_über_Raum_und_Geschoss_zum_Gebäude()
        {
            var (_, gebäude, eg) = NeuesGeschoss();
            var wohnen = eg.NeueBerechnung();
            Zeile(wohnen, 4, 5);                                   // 20
            Zeile(wohnen, 1, 2).Abzug = true;                      // −2
            Zeile(wohnen, 2, 3).Multiplikator = 0.5M;              // 3
            var gemittelt = wohnen.lstBerechnungsAnsätze.Last();   // die leere Zeile wird gemittelt
            foreach (var (a, b) in new[] { (2M, 3M), (4M, 5M), (0M, 0M) })
            {
                var messung = gemittelt.Mittel.Neu();
                messung.A = a;
                messung.B = b;
            }
            // The 0 × 0 measurement is left out of the mean: A = (2 + 4) / 2 = 3, B = (3 + 5) / 2
            // = 4, area 12.
            Assert.Equal((3M, 4M, 12M), (gemittelt.A, gemittelt.B, gemittelt.Fläche));
            // 20 − 2 + 3 + 12 = 33.
            Assert.Equal(33M, wohnen.Fläche);

            var abstellraum = eg.NeueBerechnung();
            // Flat rows carry an area directly instead of A × B.
            abstellraum.ArtDerBerechnung = eArtDerFlächenberechnung.Pauschal;
            abstellraum.CheckNeuEingabe().Fläche = 7.5M;
            var pauschalAbzug = abstellraum.CheckNeuEingabe();
            pauschalAbzug.Fläche = 1.5M;
            pauschalAbzug.Abzug = true;
            // Abzug turns the stored 1,5 into −1,5.
            Assert.Equal(-1.5M, pauschalAbzug.Fläche);
            Assert.Equal(6M, abstellraum.Fläche);
            // 33 from the living room plus 6 from the storeroom.
            Assert.Equal(39M, eg.GesamtFläche);

            var og = gebäude.BerechnungWohnfläche.NeuesProjekt(false);
            Zeile(og.NeueBerechnung(), 4.5M, 3);
            // The upper floor adds 4,5 × 3 = 13,5 to 39; with only these rooms, Wohnfläche equals
            // GesamtFläche.
            Assert.Equal(52.5M, gebäude.BerechnungWohnfläche.GesamtFläche);
            Assert.Equal(52.5M, gebäude.BerechnungWohnfläche.Wohnfläche);
            Assert.Equal("52,50 m²", gebäude.BerechnungWohnfläche.GesamtFläche.AlsFlaecheMitEinheit());
        }

        /// <summary>
        /// WoFlV: unter 1 m lichter Höhe zählt nichts, 1 bis 2 m die Hälfte. Dachneigung 45°, Drempellänge 5 m.
        /// </summary>
        [Theory]
        [InlineData(0.5, 4.0, 5.0)]   // 0,5 m voll + 1 m halb
        [InlineData(0.5, 0.4, 2.0)]   // ganze Breite unter 1 m: alles ab
        [InlineData(0.5, 1.0, 3.75)]  // Breite endet zwischen 1 und 2 m
        [InlineData(1.0, 4.0, 2.5)]   // ab 1 m nur noch halb
        [InlineData(1.2, 0.5, 1.25)]  // ganze Breite zwischen 1 und 2 m: halb
        [InlineData(2.0, 4.0, 0.0)]
        [InlineData(2.5, 4.0, 0.0)]   // nie negativ
        public void Drempel_zieht_nach_Wohnflächenregel_ab(double höhe, double breite, double abzug)
        {
            var (_, _, eg) = NeuesGeschoss();
            var zeile = Zeile(eg.NeueBerechnung(), (decimal)breite, 5);
            var drempel = zeile.NeuerDrempel();
            drempel.Höhe = (decimal)höhe;
            // A new knee-wall starts at 45°, and its length here equals the row's B of 5.
            Assert.Equal((45M, 5M), (drempel.Winkel, drempel.Länge));
            // Example 0,5 m high, 4 m wide: at 45° the height rises 1 m per metre of width, so 0,5
            // m of width lies under 1 m (0,5 × 5 = 2,5 fully) and the next 1 m lies between 1 and
            // 2 m (1 × 5 / 2 = 2,5), 5 in all.
            Assert.Equal((decimal)abzug, drempel.Abzug());
            // The deduction lowers the row's area, e.g. 4 × 5 − 5 = 15.
            Assert.Equal((decimal)breite * 5 - (decimal)abzug, zeile.Fläche);
        }

        [Theory]
        [InlineData("4,5 mal 3", 1.0, 4.5, 3.0, false)]
        [InlineData("250 mal 367", 1.0, 2.5, 3.67, false)]     // über 100 gilt als Zentimeter
        [InlineData("5+3-2 mal 2", 1.0, 6.0, 2.0, false)]      // "+" wurde früher abgezogen
        [InlineData("2 mal 3,5 mal 4", 2.0, 3.5, 4.0, false)]  // drei Zahlen: Anzahl × A × B
        [InlineData("abzüglich 2 mal 3", 1.0, 2.0, 3.0, true)]
        public void Spracheingabe_ergibt_Maße(string text, double multiplikator, double a, double b, bool abzug)
        {
            var s = new BerechnungsSpracherkennung(text);
            // Parsing happens in the constructor; Rückmeldung serves as the failure message.
            Assert.True(s.Gültig, s.Rückmeldung);
            // Two dimensions, not a flat area; compare "12 Quadratmeter" below.
            Assert.False(s.Fläche);
            Assert.Equal(((decimal)multiplikator, (decimal)a, (decimal)b, abzug), (s.Multiplikator, s.A, s.B, s.Abzug));
        }

        [Theory]
        [InlineData("Küche")]
        [InlineData("4,5")]
        [InlineData("Quadratmeter")]
        public void Spracheingabe_ohne_Maße_ist_ungültig(string text)
        {
            // A name, a single number or a bare unit gives no pair of dimensions.
            Assert.False(new BerechnungsSpracherkennung(text).Gültig);
        }

        /// <summary>
        /// Wie frmGeschoss "Küche 4,5 mal 3" und "Maße einsprechen" in einer Zeile.
        /// </summary>
        [Fact]
        public void Spracheingabe_füllt_die_Zeile_des_Raums()
        {
            var (_, _, eg) = NeuesGeschoss();
            var küche = eg.NeueBerechnung();
            Assert.True(küche.CheckNeuEingabe().UpdatePerSprachString(new BerechnungsSpracherkennung("4,5 mal 3")));
            Assert.Equal(13.5M, küche.Fläche);
            // 13,5 minus 1 × 1,5 leaves 12.
            Assert.True(küche.CheckNeuEingabe().UpdatePerSprachString(new BerechnungsSpracherkennung("abzüglich 1 mal 1,5")));
            Assert.Equal(12M, küche.Fläche);

            var flur = eg.NeueBerechnung();
            // A spoken area in square metres switches the room to flat entry.
            Assert.True(flur.CheckNeuEingabe().UpdatePerSprachString(new BerechnungsSpracherkennung("12 Quadratmeter")));
            Assert.Equal(eArtDerFlächenberechnung.Pauschal, flur.ArtDerBerechnung);
            Assert.Equal(12M, flur.Fläche);
            Assert.Equal(24M, eg.GesamtFläche);
        }

        [Fact]
        public void Gespeichertes_Projekt_wird_mit_allem_wieder_geladen()
        {
            var (datei, gebäude, eg) = NeuesGeschoss();
            datei.Information.BegrüdnungGutachten.Text = "Erläuterung zum Gutachten";
            gebäude.Bezeichnung = "Wohnhaus";
            gebäude.GebaudeNotizen.Text = "Notiz zum Gebäude";
            var küche = eg.NeueBerechnung();
            küche.Bezeichnung = "Küche";
            var zeile = Zeile(küche, 4, 5);
            zeile.Abzug = true;
            zeile.Multiplikator = 0.5M;
            zeile.Beschreibung = "Nische";
            zeile.NeuerDrempel().Höhe = 1.2M;
            var messung = zeile.Mittel.Neu();
            (messung.A, messung.B) = (4, 5);
            var flur = eg.NeueBerechnung();
            flur.ArtDerBerechnung = eArtDerFlächenberechnung.Pauschal;
            flur.CheckNeuEingabe().Fläche = 7.5M;
            datei.Information.Fotodokumentation.lstMappen.Add(new Fotomappe { Bezeichnung = "Mappe" });
            var mappe = datei.Information.Fotodokumentation.lstMappen[0];
            mappe.lstFotos.Add(new FotoItem(küche.ID, new byte[] { 1, 2, 3 }, mappe.GetNächsteFotoBezeichnung(küche.ID), 90));
            decimal fläche = gebäude.BerechnungWohnfläche.GesamtFläche;
            // Kitchen row: (4 × 5 − 2 knee-wall) × 0,5 = 9, negative through Abzug, so the
            // multiplier acts after the knee-wall; the hallway adds 7,5.
            Assert.Equal(-9M + 7.5M, fläche);
            Assert.True(datei.Dirty);

            var bytes = datei.Speichern(false);
            // Saving clears Dirty and returns the project as bytes.
            Assert.False(datei.Dirty);
            var geladen = new Datei(bytes);

            // Loading from bytes makes the loaded project the current one.
            Assert.Same(geladen, Datei.Instanz);
            Assert.False(geladen.Dirty);
            Assert.Equal("Erläuterung zum Gutachten", geladen.Information.BegrüdnungGutachten.Text);
            var bereich = geladen.Information.Flurstuecke.lstBewertungsteilbereiche.Single();
            var g = bereich.Gebaeude.lstGebaeude.Single();
            Assert.Equal(("Wohnhaus", "Notiz zum Gebäude", true), (g.Bezeichnung, g.GebaudeNotizen.Text, g.Hauptgebaude));
            // The Same checks show that parent links are restored after loading, not just the
            // values.
            Assert.Same(bereich.Gebaeude, g.parent);
            Assert.Equal(fläche, g.BerechnungWohnfläche.GesamtFläche);
            var geschoss = g.BerechnungWohnfläche.Projekte.Single();
            Assert.Same(g.BerechnungWohnfläche, geschoss.Parent);
            // The unnamed second room comes back with its default name "2. Raum".
            Assert.Equal(new[] { "Küche", "2. Raum" }, geschoss.Berechnungen.Select(r => r.Bezeichnung));
            var raum = geschoss.Berechnungen[0];
            Assert.Same(geschoss, raum.Parent);
            Assert.Equal(küche.ID, raum.ID);
            var z = raum.lstBerechnungsAnsätze[0];
            Assert.Same(raum, z.Parent);
            Assert.Equal((4M, 5M, true, 0.5M, "Nische", -9M), (z.A, z.B, z.Abzug, z.Multiplikator, z.Beschreibung, z.Fläche));
            Assert.Same(z, z.Drempel.Single().Parent);
            // At height 1,2 m only 0,8 m of the 4 m width lies between 1 and 2 m: 0,8 × 5 / 2 = 2.
            Assert.Equal((1.2M, 2M), (z.Drempel[0].Höhe, z.Drempel[0].Abzug()));
            Assert.Same(z.Mittel, z.Mittel.Messungen.Single().Parent);
            Assert.Equal(eArtDerFlächenberechnung.Pauschal, geschoss.Berechnungen[1].ArtDerBerechnung);
            Assert.Equal(7.5M, geschoss.Berechnungen[1].Fläche);
            var foto = geladen.Information.Fotodokumentation.FotoItems.Single();
            // The name joins room, floor and a running number.
            Assert.Equal(("Küche_EG_1", 90), (foto.Bezeichnung, foto.RotationDegrees));
            Assert.Equal(new byte[] { 1, 2, 3 }, foto.Thumbnail);
            // Photos are counted for the room through the room's ID, which survives loading.
            Assert.Equal(1, raum.AnzahlFotos);
        }

        [Fact]
        public void Neues_Foto_bekommt_nach_einem_Löschen_keine_schon_vergebene_Nummer()
        {
            var (datei, _, eg) = NeuesGeschoss();
            var küche = eg.NeueBerechnung();
            küche.Bezeichnung = "Küche";
            datei.Information.Fotodokumentation.lstMappen.Add(new Fotomappe());
            var mappe = datei.Information.Fotodokumentation.lstMappen[0];
            // Alternating origins give Küche_EG_1, Projekt_1, Küche_EG_2, Projekt_2.
            foreach (var herkunft in new[] { küche.ID, FotoItem.GuidProjektFoto, küche.ID, FotoItem.GuidProjektFoto })
                mappe.lstFotos.Add(new FotoItem(herkunft, new byte[] { 1 }, mappe.GetNächsteFotoBezeichnung(herkunft), 0));
            mappe.lstFotos.RemoveAt(0);   // Küche_EG_1
            mappe.lstFotos.RemoveAt(0);   // Projekt_1
            // With 2 left for each origin, the next name is 3; counting the remaining photos plus
            // one would give the taken 2 again.
            Assert.Equal(("Küche_EG_3", "Projekt_3"), (mappe.GetNächsteFotoBezeichnung(küche.ID), mappe.GetNächsteFotoBezeichnung(FotoItem.GuidProjektFoto)));
        }

        /// <summary>
        /// ImmoWertV 2021 Anlage 2: ab dem relativen Alter der Punktzahl gilt RND = a·Alter²/GND − b·Alter + c·GND,
        /// sonst GND − Alter. Werte von Hand nach der Tabelle der Verordnung gerechnet.
        /// </summary>
        [Theory]
        [InlineData(80, 50, 0, 30)]   // 62,5 % ≥ 60 %: 39,0625 − 131,25 + 122 = 29,81
        [InlineData(80, 20, 4, 60)]   // 25 % < 40 %: GND − Alter
        [InlineData(80, 40, 3, 41)]   // 50 % ≥ 45 %: 18,066 − 77,052 + 100,04 = 41,05
        [InlineData(80, 40, 4, 41)]   // 14,6 − 63,08 + 89,064 = 40,58
        [InlineData(80, 60, 5, 30)]   // 30,2625 − 87,468 + 86,8 = 29,59
        [InlineData(80, 70, 10, 38)]  // 26,46 − 66,78 + 78,488 = 38,17
        [InlineData(80, 30, 20, 64)]  // 2,25 − 13,2 + 75,36 = 64,41
        public void Restnutzungsdauer_nach_ImmoWertV_2021_mit_Modernisierungspunkten(int gnd, int alter, int punkte, int rnd)
        {
            // The setting is not passed to the calculation; it is made on a freshly created
            // project, which must be where the calculation reads it for the 2021 formula to apply.
            new Datei().Information.BerechnungsartGND = Information.eBerechnungsArtGND.ImmoWertV_2021;
            // The result is a whole number rounded to the nearest: 29,81 gives 30, 40,58 gives 41.
            Assert.Equal(rnd, new NHK2010Modernisierung().BerechneErweiterteRestnutzungsDauer(gnd, alter, punkte));
        }
    }
}
