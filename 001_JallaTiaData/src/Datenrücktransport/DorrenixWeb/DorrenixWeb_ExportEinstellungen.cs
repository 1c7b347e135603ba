/*
 * Holds export settings made of a team leader, up to four staff members, a vehicle and two
 * processing switches, all as DataMember properties. A new instance starts with every text field
 * as an empty string, never null, and both switches set to true.
 */
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenrücktransport.DorrenixWeb
{
    public class DorrenixWeb_ExportEinstellungen
    {
        [DataMember]
        public string Gruppenleiter { get; set; } = string.Empty;

        [DataMember]
        public string Mitarbeiter1 { get; set; } = string.Empty;

        [DataMember]
        public string Mitarbeiter2 { get; set; } = string.Empty;

        [DataMember]
        public string Mitarbeiter3 { get; set; } = string.Empty;

        [DataMember]
        public string Mitarbeiter4 { get; set; } = string.Empty;

        [DataMember]
        public string Fahrzeug { get; set; } = string.Empty;

        [DataMember]
        public bool UebertragungAlsStundensumme { get; set; } = true;

        [DataMember]
        public bool FahrzeitenUndKmBerechnen { get; set; } = true;
    }
}
