/*
 * Records the materials used on a timesheet as a list of key and quantity entries, and builds a
 * one-line summary and a total quantity from that list. Each entry stores only the material's key
 * and looks up the matching settings object through
 * DORRENIX_Programmparameter_TIM_Einstellungen_Material on every read of Material. Both summary
 * methods read only MaterialVerbrauche; the umlaut-named members are serialized but not used by
 * the code here.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_TIM_Stundenzettel
{
    [Serializable]
    [DataContract]
    public class DORRENIX_TIM_Stundenzettel_Material_Verbrauch_Sammlung
    {

        [DataMember]               
        public ObservableCollection<DORRENIX_TIM_Stundenzettel_Material_Verbrauch> MaterialVerbrauche { get; set; } = new();

        [Obsolete("Umstellen auf Property ohne Umlautbezeichnung (Stand 29.07.2025)")]
        [DataMember]
        public ObservableCollection<DORRENIX_TIM_Stundenzettel_Material_Verbrauch> MaterialVerbräuche { get; set; } = new();


        /// <summary>
        /// Joins the entries as "key: count", for example "A: 2, B: 5", and returns "-" when the
        /// list is empty.
        /// </summary>
        public string fürÜbersicht()
        {
            if (MaterialVerbrauche.Any())
            {
                return string.Join(", ",
                    MaterialVerbrauche.Select(x => x.MaterialSchlussel + ": " + Convert.ToString(x.Anzahl)).ToArray());
            }
            else
            {
                return "-";
            }

        }
        /// <summary>
        /// Sum of all quantities, which is 0 for an empty list.
        /// </summary>
        public int GetAnzahlMaterialien()
        {
            return MaterialVerbrauche.Sum(x => x.Anzahl);
        }


    }


    [DataContract]
    public class DORRENIX_TIM_Stundenzettel_Material_Verbrauch
    {
        [DataMember]
        public string MaterialSchlussel { get; set; }


        [Obsolete("Auf MaterialSchlussel ohne Umlaut umstellen")]
        [DataMember]
        public string MaterialSchlüssel { get; set; }

        public DORRENIX_Programmparameter_TIM_Einstellungen_Material Material
        {
            get
            {
                // A null key skips the lookup and yields null.
                if (MaterialSchlussel != null)
                {
                    return DORRENIX_Programmparameter_TIM_Einstellungen_Material.LoadByPrimärschlüssel(this.MaterialSchlussel);

                } else
                {
                    return null;
                }
                
            }
            set
            {
                // Only the key is kept, so a later read loads the object afresh.
                if (value != null)
                {
                    MaterialSchlussel = value.Primärschlüssel;
                } else
                {
                    MaterialSchlussel = null;
                }
            }
        }



        [DataMember]
        public int Anzahl { get; set; }

    }
}
