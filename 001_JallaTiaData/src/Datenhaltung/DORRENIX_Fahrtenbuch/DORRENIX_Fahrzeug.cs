/*
 * Models a vehicle with an Id, a display name and its list of odometer readings. The current
 * reading is derived from that list rather than stored. The after-deserialization hook puts back
 * an empty list when the stored data had none, so KmStand and callers can iterate without a null
 * check.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.JsonDB;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Fahrtenbuch
{
    [Serializable()]
    [DataContract]
    public class DORRENIX_Fahrzeug : JsonDatenSpeicherung, After_Json_DeserializeObject, Before_Json_SerializeObject
    {

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Bezeichnung { get; set; }



        public override string ToString() => this.Bezeichnung;

        public int KmStand
        {
            get
            {
                // Takes the reading with the latest Datum, not the highest value; with no entries
                // LastOrDefault gives 0. OrderBy is stable, so among equal dates the entry added
                // last wins.
                return KmEinträge.OrderBy(e => e.Datum).Select(e => e.KmStand).LastOrDefault();
            }
        }        

        [DataMember]
        public List<DORRENIX_Kilometereintrag> KmEinträge { get; set; } = new List<DORRENIX_Kilometereintrag>();

        public void After_DeserializeObject()
        {
            if (KmEinträge == null)
                KmEinträge = new List<DORRENIX_Kilometereintrag>();
        }

        public void Before_SerializeObject()
        {

        }

        [Serializable()]
        [DataContract]
        public class DORRENIX_Kilometereintrag : JsonDatenSpeicherung
        {

            [DataMember]
            public int Id { get; set; }

            [DataMember]
            public DateTime Datum { get; set; }
            [DataMember]
            public int KmStand { get; set; }
        }
    }
}
