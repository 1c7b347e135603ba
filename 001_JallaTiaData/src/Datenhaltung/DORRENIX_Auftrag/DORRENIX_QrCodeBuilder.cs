/*
 * Collects one order's fields in settable properties, and GetData joins them into the QR text
 * after the "DORRENIX" header line, one "Name=Wert" line each in a fixed order, starting with the
 * version passed to the constructor. The properties can be set in any order before GetData is
 * called. A string that is never set gives an empty value, e.g. "Aufinfo1=", and an int that is
 * never set gives 0.
 */
using System;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    /// <summary>
    /// Baut den Text des QR-Codes für den Austausch eines Auftrags: erste Zeile "DORRENIX", danach je Zeile "Name=Wert".
    /// </summary>
    public class DORRENIX_QrCodeBuilder
    {
        public enum eDORRENIXVersion
        {
            Vollständig
        }

        private eDORRENIXVersion Version;

        public DORRENIX_QrCodeBuilder(eDORRENIXVersion Version)
        {
            this.Version = Version;
        }

        public int AufID { get; set; }
        public string Aufinfo1 { get; set; }
        public string Aufinfo2 { get; set; }
        public string Aufinfo3 { get; set; }
        public string Aufinfo4 { get; set; }
        public string Aufinfo5 { get; set; }
        public string AuftragsartenBezeichnung { get; set; }
        public string AuftragsnummerIntern { get; set; }
        public int LaufendeNrDerAuftragsnummer { get; set; }
        public Koordinate Koordinate { get; set; }
        public string ObjektInfo1 { get; set; }
        public string ObjektInfo2 { get; set; }
        public int VorlagenId { get; set; }

        /// <summary>
        /// Der Text für den QR-Code; Zeilenumbrüche in den Werten werden zu Leerzeichen.
        /// </summary>
        public string GetData()
        {
            // Null becomes an empty value, "\r" is dropped and "\n" becomes a space, so each value
            // stays on its own line: "a\r\nb" gives "a b".
            string Z(string Name, object Wert) => Name + "=" + (Wert?.ToString() ?? "").Replace("\r", "").Replace('\n', ' ');
            // The lines are joined with "\n" and there is no line break at the end. The enum is
            // written by its name, e.g. "Version=Vollständig", and a null Koordinate gives
            // "Koordinate=".
            return string.Join("\n", "DORRENIX", Z("Version", Version), Z("AufID", AufID), Z("AuftragsnummerIntern", AuftragsnummerIntern),
                Z("LaufendeNrDerAuftragsnummer", LaufendeNrDerAuftragsnummer), Z("AuftragsartenBezeichnung", AuftragsartenBezeichnung),
                Z("Aufinfo1", Aufinfo1), Z("Aufinfo2", Aufinfo2), Z("Aufinfo3", Aufinfo3), Z("Aufinfo4", Aufinfo4), Z("Aufinfo5", Aufinfo5),
                Z("ObjektInfo1", ObjektInfo1), Z("ObjektInfo2", ObjektInfo2), Z("Koordinate", Koordinate?.AlsText()), Z("VorlagenId", VorlagenId));
        }
    }
}
