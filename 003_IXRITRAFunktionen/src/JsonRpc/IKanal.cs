/*
 * Exposes only a read-only string that names a channel.
 */
namespace IXRITRA.Funktionen.JsonRpc;

public interface IKanal
{
    string KanalBezeichnung { get; }

}
