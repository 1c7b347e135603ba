/*
 * Data contract for an appointment category that holds a numeric key, a display label and a color
 * code string. Each DORRENIX_Termin embeds one of these as its Kategorie.
 */
using IXRITRA.Funktionen.MVVM;
using JallaTia.Data.Datenhaltung.JsonDB;

using System;
using System.Runtime.Serialization;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Termin
{
    /// <summary>
    /// Terminkategorie
    /// </summary>
    [Serializable]
    [DataContract]
    public class DORRENIX_Kategorie
    {
        /// <summary>
        /// Primärschlüssel
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Bezeichnung { get; set; }

        [DataMember]
        public string Farbcode { get; set; }

    }
}
