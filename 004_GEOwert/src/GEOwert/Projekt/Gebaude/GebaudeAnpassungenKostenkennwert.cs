using System.Xml.Serialization;

namespace GEOwert.Projekt.Gebaude
{
    /// <summary>
    /// Adjustment of the NHK cost figure of a building (two-family house, attic, knee wall,
    /// Spitzboden, Staffelgeschoss, sloped ceilings, empirical correction) as one factor.
    /// </summary>
    public class GebaudeAnpassungenKostenkennwert
    {
        [XmlIgnore]
        public GebaudeItem Gebaude { get; set; }

        /// <summary>
        /// 1 means no adjustment.
        /// </summary>
        public decimal Anpassungsfaktor { get; set; } = 1;

        /// <summary>
        /// The adjustment as a share: factor 1.05 gives 0.05.
        /// </summary>
        [XmlIgnore]
        public decimal AnpassungProzent => Anpassungsfaktor - 1;
    }
}
