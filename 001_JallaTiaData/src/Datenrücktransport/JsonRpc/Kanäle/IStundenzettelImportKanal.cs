/*
 * Posts an order's data and photos to the server inside one import transaction. The id from
 * StartTransaktionAsync is passed as Transaktion to PostAuftragAsync, PostAuftragsFotoAsync and
 * CommitTransaktionAsync, and each call carries an RpcAnfrageHeader.
 */
using System.Threading.Tasks;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IStundenzettelImportKanal
    {
        /// <summary>
        /// Opens an import transaction and returns its id.
        /// </summary>
        Task<string> StartTransaktionAsync(RpcAnfrageHeader rpcAnfrageHeader);

        Task<string> CommitTransaktionAsync(string Transaktion, RpcAnfrageHeader rpcAnfrageHeader);

        Task<bool> PostAuftragAsync(string Transaktion, DORRENIX_Datenrücktransport_Auftrag Data, RpcAnfrageHeader rpcAnfrageHeader);

        Task<bool> PostAuftragsFotoAsync(string Transaktion, DORRENIX_Auftrags_Foto Data, RpcAnfrageHeader rpcAnfrageHeader);
    }
}
