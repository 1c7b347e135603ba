/*
 * Stores one attendance or break interval of a user, with an open end while the interval is still
 * running. GetZeitSpanne and Dauer both derive the length from Start and Ende, and both treat a
 * Start at DateTime.MinValue as no interval. Dauer also formats open entries against the current
 * clock, and TätigkeitBezeichnung maps the activity kind to a display label.
 */
using System;
using System.Runtime.Serialization;

namespace JallaTia.Data.TIM.Zeitkonto
{
    [DataContract]
    [Serializable]
    public class ZeitkontoEintrag
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int BenutzerId { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime? Ende { get; set; }
        [DataMember]
        public eZeitArt Tätigkeit { get; set; }
        [DataMember]
        public int Pause { get; set; } = 0;

        /// <summary>
        /// Zurückgegeben wird die Zeitspanne des Eintrages. Sin der Ende-Wert nicht befüllt wird null zurückgegeben
        /// </summary>
        /// <returns></returns>
        public TimeSpan? GetZeitSpanne()
        {
            TimeSpan? erg = null;
            // A Start at DateTime.MinValue counts as unset, so such an entry gives null even when
            // Ende is filled; for example, Start 08:00 and Ende 12:30 give 04:30.
            if(Start>DateTime.MinValue)
            {
                if(Ende.HasValue)
                {
                   erg = Ende.Value.Subtract(Start);
                }
            }
            return erg;
        }

        /// <summary>
        /// Es wird die darstellungsfähige Dauer zurückgegeben
        /// </summary>
        public string Dauer
        {
            get
            {
                if(Start>DateTime.MinValue)
                {
                    if(Ende.HasValue)
                    {
                        return Ende.Value.Subtract(Start).ToString(@"hh\:mm");
                    }
                    else
                    {
                        // An open entry shows the time elapsed until now with a >= prefix, so an
                        // entry started at 08:00 and read at 10:15 gives >=02:15; the format shows
                        // only the hours and minutes components.
                        return ">=" + DateTime.Now.Subtract(Start).ToString(@"hh\:mm");
                    }
                }
                return string.Empty;
            }
        }

        public string TätigkeitBezeichnung
        {
            get
            {
                switch (Tätigkeit)
                {
                    case eZeitArt.Anwesendheit:
                        return "Anwesend";
                    case eZeitArt.Pause:
                        return "Pause";
                }
                return "unbekannt";
            }
        }

    }
}
