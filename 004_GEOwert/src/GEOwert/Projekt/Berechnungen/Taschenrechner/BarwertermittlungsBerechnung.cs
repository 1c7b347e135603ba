namespace GEOwert.Projekt.Berechnungen.Taschenrechner
{
    /// <summary>
    /// Present-value calculation of older files; only its unknown content is handed here.
    /// </summary>
    public class BarwertermittlungsBerechnung
    {
        public void UpdateUnknownNode(System.Xml.Serialization.XmlNodeEventArgs e)
        {
            Log.Standard?.Debug("Barwertermittlung: unbekannter Eintrag {0} übersprungen", e.Name);
        }
    }
}
