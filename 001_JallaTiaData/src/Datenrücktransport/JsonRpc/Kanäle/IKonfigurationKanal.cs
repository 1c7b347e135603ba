using System.Threading.Tasks;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IKonfigurationKanal
    {
        /// <summary>
        /// The server's configuration as raw bytes.
        /// </summary>
        Task<byte[]> GetKonfigAsync(RpcAnfrageHeader rpcAnfrageHeader);
    }
}
