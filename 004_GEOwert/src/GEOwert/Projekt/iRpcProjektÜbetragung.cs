using System.Threading.Tasks;

namespace GEOwert.Projekt
{
    /// <summary>
    /// JSON-RPC contract of the desktop program that receives a project over the local network:
    /// ping, announce a transfer, send the project bytes.
    /// </summary>
    public interface iRpcProjektÜbetragung
    {
        Task<bool> PingAsync();
        Task<bool> BeginAsync();
        Task SendAsync(byte[] Daten);
    }
}
