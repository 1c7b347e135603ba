/*
 * Defines an exchange of typed data identified by a blob id. It offers QR code text, optionally
 * built from access data, and a QR image URL with a default size of 300. It reports upload
 * outcomes through eSaveUploadResult.
 */
namespace IXRITRA.Funktionen.QrCodeAustausch;

public enum eSaveUploadResult
{
    Erfolgreich,
    UploadFehler,
    FalscherDatentyp
}

public interface IQrCodeAustausch<T>
{
    string DatenTyp { get; }

    string BlobId { get; set; }

    string GetQrCodeData();

    string GetQrCodeData(string StreamJsonRpcZugangsdata);

    Uri GetQrCodeImageURL(int size = 300);

    Task<eSaveUploadResult> SaveUploadAsync(T Data);
}
