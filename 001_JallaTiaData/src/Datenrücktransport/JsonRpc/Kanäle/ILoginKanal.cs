using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTia.Data.Datenhaltung.DORRENIX_Login;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    /// <summary>
    /// Used before login, so the calls carry no RpcAnfrageHeader.
    /// </summary>
    public interface ILoginKanal
    {
        Task<List<DORRENIX_Programmparameter_PRIRILOR_Benutzer>> GetUserAsync();

        Task<DORRENIX_Usertoken> LoginAsync(DORRENIX_Anmeldedaten Anmeldedaten);
    }
}
