/*
 * Asynchronous address channel. It runs a full-text search with a private-address flag that
 * returns integer ids, and fetches one DORRENIX_Adresse or a grouped list by an int id. Every call
 * takes an RpcAnfrageHeader.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTia.Data.Datenhaltung.DORRENIX_Adresse;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IAdressverwaltungKanal
    {
        Task<List<int>> SucheAsync(string Volltextsuchbegriff, bool PrivatAdressen, RpcAnfrageHeader rpcAnfrageHeader);

        Task<DORRENIX_Adresse> GetAdresseAsync(int AdrId, RpcAnfrageHeader rpcAnfrageHeader);

        Task<List<DORRENIX_Adresse>> GetAdresseGruppierungAsync(int AdrId, RpcAnfrageHeader rpcAnfrageHeader);

    }
}
