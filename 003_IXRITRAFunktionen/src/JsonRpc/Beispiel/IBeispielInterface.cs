/*
 * Declares three async remote calls: a ping, the server time and the server name.
 */
namespace IXRITRA.Funktionen.JsonRpc.Beispiel;

public interface IBeispielInterface
{
    Task<bool> PingAsync();
    Task<DateTime> ServerUhrzeitAsync();
    Task<string> ServerNameAsync();

}
