using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace JallaTia.Data
{
    /// <summary>
    /// Hilfsfunktionen nach Art der VB-Funktionen
    /// </summary>
    public static class Funktionen
    {
        /// <summary>
        /// Wie VB Val: die Zahl am Anfang des Textes (Leerzeichen werden übergangen, Dezimaltrenner ist der Punkt), "0", wenn keine da ist
        /// </summary>
        public static string VB_Val(string Wert)
        {
            Match m = Regex.Match(Regex.Replace(Wert ?? "", @"\s", ""), @"^[+-]?(\d+\.?\d*|\.\d+)");
            return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) : "0";
        }

        /// <summary>
        /// Wie VB IsNumeric: true, wenn der Text als Zahl gelesen werden kann
        /// </summary>
        public static bool IsNumeric(string Wert)
        {
            return double.TryParse(Wert, out _);
        }

        /// <summary>
        /// True für die üblichen Netzwerkfehler (Socket, HTTP, E/A, Abbruch), auch als innere Ausnahme
        /// </summary>
        public static bool istStandardSocketFehler(this Exception ex)
        {
            return ex != null && (ex is SocketException || ex is HttpRequestException || ex is IOException || ex is TaskCanceledException || ex.InnerException.istStandardSocketFehler());
        }
    }
}
