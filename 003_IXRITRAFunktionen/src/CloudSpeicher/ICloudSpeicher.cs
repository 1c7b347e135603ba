namespace IXRITRA.Funktionen.CloudSpeicher;

/// <summary>
/// Wrapper um die einzelnen Speichersysteme
/// </summary>
public interface ICloudSpeicher
{
    Task CreateDirectoryAsync(string path);

    Task<bool> ExistAsync(string path);

    /// <summary>
    /// Returns System.IO.FileInfo, describing the file rather than opening it.
    /// </summary>
    Task<FileInfo> GetFileInfoAsync(string path);

    /// <summary>
    /// Dateiinhalt als Bytes
    /// </summary>
    Task<byte[]> GetBytesAsync(string path);

    /// <summary>
    /// Dateiinhalt als MemoryStream zurück
    /// Muss im die Methode using vorkommen
    /// </summary>
    Task<Stream> GetAsync(string path);

    /// <summary>
    /// Datei löschen
    /// </summary>
    Task<bool> DeleteAsync(string path);

    /// <summary>
    /// Abspeichern als Bytes
    /// </summary>
    Task<bool> UploadAsync(string path, byte[] buffer);

    /// <summary>
    /// Abspeichern aus einem Stream
    /// </summary>
    Task<bool> UploadAsync(string path, Stream s);

}
