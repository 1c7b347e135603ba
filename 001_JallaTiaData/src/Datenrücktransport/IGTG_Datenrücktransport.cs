/*
 * Declares two calls that each return a string: one takes parameter items plus an order as raw
 * bytes, the other takes an order number and one photo.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.DORRENIX_Freieparameter;

namespace JallaTia.Data.Datenrücktransport
{
    public interface IGTG_Datenrücktransport
    {
        string AuftragRücktransport(DORRENIX_FreieparameterItem[] Parameter, byte[] Auftrag);
        string AuftragsFotoRuecktransport(string Auftragsnummer, DORRENIX_Auftrags_Foto Foto);
    }
}
