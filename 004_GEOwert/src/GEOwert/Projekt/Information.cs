/*
 * Holds the valuation's general data as bindable properties whose setters go through
 * SetDirtyProperty, plus the sub-objects for parcels, photos, reasons, shares, rent adjustment and
 * equipment standards. A new object creates each sub-object, so none starts out null. The methods
 * turn this data into search terms for the factor files and placeholder values for printing.
 * ErgebnisNeuBerechnen walks the parcels' subareas down to their buildings to refresh every
 * binding, and UpdateUnknownNode logs XML nodes that no property accepts.
 */
using System;
using System.Xml.Serialization;
using GEOwert.Mvvm;
using GEOwert.Projekt.Berechnungen.Taschenrechner;

namespace GEOwert.Projekt
{
    /// <summary>
    /// General data of the valuation: date, kind of report, place, parcels with their buildings,
    /// photos and notes.
    /// </summary>
    public class Information : BindableBase
    {
        #region Definitionen

        /// <summary>
        /// The field behind BerechnungsartGND is not initialised, so a new object starts with the
        /// first member, Sachwertrichtlinie.
        /// </summary>
        public enum eBerechnungsArtGND
        {
            Sachwertrichtlinie,
            ImmoWertV_2021,
            AGVGA_NRW_FIX,
            AGVGA_NRW_Standardstufen
        }

        /// <summary>
        /// Grundstück is the default; the two flags below test only for the other two members.
        /// </summary>
        public enum eArtDesGutachtens
        {
            Grundstück,
            Wohnungs_und_Teileigentum,
            Erbbaurecht
        }

        public enum eArtDerBerechnung
        {
            Vergleichswertverfahren
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// A new object starts with today's date; a value read from the file replaces it through
        /// the setter.
        /// </summary>
        private DateTime _Wertermittlungsstichtag = DateTime.Today;
        private eBerechnungsArtGND _BerechnungsartGND;
        private eArtDesGutachtens _ArtDesGutachtens;
        /// <summary>
        /// Both start empty, but the setters still accept null, which the search methods guard
        /// against.
        /// </summary>
        private string _Kreis = "";
        private string _Ort = "";

        public DateTime Wertermittlungsstichtag { get => _Wertermittlungsstichtag; set => SetDirtyProperty(ref _Wertermittlungsstichtag, value); }
        public eBerechnungsArtGND BerechnungsartGND { get => _BerechnungsartGND; set => SetDirtyProperty(ref _BerechnungsartGND, value); }
        public eArtDesGutachtens ArtDesGutachtens { get => _ArtDesGutachtens; set => SetDirtyProperty(ref _ArtDesGutachtens, value); }
        public string Kreis { get => _Kreis; set => SetDirtyProperty(ref _Kreis, value); }
        public string Ort { get => _Ort; set => SetDirtyProperty(ref _Ort, value); }

        /// <summary>
        /// Both flags are derived from ArtDesGutachtens, so XmlIgnore keeps them out of the file.
        /// </summary>
        [XmlIgnore]
        public bool IstWohnungsUndTeileigentum => ArtDesGutachtens == eArtDesGutachtens.Wohnungs_und_Teileigentum;
        [XmlIgnore]
        public bool IstErbbaurechtV1 => ArtDesGutachtens == eArtDesGutachtens.Erbbaurecht;

        public Flurstuecke.Flurstuecksdaten Flurstuecke { get; set; } = new Flurstuecke.Flurstuecksdaten();
        public Fotodokumentation.Fotodokumentation Fotodokumentation { get; set; } = new Fotodokumentation.Fotodokumentation();
        public Begründung BegrüdnungGutachten { get; set; } = new Begründung();
        public Anteil AnteiligeBerechnung { get; set; } = new Anteil();
        public MietpreisAnpassung MietpreisAnpassung { get; set; } = new MietpreisAnpassung();
        public GebaudeAusstattungsstandards Ausstattungsstandards { get; set; } = new GebaudeAusstattungsstandards();

        #endregion

        #region Methoden

        /// <summary>
        /// District as used in the names of the factor files: without a leading "Kreis".
        /// </summary>
        public string GetSuchbegriffKreis()
        {
            var kreis = Kreis ?? "";
            // The prefix test is case-sensitive: "Kreis Beispiel" gives "Beispiel", while "kreis
            // Beispiel" stays unchanged apart from trimming.
            return kreis.StartsWith("Kreis") ? kreis.Remove(0, 5).Trim() : kreis.Trim();
        }

        public string GetSuchbegriffOrt()
        {
            return (Ort ?? "").Trim();
        }

        public string GetVariablenErgebnis(string Variable)
        {
            // Names are matched case-insensitively; any other name gives null.
            switch (Variable.ToLower())
            {
                case "stichtag":
                    return Wertermittlungsstichtag.AlsDatum();
                // Both spellings return the year of the valuation date.
                case "stichtahjahr":
                case "stichtagjahr":
                    return Wertermittlungsstichtag.Year.ToString();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Results depend on the rounding parameters, so bindings are told that all values changed.
        /// </summary>
        public void ErgebnisNeuBerechnen()
        {
            // An empty property name tells bindings that every property changed. The buildings are
            // notified in the same way because they are separate bindable objects.
            RaisePropertyChanged(string.Empty);
            foreach (var bwt in Flurstuecke.lstBewertungsteilbereiche)
                foreach (var gebaude in bwt.Gebaeude.lstGebaeude)
                    gebaude.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Content of older files that this version no longer declares is skipped.
        /// </summary>
        public void UpdateUnknownNode(XmlNodeEventArgs e)
        {
            // Log.Standard may be null, and then nothing is logged.
            Log.Standard?.Debug("Information: unbekannter Eintrag {0} übersprungen", e.Name);
        }

        #endregion
    }
}
