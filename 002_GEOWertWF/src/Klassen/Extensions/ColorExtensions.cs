/*
 * Adds a Color extension that wraps the color in a SolidColorBrush.
 */
using Xamarin.Forms;


namespace GEOWertWF.Klassen.Extensions
{
    public static class ColorExtensions
    {
        public static Brush GetBrush(this Color value)
        {
            return new SolidColorBrush(value);
        }
    }
}
