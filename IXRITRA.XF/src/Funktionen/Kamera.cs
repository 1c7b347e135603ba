using IXRITRA.Logging;
using Serilog;
using Xamarin.Essentials;

namespace IXRITRA.XF.Funktionen
{
    public static class Kamera
    {
        public enum eAuflösung { Niedrig, Mittel, Hoch }

        public enum eJpgQualität { Niedrig, Mittel }

        /// <summary>
        /// Fotos mit dem Standort versehen; die Anwendung schaltet es ab, FotoAufnehmenAsync setzt keinen Standort.
        /// </summary>
        public static bool MitGeoTaggingVersuchen { get; set; } = true;

        /// <summary>
        /// Nimmt ein Foto mit der Kamera des Geräts auf und speichert es in der Auflösung und JPEG-Qualität als neue
        /// Datei im Cache; null, wenn die Aufnahme abgebrochen wurde.
        /// </summary>
        public static async Task<FileResult> FotoAufnehmenAsync(eAuflösung auflösung, eJpgQualität qualität)
        {
            Log.Logger.TraceStart();

            FileResult foto = await MediaPicker.CapturePhotoAsync();
            if (foto == null)
                return null;

            int maxKante = auflösung switch { eAuflösung.Niedrig => 1024, eAuflösung.Mittel => 1920, _ => 3264 };
            int jpgQualität = qualität switch { eJpgQualität.Niedrig => 60, _ => 80 };

            // Die Drehung bleibt als EXIF-Orientierung erhalten (Drehung 0).
            byte[] bild = Bildbearbeitung.ResizeImage(await File.ReadAllBytesAsync(foto.FullPath), jpgQualität, maxKante, 0);
            string ziel = Path.Combine(FileSystem.CacheDirectory, Path.GetFileNameWithoutExtension(foto.FullPath) + ".jpg");
            File.Delete(foto.FullPath);
            await File.WriteAllBytesAsync(ziel, bild);
            return new FileResult(ziel);
        }
    }
}
