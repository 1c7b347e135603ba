// Stand-in for ZXing.Net.Mobile (MobileBarcodeScanner): the host supplies the scanned text instead of a camera.
namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        /// <summary>
        /// Set by the host: shows the scanner's texts and returns the text of the scanned code; null or empty = cancelled.
        /// </summary>
        public static Func<MobileBarcodeScanner, Task<string>> PlatformScan { get; set; }

        public string TopText { get; set; }
        public string BottomText { get; set; }
        public string FlashButtonText { get; set; }
        public bool IsTorchOn { get; private set; }

        public void Torch(bool on) => IsTorchOn = on;

        /// <summary>Null when the scan was cancelled.</summary>
        public async Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            if (PlatformScan == null)
                throw new NotSupportedException("Kein Scanner: MobileBarcodeScanner.PlatformScan ist nicht gesetzt.");

            var text = await PlatformScan(this);
            if (string.IsNullOrEmpty(text))
                return null;
            return new Result(text, null, null, options?.PossibleFormats?.FirstOrDefault() ?? BarcodeFormat.QR_CODE);
        }
    }
}
