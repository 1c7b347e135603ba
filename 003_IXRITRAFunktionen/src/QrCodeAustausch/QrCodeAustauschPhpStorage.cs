/*
 * Runs the same QR code exchange over the PHP blob storage base. The item is identified by a
 * BlobId string, and the code text is marked V2.0: GsQrCode;DatenTyp;V2.0;GUID=id. A receiver
 * parses the scanned text with the DatenTyp it expects, and SaveUploadAsync uploads uncompressed
 * only when that type equals the one in the code.
 */
using IXRITRA.Funktionen.WebApi.PhpBlobStorage;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.QrCodeAustausch
{
    public class QrCodeAustauschPhpStorage<T> : PhpBlobStorage<T>
    {
        public QrCodeAustauschPhpStorage(string DatenTyp, Guid Id) : base(Id.ToString())
        {
            RequestDatenTyp = DatenTyp ?? "";
            this.DatenTyp = DatenTyp;
        }

        public QrCodeAustauschPhpStorage(string DatenTyp) : base()
        {
            RequestDatenTyp = DatenTyp ?? "";
            this.DatenTyp = DatenTyp;
        }

        /// <summary>
        /// A code passes only with the GsQrCode prefix, the expected DatenTyp and V2.0, so V1.0
        /// codes are rejected. The GUID= prefix is cut off before parsing, and the Guid is stored
        /// in its string form. QrCodeDatenTyp is set as soon as the prefix matches.
        /// </summary>
        public QrCodeAustauschPhpStorage(string DatenTyp, string QrCode) : base()
        {
            RequestDatenTyp = DatenTyp ?? "";

            string[] lst = QrCode.Split(";".ToCharArray());
            if ((lst[0] ?? "") == "GsQrCode")
            {
                QrCodeDatenTyp = lst[1] ?? "";
                if ((lst[1] ?? "") == (DatenTyp ?? ""))
                {
                    if ((lst[2] ?? "") == "V2.0")
                    {
                        Guid GuidValue;
                        if (Guid.TryParse(lst[3].Remove(0, 5), out GuidValue))
                        {
                            this.DatenTyp = DatenTyp;
                            this.BlobId = GuidValue.ToString();
                        }
                    }
                }
            }
        }

        public string GetQrCodeData()
        {
            return $"GsQrCode;{DatenTyp};V2.0;GUID={this.BlobId}".ToString();
        }
        /// <summary>
        /// Appends the connection data as a fifth part; the parsing constructor reads only the
        /// first four parts.
        /// </summary>
        public string GetQrCodeData(string StreamJsonRpcZugangsdata)
        {
            if (string.IsNullOrWhiteSpace(StreamJsonRpcZugangsdata))
                throw new NotSupportedException("StreamJsonRpcZugangsdata ist LEER");

            return GetQrCodeData() + ";" + StreamJsonRpcZugangsdata;
        }

        /// <summary>
        /// Builds a chart service URL whose payload repeats the GetQrCodeData text without
        /// connection data; size sets both width and height in pixels.
        /// </summary>
        public Uri GetQrCodeImageURL(int size = 300)
        {
            string protocol = "https://";
            return new Uri($"{protocol}chart.googleapis.com/chart?chs={size}x{size}&cht=qr&chl=GsQrCode;{DatenTyp};V2.0;GUID={BlobId}&choe=UTF-8");
        }

        public async Task<eSaveUploadResult> SaveUploadAsync(T Data)
        {
            if (RequestDatenTyp.ToLower() != QrCodeDatenTyp.ToLower())
                return eSaveUploadResult.FalscherDatentyp;

            return (await UploadAsync(Data, CompressionLevel.NoCompression)) ? eSaveUploadResult.Erfolgreich : eSaveUploadResult.UploadFehler;
        }

        private string RequestDatenTyp { get; } = "";
        private string QrCodeDatenTyp { get; } = "";

        public string DatenTyp { get; } = "";
    }
}
