/*
 * Exchanges data of type T through the cache storage base, addressed by a Guid that travels as QR
 * code text: GsQrCode;DatenTyp;V1.0;GUID=id. One side creates an instance and shows the code or
 * its image URL. The other side parses the scanned text with the DatenTyp it expects and uploads
 * through SaveUploadAsync, which refuses when the types differ.
 */
using IXRITRA.Funktionen.WebApi.BlobStorage;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.QrCodeAustausch
{
    public class QrCodeAustausch<T> : CacheStorage<T>
    {
        public QrCodeAustausch(string DatenTyp, Guid Id) : base(Id)
        {
            RequestDatenTyp = DatenTyp ?? "";
            this.DatenTyp = DatenTyp;
        }
        public QrCodeAustausch(string DatenTyp) : base()
        {
            RequestDatenTyp = DatenTyp ?? "";
            this.DatenTyp = DatenTyp;
        }

        /// <summary>
        /// Id is set only when the prefix, the expected DatenTyp and V1.0 all match, and the fourth
        /// part is a Guid after its first five characters (GUID=) are cut off. Otherwise Id keeps
        /// what the base constructor set and DatenTyp stays empty. Text with fewer than four parts
        /// throws.
        /// </summary>
        public QrCodeAustausch(string DatenTyp, string QrCode) : base()
        {
            RequestDatenTyp = DatenTyp ?? "";

            string[] lst = QrCode.Split(";".ToCharArray());
            if ((lst[0] ?? "") == "GsQrCode")
            {
                QrCodeDatenTyp = lst[1] ?? "";
                if ((lst[1] ?? "") == (DatenTyp ?? ""))
                {
                    if ((lst[2] ?? "") == "V1.0")
                    {
                        Guid GuidValue;
                        if (Guid.TryParse(lst[3].Remove(0, 5), out GuidValue))
                        {
                            this.DatenTyp = DatenTyp;
                            this.Id = GuidValue;
                        }
                    }
                }
            }
        }

        public string GetQrCodeData()
        {
            return $"GsQrCode;{DatenTyp};V1.0;GUID={this.Id}".ToString();
        }
        public string GetQrCodeData(string StreamJsonRpcZugangsdata)
        {
            if (string.IsNullOrWhiteSpace(StreamJsonRpcZugangsdata))
                throw new NotSupportedException("StreamJsonRpcZugangsdata ist LEER");

            return GetQrCodeData() + ";" + StreamJsonRpcZugangsdata;
        }

        public Uri GetQrCodeImageURL(int size = 300)
        {
            string protocol = "https://";
            return new Uri($"{protocol}chart.googleapis.com/chart?chs={size}x{size}&cht=qr&chl=GsQrCode;{DatenTyp};V1.0;GUID={Id}&choe=UTF-8");
        }

        /// <summary>
        /// Only the QR-code constructor sets QrCodeDatenTyp, so instances from the other
        /// constructors get FalscherDatentyp unless DatenTyp is empty; the comparison ignores case.
        /// </summary>
        public async Task<eSaveUploadResult> SaveUploadAsync(T Data)
        {
            if (RequestDatenTyp.ToLower() != QrCodeDatenTyp.ToLower())
                return eSaveUploadResult.FalscherDatentyp;

            return (await UploadAsync(Data)) ? eSaveUploadResult.Erfolgreich : eSaveUploadResult.UploadFehler;
        }

        private string RequestDatenTyp { get; } = "";
        private string QrCodeDatenTyp { get; } = "";

        public string DatenTyp { get; } = "";
    }
}
