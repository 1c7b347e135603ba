/*
 * Asynchronous channel that lists geo project names for an order number and fetches one named
 * project file as bytes. Both calls take an RpcAnfrageHeader.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IDatenkarussellKanal
    {
        Task<List<string>> GetSucheGeoProjekteAsync(string AuftragsNrIntern, RpcAnfrageHeader rpcAnfrageHeader);
        Task<byte[]> GetGeoProjektAsync(string AuftragsNrIntern, string ProjektDatei, RpcAnfrageHeader rpcAnfrageHeader);
    }
}
