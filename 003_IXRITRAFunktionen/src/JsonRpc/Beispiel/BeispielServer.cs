/*
 * Sample RPC target that answers from the local machine: a ping that always returns true, the
 * machine name and the local time, each as an already completed task.
 */
namespace IXRITRA.Funktionen.JsonRpc.Beispiel;

public class BeispielServer : IBeispielInterface {
    public static string HeaderBeispiel = "GsBroadcastBeispielHeader";

    public async Task<bool> PingAsync() {
        return await Task.FromResult(true);
    }

    public async Task<string> ServerNameAsync() {
        return await Task.FromResult(System.Environment.MachineName);
    } // ServerNameAsync

    public async Task<DateTime> ServerUhrzeitAsync() {
        return await Task.FromResult(DateTime.Now);
    }
} // BeispielServer
