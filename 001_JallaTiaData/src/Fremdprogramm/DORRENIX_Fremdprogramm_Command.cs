using System;
using System.Runtime.Serialization;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.JsonDB;

namespace JallaTia.Data.Fremdprogramm
{
    /// <summary>
    /// This is the data handed to the external program: the server address, the login token and the
    /// current order.
    /// </summary>
    [DataContract]
    [Serializable]
    public class DORRENIX_Fremdprogramm_Command: JsonDatenSpeicherung
    {
        /// <summary>
        /// beinhaltet die Adresse, so das man direkt mit dem Fremdprogram
        /// auf den RS-Server zugreifen kann.
        /// und die letzte Slash (/) muss enthalten sein
        /// </summary>
        [DataMember]
        public string? PririlorBaseAdress { get; set; }
        /// <summary>
        /// Der Token, der bei der Anmeldung an die Software vergeben wird,<br />
        /// der dann an das Fremdprogram fest übergeben wird
        /// </summary>
        [DataMember]
        public string? UserToken { get; set; }

        /// <summary>
        /// der aktuelle Auftrag, der an das Fremdprogramm weitergegeben oder abgefragt wird.
        /// </summary>
        [DataMember]
        public DORRENIX_Auftrag? Auftrag { get; set; }

        public string AsJson()
        {
            // The serialized bytes are decoded as UTF-8, so AsByte must produce UTF-8 text.
            return System.Text.Encoding.UTF8.GetString(AsByte<DORRENIX_Fremdprogramm_Command>(this));
        }
    }
}
