/*
 * Shared, writable static settings: numeric and date format strings, hex colours for deductions
 * and surcharges, a file-name pattern and construction-year bounds.
 */
using System;

namespace GEOwert.Konstanten
{
    public static class Konstanten
    {
        public static int DecimalStellenFürRundung { get; set; } = 2;

        public static string DecimalAusgabe { get; set; } = "N2";

        public static string FlächenAusgabe { get; set; } = "N2";
        public static string DatumFormat { get; set; } = "d";
        public static string HEXFarbeFürAbzug { get; set; } = "FF0000";
        public static string HEXFarbeFürAufschlag { get; set; } = "0070c0";

        /// <summary>
        /// Matches a word, a dash, a run of non-digits, a dash and four digits, captured as typ,
        /// kreis and jahrgang.
        /// </summary>
        public static string RegexPatternDateinameSWLZ = "^(?<typ>\\w+)-(?<kreis>\\D+)-(?<jahrgang>[0-9][0-9][0-9][0-9])";

        public static int BaujahrMin { get; set; } = 1800;
        public static int BaujahrMax { get; set; } = DateTime.Now.Year;


        public static string GoogleKey = "GOOGLE_API_KEY_PLACEHOLDER";
    }
}
