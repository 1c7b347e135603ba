/*
 * Serializable order type holding a label and an integer colour. The constructors set only the
 * label, so Farbe stays 0 until assigned.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
using System;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Auftragsart
    {
        public DORRENIX_Auftrag_Auftragsart()
        { }

        /// <summary>
        /// Copies only Bezeichnung from the parameter order type; a must not be null.
        /// </summary>
        public DORRENIX_Auftrag_Auftragsart(DORRENIX_Programmparameter_Auftragsart a)
        {
            this.Bezeichnung = a.Bezeichnung;
        }
        public DORRENIX_Auftrag_Auftragsart(string Bezeichnung)
        {
            this.Bezeichnung = Bezeichnung;
        }
        [DataMember()]
        public string Bezeichnung { get; set; }

        [DataMember()]
        public int Farbe { get; set; }
    }
}
