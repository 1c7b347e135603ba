using System.Xml.Serialization;
using GEOwert.Projekt.Gebaude;

namespace GEOwert.Projekt.Bewirtschaftungskosten
{
    /// <summary>
    /// Operating costs of a building; the gross yield comes from the single building or from the
    /// whole valuation subarea.
    /// </summary>
    public class Bewirtschaftungskosten
    {
        public enum eArtDerRohertragsErmittlung
        {
            EinzelGebaude
        }

        [XmlIgnore]
        public Flurstuecke.Bewertungsteilbereich parentBWT { get; set; }

        [XmlIgnore]
        public GebaudeItem parentGebaude { get; set; }

        public eArtDerRohertragsErmittlung ArtDerRohertragsErmittlung { get; set; }

        /// <summary>
        /// Content of older files that this version no longer declares is skipped.
        /// </summary>
        public void UpdateUnknownNode(XmlElementEventArgs e)
        {
            Log.Standard?.Debug("Bewirtschaftungskosten: unbekanntes Element {0} übersprungen", e.Element.Name);
        }
    }
}
