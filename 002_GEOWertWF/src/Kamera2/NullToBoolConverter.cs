using System;
using System.Globalization;
using Xamarin.Forms;

namespace GEOWertWF.Kamera2
{
    /// <summary>
    /// True when there is a value, e.g. to show a preview only once a picture exists.
    /// </summary>
    public class NullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
