using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTia.Data.Datenhaltung.DORRENIX_Filter;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IFilterKanal
    {
        Task<List<DORRENIX_Filter>> GetFilterAsync(RpcAnfrageHeader rpcAnfrageHeader);

        /// <summary>
        /// Runs the filter and returns only the ids of the matching jobs.
        /// </summary>
        Task<List<int>> FilterAusführenNurAufIDsAsync(int FilterId, RpcAnfrageHeader rpcAnfrageHeader);

        Task<List<DORRENIX_Filter_Ergebnis>> VolltextfilterAsync(string Suchbegriff, RpcAnfrageHeader rpcAnfrageHeader, int Limit);
    }
}
