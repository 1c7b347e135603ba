using System.Xml.Serialization;

namespace GEOwert.Projekt.Flurstuecke
{
    /// <summary>
    /// Valuation subarea: its use, its special features and its buildings.
    /// </summary>
    public class Bewertungsteilbereich
    {
        public Bewertungsteilbereich()
        {
            Gebaeude = new Gebaude.Gebaude() { parent = this };
        }

        /// <summary>
        /// Kind of use, e.g. a building-type number of the factor files.
        /// </summary>
        public string Nutzung { get; set; } = "";

        public BesondereMerkmale BesondereMerkmale { get; set; } = new BesondereMerkmale();

        public Gebaude.Gebaude Gebaeude { get; set; }

        /// <summary>
        /// Content of older files that this version no longer declares is skipped.
        /// </summary>
        public void UpdateUnknownNode(XmlNodeEventArgs e)
        {
            Log.Standard?.Debug("Bewertungsteilbereich: unbekannter Eintrag {0} übersprungen", e.Name);
        }

        public void UpdateUnknownNode(XmlElementEventArgs e)
        {
            Log.Standard?.Debug("Bewertungsteilbereich: unbekanntes Element {0} übersprungen", e.Element.Name);
        }
    }

    /// <summary>
    /// Special property-specific features (BOG), as one sum that is added to the result.
    /// </summary>
    public class BesondereMerkmale
    {
        public decimal SummeBesondereMerkmale { get; set; }

        /// <summary>
        /// The sum applies to every method of calculation.
        /// </summary>
        public decimal GetSummeBesondereMerkmale(Information.eArtDerBerechnung ArtDerBerechnung)
        {
            return SummeBesondereMerkmale;
        }
    }
}
