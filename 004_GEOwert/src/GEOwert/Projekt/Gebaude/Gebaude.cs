using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace GEOwert.Projekt.Gebaude
{
    /// <summary>
    /// The buildings of a valuation subarea; the first one is the main building.
    /// </summary>
    public class Gebaude
    {
        [XmlIgnore]
        public Flurstuecke.Bewertungsteilbereich parent { get; set; }

        public ObservableCollection<GebaudeItem> lstGebaeude { get; set; } = new ObservableCollection<GebaudeItem>();

        /// <summary>
        /// Living area of all buildings that counts in the income approach.
        /// </summary>
        [XmlIgnore]
        public decimal SummeWohnflächeImErtragswertverfahren => lstGebaeude.Sum(x => x.GetWohnflächeImErtragswertverfahren());

        /// <summary>
        /// Appends a new building named "n. Gebäude"; the first one becomes the main building.
        /// </summary>
        public GebaudeItem AddNeuesGebaude()
        {
            var gebaude = new GebaudeItem(this) { Bezeichnung = $"{lstGebaeude.Count + 1}. {Konstanten.Texte.Instanz.Gebäude}" };
            lstGebaeude.Add(gebaude);
            if (lstGebaeude.Count == 1)
                gebaude.Hauptgebaude = true;
            return gebaude;
        }
    }
}
