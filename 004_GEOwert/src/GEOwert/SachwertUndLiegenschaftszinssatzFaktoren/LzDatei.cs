using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GEOwert.Projekt.Flurstuecke;
using static GEOwert.Konstanten.Konstanten;

namespace GEOwert.SachwertUndLiegenschaftszinssatzFaktoren
{
    /// <summary>
    /// A file of property yield rates ("LZ-&lt;Kreis&gt;-&lt;Jahr&gt;…", CSV with ";"): per use a
    /// rate, rates by remaining useful life (long, medium, short) and an optional formula.
    /// </summary>
    public class LzDatei
    {
        public bool istGültig { get; set; }
        public int Jahrgang { get; set; }
        public string Kreis { get; set; }
        public string PfadZurDatei { get; }
        public List<LzDateiItem> items { get; set; } = new List<LzDateiItem>();

        public override string ToString()
        {
            return Kreis + " " + Jahrgang.ToString();
        }

        /// <summary>
        /// Reads the file; a missing file or a name without type "LZ", district and year gives an
        /// invalid, empty object. The header line is skipped.
        /// </summary>
        public LzDatei(string Pfad)
        {
            PfadZurDatei = Pfad;
            if (System.IO.File.Exists(Pfad) == false)
                return;
            var m = Regex.Match(System.IO.Path.GetFileNameWithoutExtension(Pfad), RegexPatternDateinameSWLZ);
            if (m.Success == false || m.Groups["typ"].Value != "LZ" || string.IsNullOrWhiteSpace(m.Groups["kreis"].Value))
            {
                Log.Standard.Error("keine gültige Liegenschaftszins Datei: " + Pfad);
                return;
            }
            Kreis = m.Groups["kreis"].Value;
            Jahrgang = int.Parse(m.Groups["jahrgang"].Value);
            var zeilen = IXRITRA.Funktionen.GsFile.ReadAllLines(Pfad, System.Text.Encoding.UTF8).Skip(1).ToList();
            foreach (var zeile in CSVReader.Laden(zeilen).Where(x => x.Count >= 2))
                items.Add(new LzDateiItem(zeile.ToArray()));
            istGültig = true;
        }

        public bool IstVorhanden(string Nutzung)
        {
            return items.Any(x => x.IstRaster(Nutzung));
        }

        /// <summary>
        /// Rates for the use of the subarea. With the remaining useful life of the main building
        /// the rate by life is taken (over 40 years long, 20 to 40 medium, 1 to 19 short), a
        /// formula is evaluated with %rnd% replaced by that life; otherwise the plain rate.
        /// </summary>
        public List<LzRückgabe> GetLiegenschaftszins(Bewertungsteilbereich BWT)
        {
            var hauptgebaude = BWT.Gebaeude.lstGebaeude.FirstOrDefault(x => x.Hauptgebaude) ?? BWT.Gebaeude.lstGebaeude.FirstOrDefault();
            int rnd = hauptgebaude?.EchteRestnutzungsdauer ?? 0;
            var result = new List<LzRückgabe>();
            foreach (var item in items.Where(x => x.IstRaster(BWT.Nutzung)))
            {
                decimal? zins = rnd <= 0 ? null : rnd > 40 ? item.ZinsRNDLang : rnd >= 20 ? item.ZinsRNDMittel : item.ZinsRNDKurz;
                if (!string.IsNullOrWhiteSpace(item.Formel))
                    zins = (decimal)new org.mariuszgromada.math.mxparser.Expression(item.Formel.Replace("%rnd%", rnd.ToString())).calculate();
                zins ??= item.Zins;
                if (zins != null)
                    result.Add(new LzRückgabe { Bezeichnung = item.Bezeichnung, Zins = zins.Value });
            }
            return result;
        }
    }
}
