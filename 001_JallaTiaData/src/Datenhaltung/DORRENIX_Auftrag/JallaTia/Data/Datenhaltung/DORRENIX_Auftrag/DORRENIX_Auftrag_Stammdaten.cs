/*
 * Serializable order metadata whose only member is navigation info holding the identifiers of the
 * previous and next order as strings. Both types derive from JsonDatenSpeicherung.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Adresse;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Auftrag_Beteiligter;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Ablaufdaten;
using JallaTia.Data.Datenhaltung.JsonDB;
using Serilog;
using System;
using System.Runtime.Serialization;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Metadaten : JsonDatenSpeicherung
    {
        /// <summary>
        /// Starts as a new empty navigation object, so Nav is not null on a newly constructed
        /// instance.
        /// </summary>
        [DataMember()]
        public DORRENIX_Auftrag_Meta_Navigation_Info Nav { get; set; }=new DORRENIX_Auftrag_Meta_Navigation_Info();
        public DORRENIX_Auftrag_Metadaten() : base()
        {

        }
        
    }
    /// <summary>
    /// Informationen zum Wechseln in den vorherigen und nächsten Auftrag.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Meta_Navigation_Info : JsonDatenSpeicherung
    {
        /// <summary>
        /// Identifier of the previous order; null until set.
        /// </summary>
        [DataMember()]
        public string VorherigerAuftrag { get; set; } = null;
        /// <summary>
        /// Identifier of the next order; null until set.
        /// </summary>
        [DataMember()]
        public string NaechsterAuftrag { get; set; } = null;
        public DORRENIX_Auftrag_Meta_Navigation_Info() : base()
        {

        }
        
    }
}
