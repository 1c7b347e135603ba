/*
 * Request and response shapes for the licence web API: demo-customer creation and its result,
 * licence activation by key, fingerprint and computer name, and login returning a name, licence
 * key and token. The types carry data only.
 */
using IXRITRA.Funktionen.WebApi.Lizenz.Datenbank;
using IXRITRA.Funktionen.MVVM;

namespace IXRITRA.Funktionen.WebApi.Lizenz.Austausch
{
    public class NeuerDemoKundeResult
    {
        public bool Erfolg { get; set; }
        public string Beschreibung { get; set; }
        public string SN { get; set; }

    }

    public class NeuerDemoKundeAnfrage
    {
        public string name { get; set; }
        public string email { get; set; }

        public string Fingerprint { get; set; }

        /// <summary>
        /// Defaults to GEOWert when the sender does not set it.
        /// </summary>
        public Seriennummer.eProgrammId ProgrammId { get; set; } = Seriennummer.eProgrammId.GEOWert;
    }


    public class LizenzAktivierungV1
    {
        public string LizenzSchlüssel { get; set; }
        public string Fingerprint { get; set; }
        public string ComputerName { get; set; }
    }

    public class LoginV1
    {
        public string EMail { get; set; }
        public string Kennwort { get; set; }
    }

    public class LoginRückgabeV1
    {
        public string Name { get; set; }
        public string Lizenzschlüssel { get; set; }
        public string Token { get; set; }
    }



}
