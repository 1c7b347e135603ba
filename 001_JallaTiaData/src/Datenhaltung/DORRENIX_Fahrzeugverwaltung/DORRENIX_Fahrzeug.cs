/*
 * Describes a vehicle with an id, a label and a list of dated odometer entries, kept in a data
 * contract for JSON storage. The current odometer reading is not stored but derived from the entry
 * with the latest date, so the list must never be null.
 */
using JallaTia.Data.Datenhaltung.JsonDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Fahrzeugverwaltung
{
    [Serializable]
    [DataContract]
    public class DORRENIX_Fahrzeug : JsonDatenSpeicherung, After_Json_DeserializeObject, Before_Json_SerializeObject
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Bezeichnung { get; set; }

        public void After_DeserializeObject()
        {
            // Deserialization can leave the list null, and KmStand would then throw.
            if (KmEinträge == null)
                KmEinträge = new List<DORRENIX_Kilometereintrag>();
        }
        public void Before_SerializeObject()
        {
        }

        [Serializable]
        [DataContract]
        public class DORRENIX_Kilometereintrag: JsonDatenSpeicherung
        {
            [DataMember]
            public int Id { get; set; }

            [DataMember]
            public DateTime Datum { get; set; }

            [DataMember]
            public int KmStand { get; set; }

        }
       
        public override string ToString()
        {
            return Bezeichnung;
        }

        [DataMember]
        public List<DORRENIX_Kilometereintrag> KmEinträge { get; set; } = new List<DORRENIX_Kilometereintrag>();

        public int KmStand
        {
            // OrderBy is stable, so with two entries on the same date the one later in the list
            // wins; an empty list yields 0.
            get
            {
                // neuesten Kilometerstand aus der Liste zurückliefern
                return KmEinträge.OrderBy(x => x.Datum).Select(x => x.KmStand).LastOrDefault();
            }
        }
    }
}
