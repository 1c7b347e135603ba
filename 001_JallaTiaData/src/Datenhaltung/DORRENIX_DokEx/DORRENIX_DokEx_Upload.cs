/*
 * Carries a byte block for a target path. Chunk and Chunks give the block's position when data is
 * sent in several parts, and the defaults describe a single-part transfer, piece 0 of 1.
 * weitereParameter carries extra string key-value pairs alongside the data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_DokEx
{
    [Serializable()]
    [DataContract]
    public class DORRENIX_DokEx_Upload
    {
        [DataMember]
        public string Pfad { get; set; }
        [DataMember]
        public byte[] Data { get; set; }
        [DataMember]
        public int Chunk { get; set; } = 0;
        [DataMember]
        public int Chunks { get; set; } = 1;


        [DataMember]
        public Dictionary<string, string> weitereParameter { get; set; } = new Dictionary<string, string>();

        public DORRENIX_DokEx_Upload()
        {
            
        }
        public DORRENIX_DokEx_Upload(string Pfad, byte[] b)
        {
            this.Pfad = Pfad;
            this.Data = b;
        }
    }
}
