/*
 * Asynchronous channel that lists DORRENIX_Fahrzeug entries, stores one with a bool result, checks
 * licensing and turns a byte array into an int in TachostandAuswertenAsync. Every call takes an
 * RpcAnfrageHeader.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTia.Data.Datenhaltung.DORRENIX_Fahrtenbuch;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface IFahrtenbuchKanal
    {
        Task<List<DORRENIX_Fahrzeug>> GetFahrzeugeAsync(RpcAnfrageHeader rpcAnfrageHeader);

        Task<bool> SetFahrzeugAsync(DORRENIX_Fahrzeug fahrzeug, RpcAnfrageHeader rpcAnfrageHeader);

        Task<bool> IstLizenziertAsync(RpcAnfrageHeader rpcAnfrageHeader);

        Task<int> TachostandAuswertenAsync(byte[] b, RpcAnfrageHeader rpcAnfrageHeader);
    }
}
