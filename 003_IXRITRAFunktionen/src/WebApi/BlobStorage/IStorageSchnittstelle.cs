namespace IXRITRA.Funktionen.WebApi.BlobStorage;

/// <summary>
/// Arguments are the bytes of this chunk, the running total, and the expected total.
/// </summary>
public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);

/// <summary>
/// Storage operations on a single object; the target is fixed by the implementation, not passed as
/// a parameter.
/// </summary>
public interface IStorageSchnittstelle<T>
{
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
    /// Es mich einem Objekt bestücken
    /// </summary>
    /// <returns>Antwort</returns>
    Task<bool> UploadAsync(T Data);

    /// <summary>
    /// Mich von der Registrierung abmelden
    /// </summary>
    Task<bool> DeleteAsync();

    /// <summary>
    /// Abholung der Informationen
    /// </summary>
    /// <returns>Antwort</returns>
    Task<T?> DownloadAsync();

}
