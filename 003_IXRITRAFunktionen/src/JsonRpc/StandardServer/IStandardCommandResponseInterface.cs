/*
 * Declares a ping and a command call that sends a name with optional bytes and may return bytes.
 */
namespace IXRITRA.Funktionen.JsonRpc.StandardServer;

public interface IStandardCommandResponseInterface
{
    Task<bool> PingAsync();

    Task<byte[]?> CommandAsync(string BefehlOderDatei, byte[]? Data = null);
}
