/*
 * Serializable land-register sheet with its owners, plus an addressee made of fifteen free text
 * lines. The display texts are derived on each read: the sheet label from sheet and running
 * number, and an addressee's name from the first lines.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Flurstueck_Grundbuch
    {
        public override string ToString()
        {
            return Bezeichnung;
        }
        /// <summary>
        /// Appends "/" and the running number only when that number is non-empty, so sheet "1234"
        /// with number "5" gives "1234/5", and with no number gives "1234".
        /// </summary>
        public string Bezeichnung
        {
            get
            {
                string s = GrundbuchBlatt;
                if (!string.IsNullOrEmpty(GrundbuchBlattLaufendeNummer))
                {
                    s += "/" + GrundbuchBlattLaufendeNummer;
                }
                return s;
            }
        }
        [DataMember()]
        public string GrundbuchBlatt { get; set; }
        [DataMember()]
        public string GrundbuchBlattLaufendeNummer { get; set; }
        [DataMember()]
        public string GrundbuchArt { get; set; }
        [DataMember()]
        public string GrundbuchAnteil { get; set; }

        [DataMember()]
        public string GrundbuchBeschreibung { get; set; }

        /// <summary>
        /// Returns the share unchanged, or "" when it is null or whitespace.
        /// </summary>
        public string GrundbuchAnteilAnzeige
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(GrundbuchAnteil))
                {
                    return GrundbuchAnteil;

                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Read by the parcel's Eigentümer text through each owner's Name.
        /// </summary>
        [DataMember()]
        public List<DORRENIX_Adressat> Eigentümer { get; set; } = new List<DORRENIX_Adressat>();
    }
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Adressat
    {
        [DataMember()]
        public string Zeile0 { get; set; }
        [DataMember()]
        public string Zeile1 { get; set; }
        [DataMember()]
        public string Zeile2 { get; set; }
        [DataMember()]
        public string Zeile3 { get; set; }
        [DataMember()]
        public string Zeile4 { get; set; }
        [DataMember()]
        public string Zeile5 { get; set; }
        [DataMember()]
        public string Zeile6 { get; set; }
        [DataMember()]
        public string Zeile7 { get; set; }
        [DataMember()]
        public string Zeile8 { get; set; }
        [DataMember()]
        public string Zeile9 { get; set; }
        [DataMember()]
        public string Zeile10 { get; set; }
        [DataMember()]
        public string Zeile11 { get; set; }
        [DataMember()]
        public string Zeile12 { get; set; }
        [DataMember()]
        public string Zeile13 { get; set; }
        [DataMember()]
        public string Zeile14 { get; set; }


        /// <summary>
        /// When Zeile0 is a salutation, "frau", "herr" or "herrn" in any case, and Zeile2 is one
        /// too, Zeile1 and Zeile2 are joined with a space. Any other case, including a null Zeile0,
        /// returns Zeile1 alone. Example: Zeile0 "Herr", Zeile1 "X", Zeile2 "Frau" gives "X Frau".
        /// </summary>
        public string Name
        {
            get
            {
                // Zeile2 must not be null here, because ToLower would throw.
                if (
                        ("frau".Equals(Zeile0?.ToLower()) == true) ||
                        ("herr".Equals(Zeile0?.ToLower()) == true) ||
                        ("herrn".Equals(Zeile0?.ToLower()) == true))
                {
                    if (
                        ("frau".Equals(Zeile2.ToLower()) == true) ||
                        ("herr".Equals(Zeile2.ToLower()) == true) ||
                        ("herrn".Equals(Zeile2.ToLower()) == true))
                    {
                        return Zeile1 + " " + Zeile2;
                    }
                    else
                    {
                        return Zeile1;
                    }
                }
                else
                {
                    return Zeile1;
                }
            }
        }
    }
}
