/*
 * Data-contract container for one e-mail: sender, recipients, copy recipients, subject, the body
 * as HTML and as plain text, and the receive time; it holds no logic.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Principal;

namespace JallaTia.Data.Datenhaltung.DORRENIX_DokEx
{
    [Serializable()]
    [DataContract]
    public class DORRENIX_DokEx_Mail
    {
        [DataMember]
        public string von { get; set; }
        [DataMember]
        public string an { get; set; }
        [DataMember]
        public string cc { get; set; }
        [DataMember]
        public string betreff { get; set; }

        [DataMember]
        public string inhalt_HTML { get; set; }

        [DataMember]
        public string inhalt_Plain { get; set; }

        [DataMember]
        public DateTime Empfangsdatum { get; set; }
    }
}
