/*
 * Data contract for one appointment, with its time range, all-day and repeat flags, order
 * reference, owner, series grouping and category. Only the DataMember properties are serialized.
 */
using IXRITRA.Funktionen;
using IXRITRA.Funktionen.MVVM;
using JallaTia.Data.Datenhaltung.JsonDB;

using System;
using System.Runtime.Serialization;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Termin
{
    /// <summary>
    /// Termin
    /// </summary>
    [Serializable()]
    [DataContractAttribute()]
    public class DORRENIX_Termin
    {
        /// <summary>
        /// Primärschlüssel
        /// </summary>
        [DataMember()]
        public int Id { get; set; }


        [DataMember()]
        public string Betreff { get; set; }

        [DataMember()]
        public string Beschreibung { get; set; }

        /// <summary>
        /// Ort zur Anzeige
        /// </summary>
        [DataMember()]
        public string Ort { get; set; }

        [DataMember()]
        public DateTime StartDatum { get; set; }

        [DataMember()]
        public DateTime EndDatum { get; set; }

        [DataMember()]
        public bool IstGanztag { get; set; }


        [DataMember()]
        public bool IstWiederholungstermin { get; set; }

        [DataMember()]
        public string Auftragsnummer { get; set; }

        /// <summary>
        /// Like Id and Owner, this is a plain int that stays 0 until a caller or deserializer
        /// assigns it.
        /// </summary>
        [DataMember()]
        public int AuftragsId { get; set; }

        /// <summary>
        /// Vergebende User
        /// </summary>
        [DataMember()]
        public int Owner { get; set; }

        /// <summary>
        /// Identifier zum Löschen einer Terminserie
        /// </summary>
        [DataMember()]
        public long Gruppe { get; set; }

        /// <summary>
        /// Hash zum Abgleich ob Änderungen gemacht wurden.
        /// </summary>
        [DataMember()]
        public string GruppenHash { get; set; }

        /// <summary>
        /// Every new appointment starts with its own empty category, whose ID is 0, so Kategorie is
        /// non-null unless someone sets it to null.
        /// </summary>
        [DataMember()]
        public DORRENIX_Kategorie Kategorie { get; set; } = new DORRENIX_Kategorie();

    }
}
