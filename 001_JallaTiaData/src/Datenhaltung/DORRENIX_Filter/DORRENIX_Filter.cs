/*
 * Defines a saved filter (name, folder, favorite flag) and a result row for an order. The result
 * row resolves its color from the Auftragsart text: the first comma-separated token is matched
 * against the configured order types, and a non-empty token without a match gets an ad-hoc white
 * entry. Any failure falls back to a white "Unbekannt" entry.
 */
using JallaTia.Data.Datenhaltung.JsonDB;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Filter
{
    [Serializable()]
    [DataContract]
    public class DORRENIX_Filter
    {
        // Wird von Sonderformularen und Programmstart benötigt!
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public bool Favorit { get; set; } = false;


        [DataMember]
        public string Bezeichnung { get; set; }

        [DataMember]
        public string Ordner { get; set; }
    }

    [Serializable()]
    [DataContract]
    public class DORRENIX_Filter_Ergebnis : JsonDatenSpeicherung
    {
        // Wird von Sonderformularen und Programmstart benötigt!
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Auftragsnummer { get; set; }
        [DataMember]
        public string Beteiligte { get; set; }
        [DataMember]
        public string Auftragsart { get; set; }


        /// <summary>
        /// Exceptions inside the lookup, for example from a null Auftragsart, are swallowed and
        /// lead to the Unbekannt result below.
        /// </summary>
        private DORRENIX_Programmparameter_Auftragsart GetAuftragsart()
        {          
            try
            {
                // For "Montage, Extra" the token is "Montage"; only the first entry decides the
                // type, and surrounding spaces are trimmed.
                var arr = this.Auftragsart.Split(',');
                string AuftragsartenKurzbezeichnung = arr.FirstOrDefault().Trim();
                var aufartB = DATEN.Programmparameter.Grundeinstellungen.Auftragsarten.Where(x => (x.Bezeichnung ?? "") == (AuftragsartenKurzbezeichnung ?? "")).FirstOrDefault();

                // An empty token leaves aufartB null, so the "Unbekannt" entry is returned in that case.
                if (aufartB == null)
                {
                    // Wg. Problem in der Mittendatenbank
                    if (AuftragsartenKurzbezeichnung.Any())
                        aufartB = new DORRENIX_Programmparameter_Auftragsart(AuftragsartenKurzbezeichnung, Color.White);
                }
                    

                if (aufartB != null)
                    return aufartB;
            }
            catch { }

            return new DORRENIX_Programmparameter_Auftragsart("Unbekannt", Color.White);
        }

        /// <summary>
        /// Not serialized and recomputed on every read, so it follows the current order-type
        /// configuration.
        /// </summary>
        [JsonIgnore]
        public Color Farbe
        {
            get
            {
                // A null or empty Auftragsart gives white without a lookup.
                if (!string.IsNullOrEmpty(Auftragsart))
                {
                    var a = this.GetAuftragsart();
                    var farbe = a.FarbeMitAlphaAnpassung;
                    return farbe;
                } else
                {
                    return Color.White;
                }
            }
        }
    }
}
