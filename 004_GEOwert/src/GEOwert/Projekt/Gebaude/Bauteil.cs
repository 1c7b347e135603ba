using System.Xml.Serialization;

namespace GEOwert.Projekt.Gebaude
{
    /// <summary>
    /// Building component (Bauteil) or fitting (Einrichtung) with its total price, counted at
    /// construction cost or at current value.
    /// </summary>
    public class Bauteil
    {
        private GebaudeItem _parent;

        public string Bezeichnung { get; set; } = "";
        public bool IstBauteil { get; set; } = true;
        [XmlIgnore]
        public bool IstEinrichtung => !IstBauteil;
        public decimal Gesamtpreis { get; set; }

        public void SetParent(GebaudeItem parent)
        {
            _parent = parent;
        }
    }
}
