using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.Processing;

namespace IXRITRA.XF.Funktionen
{
    public static class Bildbearbeitung
    {
        /// <summary>
        /// Drehung im Uhrzeigersinn in Grad (0, 90, 180, 270) laut EXIF-Orientierung der Bilddatei; 0 ohne Angabe.
        /// </summary>
        public static int GetImageRotation(string pfad)
        {
            var orientierung = Image.Identify(pfad)?.Metadata.ExifProfile?.GetValue(ExifTag.Orientation)?.Value;
            switch (orientierung)
            {
                case 3: return 180;
                case 6: return 90;
                case 8: return 270;
                default: return 0;
            }
        }

        /// <summary>
        /// Dreht das Bild um rotation Grad, verkleinert es auf höchstens maxKante Pixel an der längeren Seite
        /// und gibt es als JPEG in der Qualität (1 - 100) zurück.
        /// </summary>
        public static byte[] ResizeImage(byte[] bild, int qualität, int maxKante, int rotation)
        {
            using (var image = Image.Load(bild))
            using (var ms = new MemoryStream())
            {
                image.Mutate(x =>
                {
                    x.Rotate(rotation);
                    if (Math.Max(image.Width, image.Height) > maxKante)
                        x.Resize(new ResizeOptions { Mode = ResizeMode.Max, Size = new Size(maxKante, maxKante) });
                });
                // Nach einer Drehung steckt die Orientierung in den Pixeln.
                if (rotation != 0)
                    image.Metadata.ExifProfile?.RemoveValue(ExifTag.Orientation);
                image.SaveAsJpeg(ms, new JpegEncoder { Quality = qualität });
                return ms.ToArray();
            }
        }
    }
}
