using IXRITRA.Funktionen.WebApi.BlobStorage;

namespace IXRITRA.Funktionen.WebApi.BlobStorage;

/// <summary>
/// A cached blob on the Web API identified by Id; implementations must release resources on
/// Dispose.
/// </summary>
public interface ICacheStorage<T>:IDisposable
{
    WebApiClient client{ get; set; }

    Guid Id{ get; set; }

    /// <summary>
    /// Optional progress callback for transfers.
    /// </summary>
    public ProgressDelegate? Progress { get; set; }

    /// <summary>
    /// Eine Verbindungstest
    /// </summary>
    /// <returns>Antwort</returns>
    Task<bool> PingAsync();

    /// <summary>
    /// Nach dem Objekt fragen
    /// </summary>
    /// <returns>Antwort</returns>
    Task<bool> ExistsAsync();

    /// <summary>
    /// Abholung der Informationen
    /// </summary>
    /// <returns>Antwort</returns>
    Task<T?> DownloadAsync();


    /// <summary>
    /// Es mich einem Objekt bestücken
    /// </summary>
    /// <returns>Antwort</returns>
    Task<bool> UploadAsync(T Data);


    /// <summary>
    /// Mich von der Registrierung abmelden
    /// </summary>
    Task<bool> DeleteAsync();
}
