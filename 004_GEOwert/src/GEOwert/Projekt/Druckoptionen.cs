using System.Xml.Serialization;

namespace GEOwert.Projekt
{
    /// <summary>
    /// Print options of older files; only their unknown content is handed here.
    /// </summary>
    public class Druckoptionen
    {
        public void UpdateUnknownNode(XmlElementEventArgs e)
        {
            Log.Standard?.Debug("Druckoptionen: unbekanntes Element {0} übersprungen", e.Element.Name);
        }
    }
}
