// Stand-in for Xamarin.Essentials (MediaPicker, FileResult): the host names the image file the camera "takes".
namespace Xamarin.Essentials
{
    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = fullPath; }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class MediaPicker
    {
        /// <summary>
        /// Set by the host: asks for the path of an image file as the photo taken; null or empty = cancelled.
        /// </summary>
        public static Func<Task<string>> PlatformCapturePhoto { get; set; }

        /// <summary>
        /// Like the camera of a phone, the photo is a new file in the cache folder; null when cancelled.
        /// </summary>
        public static async Task<FileResult> CapturePhotoAsync()
        {
            if (PlatformCapturePhoto == null)
                throw new NotSupportedException("Keine Kamera: MediaPicker.PlatformCapturePhoto ist nicht gesetzt.");

            var quelle = await PlatformCapturePhoto();
            if (string.IsNullOrEmpty(quelle))
                return null;

            var ziel = Path.Combine(FileSystem.CacheDirectory, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}{Path.GetExtension(quelle)}");
            File.Copy(quelle, ziel);
            return new FileResult(ziel);
        }
    }
}
