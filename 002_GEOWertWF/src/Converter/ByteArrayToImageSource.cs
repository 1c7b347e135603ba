using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace GEOWertWF.Converter
{
    /// <summary>
    /// Shows image bytes (e.g. a photo thumbnail) in an Image; null stays null.
    /// </summary>
    public class ByteArrayToImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte[] bytes)
            {
                // A new stream per load, because the image may be loaded more than once.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
