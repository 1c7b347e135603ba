/*
 * Holds a shared Serilog logger and a filter that keeps only digits, or digits and commas. For
 * example, "12,5 kg" gives "125", or "12,5" with KommaIstGültig.
 */
using System.Text.RegularExpressions;

using Serilog;

namespace IXRITRA.Funktionen
{
    public class Funktionen
    {
        /// <summary>
        /// Takes the Log.Logger reference at type initialization, so a later reassignment of
        /// Log.Logger is not seen here.
        /// </summary>
        public static ILogger Logger = Serilog.Log.Logger;

        public static string ZiffernFilter(string a, bool KommaIstGültig = false)
        {
            if (a == null)
                return null;
            if (KommaIstGültig)
                return Regex.Replace(a, "[^,0-9]", "");
            else
                return Regex.Replace(a, "[^0-9]", "");
        }
    }
}
