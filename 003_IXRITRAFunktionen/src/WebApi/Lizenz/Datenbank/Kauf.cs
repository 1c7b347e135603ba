namespace IXRITRA.Funktionen.WebApi.Lizenz.Datenbank
{
    /// <summary>
    /// Kunde des Lizenzservers.
    /// </summary>
    public class Kunde : MVVM.gsBindableBase
    {
        public int KundeId { get; set; }
        public string KundeBezeichnung { get; set; }
        public string EMail { get; set; }
    }

    /// <summary>
    /// Kauf von Aktivierungen zu einer Seriennummer.
    /// </summary>
    public class Kauf : MVVM.gsBindableBase
    {
        public int KaufId { get; set; }
        public int SeriennummerId { get; set; }
        public bool HatVertrag { get; set; }
        public DateTime Datum { get; set; }
        public int Anzahl { get; set; }
    }
}
