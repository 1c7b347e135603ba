/*
 * Serializable participant of an order: an address, a reference string, a list of named statuses
 * and a list of master-data fields. The status list can be shown as one joined string.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Adresse;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Ablaufdaten;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Auftrag_Beteiligter
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Beteiligter
    {
        /// <summary>
        /// Joins the status names with ", ", so {"A","B"} gives "A, B" and an empty list gives "".
        /// </summary>
        public string StatusAlsText
        {
            get
            {
                return string.Join(", ", Status.Select(x => x.Bezeichnung).ToArray());
            }
        }
        /// <summary>
        /// Builds exactly the same string as StatusAlsText; the KT flag is not used here.
        /// </summary>
        public string StatusAlsKurzText
        {
            get
            {
                return string.Join(", ", Status.Select(x => x.Bezeichnung).ToArray());
            }
        }
        public override string ToString()
        {
            // Delegates to the address, so the Adresse property must not be set to null.
            return Adresse.ToString();
        }
        [DataMember()]
        public DORRENIX_Adresse.DORRENIX_Adresse Adresse { get; set; } = new DORRENIX_Adresse.DORRENIX_Adresse();
        [DataMember()]
        public string Zeichen { get; set; } = "";
        [DataMember()]
        public List<DORRENIX_Auftrag_Beteiligter_Status> Status { get; set; } = new List<DORRENIX_Auftrag_Beteiligter_Status>();
        [DataMember()]
        public List<DORRENIX_Auftrag_Stammdaten_Feld> Felder { get; set; } = new List<DORRENIX_Auftrag_Stammdaten_Feld>();
    }

    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Beteiligter_Status
    {
        [DataMember()]
        public string Bezeichnung { get; set; } = "";
        [DataMember()]
        public bool KT { get; set; } = false;
        public DORRENIX_Auftrag_Beteiligter_Status()
        {

        }
        /// <summary>
        /// Sets both the label and the KT flag.
        /// </summary>
        public DORRENIX_Auftrag_Beteiligter_Status(string Bez, bool KT)
        {
            this.Bezeichnung = Bez;
            this.KT = KT;
        }
        public override string ToString()
        {
            return Bezeichnung;
        }
    }

}
