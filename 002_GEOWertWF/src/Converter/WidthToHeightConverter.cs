using System;
using System.Globalization;
using Xamarin.Forms;

namespace GEOWertWF.Converter
{
    /// <summary>
    /// Height for a width in the 3:4 portrait format of the camera picture, e.g. 300 → 400.
    /// </summary>
    public class WidthToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) * 4 / 3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) * 3 / 4;
        }
    }
}
