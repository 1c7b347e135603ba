/*
 * Declares one asynchronous bool check that takes an RpcAnfrageHeader.
 */
using System.Threading.Tasks;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IAuthKanal
    {
        Task<bool> IstAuthentifiziertAsync(RpcAnfrageHeader rpcAnfrageHeader);
    }
}
