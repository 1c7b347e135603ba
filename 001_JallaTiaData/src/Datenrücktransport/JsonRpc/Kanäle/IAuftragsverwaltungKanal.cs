/*
 * Asynchronous order channel in which every call takes an RpcAnfrageHeader as its last parameter.
 * It maps order numbers to ints for an existence check, reads a Koordinate, and posts an order or
 * a photo with a string result. It fetches orders in short, preview or Pririlor form, and
 * GetKurzAuftragAsync is overloaded for a string number and an int id. It also downloads document
 * files or previews as bytes, reads lock information, updates an order with a bool result and
 * searches with an int result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTia.Data.Datenhaltung;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IAuftragsverwaltungKanal
    {
        Task<Dictionary<string, int>> GetAuftragExistAsync(IEnumerable<string> AuftragsNrIntern, RpcAnfrageHeader rpcAnfrageHeader);

        Task<Koordinate> GetAuftragKoordinateAsync(string AuftragsNrInter, RpcAnfrageHeader rpcAnfrageHeader);

        Task<string> PostAuftragAsync(string AuftragsNrIntern, DORRENIX_Datenrücktransport_Auftrag Data, RpcAnfrageHeader rpcAnfrageHeader);

        Task<string> PostAuftragsFotoAsync(string AuftragsNrIntern, DORRENIX_Auftrags_Foto Data, RpcAnfrageHeader rpcAnfrageHeader);

        Task<DORRENIX_Auftrag> GetKurzAuftragAsync(string AuftragsNr, RpcAnfrageHeader rpcAnfrageHeader);

        Task<DORRENIX_Auftrag> GetVorschauAuftragAsync(int AufId, RpcAnfrageHeader rpcAnfrageHeader);

        Task<DORRENIX_Auftrag> GetKurzAuftragAsync(int AufId, RpcAnfrageHeader rpcAnfrageHeader);

        Task<DORRENIX_Auftrag> GetPririlorAuftragAsync(int AufId, RpcAnfrageHeader rpcAnfrageHeader);

        Task<byte[]> DownloadDokExFileAsync(int AufId, string File, RpcAnfrageHeader rpcAnfrageHeader);

        Task<byte[]> DownloadDokExFilePreviewAsync(int AufId, string File, RpcAnfrageHeader rpcAnfrageHeader);

        Task<DORRENIX_Auftrag_Sperrinformation> GetSperrinformationAsync(int AufId, RpcAnfrageHeader rpcAnfrageHeader);

        Task<bool> UpdateAuftragAsync(DORRENIX_Auftrag Auftrag, RpcAnfrageHeader rpcAnfrageHeader);

        Task<int> AuftragSuchenAsync(string Suchbegriff, RpcAnfrageHeader rpcAnfrageHeader);
    }
}
