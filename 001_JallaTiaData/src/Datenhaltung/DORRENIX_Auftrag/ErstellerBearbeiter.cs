/*
 * Serializable pair of a date and a user name, with a constructor that sets both.
 */
using System;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class ErstellerBearbeiter
    {
        [DataMember()]
        public DateTime Datum { get; set; }
        [DataMember()]
        public string BenutzerName { get; set; }
        public ErstellerBearbeiter()
        { }
        public ErstellerBearbeiter(DateTime Datum, string Benutzername)
        {
            this.Datum = Datum;
            this.BenutzerName = Benutzername;
        }
    }
}
