/*
 * Normalises telephone numbers to an international form with a 00 prefix, using country codes read
 * once from the embedded Landesvorwahlen.csv. GetLandesvorwahlen caches the parsed list in a
 * static field and returns copies, so callers may change what they get. TelefonnummerAufbereiten
 * strips symbols and parentheses from numbers longer than ten characters, rewrites a matching
 * country prefix to 00 form and drops a zero after it. Separately, a number starting with a single
 * 0 gets 0049 in place of that zero.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXRITRA.Funktionen
{
    public static class Telefonie
    {
        private static List<string> _landesVorwahlen;

        public static List<string> GetLandesvorwahlen()
        {
            if (_landesVorwahlen == null)
            {
                using (StreamReader courses = new StreamReader(Resource.ReadManifestData<Resource>("Landesvorwahlen.csv")))
                {
                    if (courses != null)
                    {
                        string RegExStr = @"[^0-9]";
                        Regex rgx = new Regex(RegExStr);
                        // Splitting on both \r and \n leaves empty entries between CRLF pairs,
                        // which Where removes. Skip(1) then drops the first remaining line as a
                        // header, and each other line is reduced to its digits.
                        _landesVorwahlen = courses.ReadToEnd().
                            Split(new[] { '\r', '\n' })
                            .Where(x => !string.IsNullOrEmpty(x)).Skip(1)
                            .Select(x => Regex.Replace(x, RegExStr, "")).ToList();
                    }
                }
            }

            return new List<string>(_landesVorwahlen);
        }

        /// <summary>
        ///         RegEx = "(+)|(?!^)\G[()]|[^+0-9()]";
        ///         RexEx = "\((?!0\))|(?&lt;!\(0)\)";
        /// </summary>
        /// <param name="Nummer"></param>
        /// <returns></returns>
        public static string TelefonnummerAufbereiten(string Nummer, bool BeiBedarfLandesvorwahlSetzen = true)
        {
            // Shorter numbers only reach the 0049 step below. For example, "+49 (0)30 1234567"
            // becomes "+49(0)301234567", keeps only the literal "(0)", turns into "+49301234567",
            // and, if 49 is in the list, becomes "0049301234567".
            if (Nummer.Length > 10)
            {
                // siehe https://regexr.com/
                // Klammern an Stellen innerhalb einer Telefonnummer entfernen        
                // Alle Zeichen außer + 0-9 () entfernen
                Nummer = Regex.Replace(Nummer, @"[^+0-9()]", "");
                // Klammern an Stellen innerhalb einer Telefonnummer entfernen
                Nummer = Regex.Replace(Nummer, @"\((?!0\))|(?<!\(0)\)", "");
                // amt Vorwahlen +49(0) zu +49 korrigieren
                Nummer = Regex.Replace(Nummer, @"^(?:\+|00)49\(0\)", "+49");
                // alle Klammern auf 0) entfernen
                Nummer = Regex.Replace(Nummer, @"[()]", "");
                // Landesvorwahlen ersetzen +XX => 00XX
                foreach (var Landesvorwahl in GetLandesvorwahlen())
                {
                    if (!string.IsNullOrEmpty(Landesvorwahl))
                    {
                        if (Nummer.StartsWith("+" + Landesvorwahl) ||
                          Nummer.StartsWith("00" + Landesvorwahl) ||
                          Nummer.StartsWith(Landesvorwahl))
                        {
                            // A bare code at the start gets 00 in front, so "4930..." becomes
                            // "004930...", and the later checks then see the 00 form.
                            if (Nummer.StartsWith(Landesvorwahl))
                                Nummer = "00" + Nummer;
                            if (Nummer.StartsWith("+" + Landesvorwahl))
                                Nummer = Nummer.Replace("+" + Landesvorwahl, "00" + Landesvorwahl);
                            // A zero right after the 00 and the code is dropped, so "0049030..."
                            // becomes "004930...".
                            if (Nummer.Substring(("00" + Landesvorwahl).Length, 1) == "0")
                                Nummer = Nummer.Remove(("00" + Landesvorwahl).Length, 1);
                        }
                    }
                }
            }
            // Applies whether or not the number was cleaned above. For example, "030123" becomes
            // "004930123", while numbers starting with 00, + or #31# stay unchanged.
            if (BeiBedarfLandesvorwahlSetzen &&
                !Nummer.StartsWith("00") &&
                !Nummer.StartsWith("+") &&
                !Nummer.StartsWith("#31#") &&
                Nummer.StartsWith("0"))
            {
                Nummer = "0049" + Nummer.Remove(0, 1);
            }
            return Nummer;
        }
    }
}
