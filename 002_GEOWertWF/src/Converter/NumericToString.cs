using System;
using System.Globalization;
using Xamarin.Forms;

namespace GEOWertWF.Converter
{
    /// <summary>
    /// Converts between a number and its text in the current culture, in both directions: to string
    /// with the number of decimals given as parameter (default 2, e.g. 2.5 → "2,50" in de-DE), to
    /// decimal from the typed text (empty text gives 0; unreadable text throws FormatException, so the caller can
    /// keep the value it has).
    /// </summary>
    public class NumericToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string))
            {
                int stellen = parameter == null ? 2 : System.Convert.ToInt32(parameter);
                return System.Convert.ToDecimal(value ?? 0m).ToString("N" + stellen, CultureInfo.CurrentCulture);
            }

            string text = value as string;
            return string.IsNullOrWhiteSpace(text) ? 0m : decimal.Parse(text, NumberStyles.Number, CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
