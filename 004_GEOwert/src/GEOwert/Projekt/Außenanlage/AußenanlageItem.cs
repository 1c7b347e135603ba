using System.Xml.Serialization;

namespace GEOwert.Projekt.Außenanlage
{
    /// <summary>
    /// Outdoor facility of older files; only its unknown content is handed here.
    /// </summary>
    public class AußenanlageItem
    {
        public void UpdateUnknownNode(XmlElementEventArgs e)
        {
            Log.Standard?.Debug("Außenanlage: unbekanntes Element {0} übersprungen", e.Element.Name);
        }
    }
}
