/*
 * Holds one time record of an employee: a record id, the employee id, a date, a decimal duration
 * and a kind code whose known values are listed on Art. The properties are plain automatic
 * properties with no checks, so every value is kept exactly as set, including a null Art.
 */
using System.Runtime.Serialization;

namespace JallaTia.Data.TIM.Zeiten
{
    public class DORRENIX_Zeiten
    {

        [DataMember]
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        ///    wird hier zu MitarbeiterId
        /// </summary>
        [DataMember]
        public int MitarbeiterID
        {
            get;
            set;
        }

        [DataMember]
        public System.DateTime Datum
        {
            get;
            set;
        }

        [DataMember]
        public decimal Dauer
        {
            get;
            set;
        }

        /// <summary>
        /// 'WP' Wartung prüfung
        /// 'R' Fahrtzeit
        /// 'd' Dienstleistung
        ///  
        /// </summary>
        [DataMember]
        public string Art
        {
            get;
            set;
        }
    }
}
