/*
 * Extension methods that round and format the numbers shown in valuation output. The Rundung
 * methods take their decimal places from the parameters of the currently open project, while the
 * parameterless KaufmännischRunden overloads use a fixed constant. Both routes end in the
 * two-argument overloads, which round half away from zero. The text methods turn decimal, double,
 * int and DateTime values into strings using shared format constants, with percent, area and
 * currency suffixes.
 */
using System;
using System.Globalization;

namespace GEOwert
{
    public static class AusgabeRundungProzentExtension
    {
        /// <summary>
        /// Reads Projekt.Datei.Instanz.Parameter on every call, so a project must be loaded, and a
        /// changed setting applies from the next call on.
        /// </summary>
        public static decimal RundungMultiplikator(this decimal value)
        {
            value = KaufmännischRunden(value, Projekt.Datei.Instanz.Parameter.AnzahlNachkommastellenMultiplikator);
            return value;
        }

        public static decimal RundungLiegenschaftszins(this decimal value)
        {
            value = KaufmännischRunden(value, Projekt.Datei.Instanz.Parameter.AnzahlNachkommastellenLiegenschaftszins);
            return value;
        }

        public static decimal RundungSachwertfaktor(this decimal value)
        {
            value = KaufmännischRunden(value, Projekt.Datei.Instanz.Parameter.AnzahlNachkommastellenSachwertFaktoren);
            return value;
        }

        public static decimal KaufmännischRunden(this decimal value)
        {
            value = KaufmännischRunden(value, Konstanten.Konstanten.DecimalStellenFürRundung);
            return value;
        }

        public static double KaufmännischRunden(this double value)
        {
            return KaufmännischRunden(value, Konstanten.Konstanten.DecimalStellenFürRundung);
        }

        /// <summary>
        /// Commercial rounding sends a midpoint away from zero rather than to the even neighbour,
        /// which Math.Round uses by default. With 2 places, 2.345m gives 2.35 and -2.345m gives
        /// -2.35, where banker's rounding would give 2.34.
        /// </summary>
        public static decimal KaufmännischRunden(this decimal value, int Nachkommastellen)
        {
            return Math.Round(value, Nachkommastellen, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Same rule for double, but a decimal fraction such as 2.345 may not be exactly
        /// representable in binary, so a value that looks like a midpoint can round down.
        /// </summary>
        public static double KaufmännischRunden(this double value, int Nachkommastellen)
        {
            return Math.Round(value, Nachkommastellen, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounding is delegated to a Rundungsmöglichkeit built from the project's AusgabeRundung
        /// setting, and a new one is created on every call.
        /// </summary>
        public static decimal GestaffeltRunden(this decimal value)
        {
            var rund = new Projekt.Berechnungen.Rundungsmöglichkeit(Projekt.Datei.Instanz.Parameter.AusgabeRundung);
            return rund.Berechnen(value);
        }

        public static string AlsText(this double value)
        {
            return value.ToString(Konstanten.Konstanten.DecimalAusgabe);
        }

        public static string AlsDecimalText(this decimal value)
        {
            return value.ToString(Konstanten.Konstanten.DecimalAusgabe);
        }

        public static string AlsDecimalTextMitVorzeichen(this decimal value)
        {
            // Only positive values get an explicit plus; negatives keep the minus from the format,
            // and zero stays unsigned.
            if (value > 0)
                return "+" + value.AlsDecimalText();
            else
                return value.AlsDecimalText();
        }

        /// <summary>
        /// P2 multiplies by 100, so an int of 1 prints as 100.00 percent in the current culture's
        /// layout; the plus is added only for positive values when VorzeichenAusgeben is set.
        /// </summary>
        public static string AlsProzent(this int value, bool VorzeichenAusgeben = false)
        {
            if (value > 0 && VorzeichenAusgeben)
                return "+" + value.ToString("P2");
            else
                return value.ToString("P2");
        }

        public static string AlsProzent(this decimal value, bool VorzeichenAusgeben = false)
        {
            if (value > 0 && VorzeichenAusgeben)
                return "+" + value.ToString("P2");
            else
                return value.ToString("P2");
        }

        public static string AlsFlaeche(this decimal value)
        {
            return value.ToString(Konstanten.Konstanten.FlächenAusgabe);
        }

        public static string AlsFlaecheMitEinheit(this decimal value)
        {
            // Uses the fixed N2 pattern rather than the FlächenAusgabe constant used by
            // AlsFlaeche, so the two outputs can differ.
            return value.ToString("N2") + " m²";
        }

        public static decimal AlsPositiverWert(this decimal value)
        {
            if (value < 0)
                return value * -1;
            return value;
        }

        public static double AlsPositiverWert(this double value)
        {
            if (value < 0)
                return value * -1;
            return value;
        }

        /// <summary>
        /// int.MinValue has no positive int counterpart, so negating it overflows.
        /// </summary>
        public static int AlsPositiverWert(this int value)
        {
            if (value < 0)
                return value * -1;
            return value;
        }

        /// <summary>
        /// The value, but never below min: 0.Minimum(1) gives 1.
        /// </summary>
        public static int Minimum(this int value, int min)
        {
            return System.Math.Max(value, min);
        }

        public static string AlsBetrag(this decimal value)
        {
            // The currency symbol comes from the thread's current culture at call time, not from
            // the project.
            return value.ToString(Konstanten.Konstanten.DecimalAusgabe) + " " + CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        }

        public static string AlsBetrag(this double value)
        {
            return value.ToString(Konstanten.Konstanten.DecimalAusgabe) + " " + CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        }

        public static string AlsBetragProQuadratmeter(this decimal value)
        {
            return value.AlsBetrag() + "/m²";
        }

        public static string AlsDatum(this System.DateTime value)
        {
            return value.ToString(Konstanten.Konstanten.DatumFormat);
        }
    }
}
