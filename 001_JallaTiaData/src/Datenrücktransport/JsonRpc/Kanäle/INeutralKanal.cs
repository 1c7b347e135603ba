using System;
using System.Threading.Tasks;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface INeutralKanal
    {
        /// <summary>
        /// Checks that the server answers; needs no credentials.
        /// </summary>
        Task<bool> PINGAsync();

        /// <summary>
        /// Version of the PRIRILOR RS server.
        /// </summary>
        Task<Version> VersionAsync();
    }
}
