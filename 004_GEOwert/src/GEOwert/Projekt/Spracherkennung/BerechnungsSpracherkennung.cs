/*
 * Turns one spoken German phrase into either an area value or two lengths with an optional
 * multiplier and deduction flag, all decided inside the constructor. The text is first normalized
 * by fixed replacements. A phrase containing "quadrat" takes the area path. Otherwise a leading
 * deduction word is stripped, the rest is split at 'x', sums and differences inside parts are
 * evaluated, and each part is parsed with scaling rules. Gültig tells whether parsing succeeded,
 * and Rückmeldung carries a message for some failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GEOwert.Projekt.Spracherkennung
{
    public class BerechnungsSpracherkennung
    {
        #region Properties

        public bool Fläche { get; }
        public bool Abzug { get; }
        public decimal A { get; }
        public decimal B { get; }
        public decimal FlächenWert { get; }
        public decimal Multiplikator { get; } = decimal.One;
        public bool Gültig { get; }
        public string Rückmeldung { get; }

        #endregion Properties

        #region Constructor

        public BerechnungsSpracherkennung(string Sprache)
        {
            Rückmeldung = "";
            Gültig = false;
            GEOwert.Log.Spracherkennung.Information("Sprache1: " + Sprache);
            string Originalsprache = Sprache;

            // The order of these replacements matters. Number-word phrases such as "zwei Meter "
            // become digits before the general " Meter " rule turns the remaining ones into a
            // decimal comma, and " m  " is handled before " m " and " m". Example: "2 Meter 50 mal
            // 3 Meter 20" becomes "2,50 x 3,20".
            Sprache = Sprache.Replace(" und ", "");
            Sprache = Sprache.Replace(" mal ", " x ");
            Sprache = Sprache.Replace("einhalb ", "0,5");
            Sprache = Sprache.Replace("anderthalb ", "1,5");
            Sprache = Sprache.Replace("ein Meter ", "1");
            Sprache = Sprache.Replace("zwei Meter ", "2");
            Sprache = Sprache.Replace("drei Meter ", "3");
            Sprache = Sprache.Replace("vier Meter ", "4");
            Sprache = Sprache.Replace("fünf Meter ", "5");
            Sprache = Sprache.Replace("zwei Quadrat ", "2 Quadrat");
            Sprache = Sprache.Replace("drei Quadrat ", "3 Quadrat");
            Sprache = Sprache.Replace("vier Quadrat ", "4 Quadrat");
            Sprache = Sprache.Replace("fünf Quadrat ", "5 Quadrat");
            // "075" is later read as 0.75, because ParseDecimal divides text that has a leading
            // zero and no comma by 100.
            Sprache = Sprache.Replace("dreiviertel ", "075 ");
            Sprache = Sprache.Replace(" Meter ", ",");
            Sprache = Sprache.Replace(" m  ", "m");
            Sprache = Sprache.Replace(" m ", "m");
            Sprache = Sprache.Replace(" m", "m");
            Sprache = Sprache.Replace("/", "");

            GEOwert.Log.Spracherkennung.Information("Sprache2: " + Sprache);

            Sprache = Sprache.ToLower();
            if (Sprache.Contains("quadratmeter") || Sprache.Contains("quadrat"))

            {
                Fläche = true;
                // On the area path, the text before "quadrat" must parse directly. For example,
                // "12,5 quadratmeter" gives FlächenWert 12.5 under a culture with comma as decimal
                // separator. ParseDecimal's scaling is not applied here. A phrase that starts with
                // "quadrat" (index 0) is rejected with a message.
                var temp1 = Sprache.IndexOf("quadrat");
                if (temp1 > 0)
                {
                    string temp = Sprache.Substring(0, temp1).Trim();

                    if (decimal.TryParse(temp, out decimal dtemp))
                    {
                        FlächenWert = dtemp;

                        Gültig = true;
                        return;
                    }
                    else
                    {
                        Rückmeldung = $"Ausdruck {temp} kann nicht als Zahl ausgewertet werden";
                        Gültig = false;
                        return;
                    }
                }
                else
                {
                    Rückmeldung = $"Ausdruck fängt mit Quadrat-Meter";
                    Gültig = false;
                    return;
                }
            }

            // This local flag shadows the Abzug property and is copied to it only when parsing
            // succeeds.
            bool Abzug = false;

            // Zu beginn alle Abzug-Variable finden und löschen

            if (Sprache.StartsWith("abzüglich"))
            {
                // Only one deduction word is removed. The prefixes are tried first and cut by
                // their exact length: 9 for "abzüglich", 5 for "abzug" and "minus". Otherwise the
                // first "abzug" anywhere in the text is removed.
                Abzug = true;
                Sprache = Sprache.Remove(0, 9);
            }
            else if (Sprache.StartsWith("abzug"))
            {
                Abzug = true;
                Sprache = Sprache.Remove(0, 5);
            }
            else if (Sprache.StartsWith("minus"))
            {
                Abzug = true;
                Sprache = Sprache.Remove(0, 5);
            }
            else if (Sprache.Contains("abzug"))
            {
                Abzug = true;
                var temp1 = Sprache.IndexOf("abzug");
                Sprache = Sprache.Remove(temp1, 5);
            }

            Sprache = Sprache.Trim();

            // dann Text auswerten, 2-3 Zahlen erwartet
            decimal multi = 0;
            decimal A = 0, B = 0;

            // Empty text, or text not starting with a digit, ends here with a message. Any() keeps
            // First() from throwing on an empty string.
            if (Sprache.Any() && char.IsDigit(Sprache.First()))
            {
                // Splitting at 'x' yields the factors. Example "2m5 x 3m": the first part has its
                // inner 'm' turned into a comma, with the digits after it padded to two ("2,05").
                // The second part has its trailing 'm' trimmed ("3").
                string[] spl = Sprache.Split(new char[] { 'x' });
                for (int i = 0; i < spl.Length; i++)
                {
                    spl[i] = spl[i].Trim().Replace(" ", "").Replace("m,", ",");

                    if (spl[i].EndsWith(" m"))
                        spl[i] = spl[i].Substring(0, spl[i].IndexOf(" m"));

                    spl[i] = spl[i].TrimEnd('m');

                    if (spl[i].Contains("m"))
                    {
                        string[] split = spl[i].Split(new char[] { 'm' });
                        if (split.Length == 2)
                            spl[i] = split[0] + "," + split[1].PadLeft(2, '0');
                    }
                }

                spl = AdditionSubtraktionDurchführen(spl);

                // Two parts are A and B with multiplier 1. Three parts put the multiplier first,
                // so "2 x 3 x 4" gives Multiplikator 2, A 3, B 4. If any value is unparseable
                // (ParseDecimal returns 0) or not positive, the constructor ends with Gültig false
                // and an empty Rückmeldung.
                if (spl.Length == 2)
                {
                    multi = 1;

                    A = ParseDecimal(spl[0]);
                    B = ParseDecimal(spl[1]);

                    if (A > 0 && B > 0)
                    {
                        this.Abzug = Abzug;
                        this.Multiplikator = multi;
                        this.A = A;
                        this.B = B;
                        Gültig = true;
                        return;
                    }
                }
                else if (spl.Length == 3)
                {
                    multi = ParseDecimal(spl[0]);
                    A = ParseDecimal(spl[1]);
                    B = ParseDecimal(spl[2]);
                    if (multi > 0 && A > 0 && B > 0)
                    {
                        this.Abzug = Abzug;
                        this.Multiplikator = multi;
                        this.A = A;
                        this.B = B;

                        Gültig = true;
                        return;
                    }
                }
                else
                {
                    GEOwert.Log.Spracherkennung.Information($"Nicht auswertbarer Text: {Originalsprache}");
                    Rückmeldung = $"Nicht auswertbarer Text: {Originalsprache}";
                    Gültig = false;
                    return;
                }
            }
            else
            {
                GEOwert.Log.Spracherkennung.Information("Ausdruck fängt nicht mit einer Ziffer an");
                Rückmeldung = "Ausdruck fängt nicht mit einer Ziffer an";
                Gültig = false;
                return;
            }
        }

        #endregion Constructor

        #region private

        /// <summary>
        /// Evaluates each part as additions and subtractions by splitting at '+' and then at '-';
        /// within a '-' piece, the first number is added and later ones subtracted. Example:
        /// "3+1,5-0,5" gives 3, then +1.5, then −0.5, so 4.0, which is written back as text.
        /// decimal.Parse throws a FormatException for an empty or non-numeric piece, and that
        /// exception leaves the constructor.
        /// </summary>
        private string[] AdditionSubtraktionDurchführen(string[] spl)
        {
            for (int i = 0; i <= spl.Length - 1; i++)
            {
                if (spl[i].Contains("+") || spl[i].Contains("-"))
                {
                    var s = spl[i].Split(new char[] { '+' });
                    decimal result = 0;
                    bool first = true;
                    foreach (var temp in s)
                    {
                        if (temp.Contains("-"))
                        {
                            var t = temp.Split(new char[] { '-' });
                            for (int j = 0; j < t.Length; j++)
                            {
                                if (first)
                                {
                                    result = decimal.Parse(t[j]);
                                    first = false;
                                    continue;
                                }

                                result += j == 0 ? decimal.Parse(t[j]) : -decimal.Parse(t[j]);
                            }
                        }
                        else if (first)
                        {
                            result = decimal.Parse(temp);
                            first = false;
                            continue;
                        }
                        else
                        {
                            result += decimal.Parse(temp);
                        }
                    }
                    spl[i] = result.ToString();
                }
            }
            return spl;
        }

        /// <summary>
        /// Returns 0 for unparseable text. Whole-number text with a leading zero is read as
        /// hundredths ("075" → 0.75). Any value above 100 is divided by 100 ("350" → 3.5), while
        /// exactly 100 is kept.
        /// </summary>
        private decimal ParseDecimal(string Wert)
        {
            if (decimal.TryParse(Wert, out decimal d))
            {
                if (Wert.StartsWith("0") && !Wert.Contains(","))
                    d = d / 100;

                if (d > 100)   // immer Quadratmeter
                    d = d / 100;

                return d;
            }
            return 0;
        }

        #endregion private
    }
}
