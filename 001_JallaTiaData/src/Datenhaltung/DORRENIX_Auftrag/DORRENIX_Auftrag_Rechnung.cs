/*
 * Serializable invoice record holding number, date, amounts, payee and payment date, plus a kind:
 * offer, invoice or fee notice. The status text combines the kind with whether a payment date is
 * set.
 */
using System;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Rechnung
    {
        public override string ToString()
        {
            return Rechnungsnummer;
        }
        [DataMember()]
        public string Rechnungsnummer { get; set; } = "";
        [DataMember()]
        public DateTime RechnungVom { get; set; }
        [DataMember()]
        public decimal Betrag { get; set; }
        [DataMember()]
        public decimal MwStBetrag { get; set; }
        /// <summary>
        /// A non-null value marks the record as paid in RechnungsStatus.
        /// </summary>
        [DataMember()]
        public DateTime? BezahltAm { get; set; }
        [DataMember()]
        public string Empfänger { get; set; }
        [DataMember()]
        public decimal MwStFrei { get; set; }
        [DataMember()]
        public decimal Offen { get; set; }
        /// <summary>
        /// Defaults to Rechnung, although default(eArt) would be Angebot.
        /// </summary>
        [DataMember()]
        public eArt Art { get; set; } = eArt.Rechnung;
        /// <summary>
        /// An offer returns "Angebot" with no payment suffix. Invoices and fee notices get "
        /// (bezahlt)" or " (offen)", e.g. "Rechnung (offen)". An undefined Art leaves t empty, so
        /// only " (offen)" or " (bezahlt)" is returned.
        /// </summary>
        public string RechnungsStatus
        {
            get
            {
                string t = "";
                switch (Art)
                {
                    case eArt.Gebührenbescheid:
                        t = "Gebührenbescheid";
                        break;
                    case eArt.Rechnung:
                        t = "Rechnung";
                        break;
                    case eArt.Angebot:
                        t = "Angebot";
                        return t;
                }
                if (BezahltAm.HasValue)
                {
                    t += " (bezahlt)";
                }
                else
                {
                    t += " (offen)";
                }
                return t;
            }
        }
        public enum eArt
        {
            Angebot = 0,
            Rechnung,
            Gebührenbescheid
        }

    }

}
