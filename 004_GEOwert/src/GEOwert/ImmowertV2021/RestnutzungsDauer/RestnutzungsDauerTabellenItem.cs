/*
 * One row of the remaining-life table. Ergebnis returns total minus age while the age share in
 * percent is below RelativesAlter. From that threshold on, it returns A·Alter²/G − B·Alter + C·G,
 * with G the total life. A total of zero or less gives 0.
 */
using System;

namespace GEOwert.ImmowertV2021.RestnutzungsDauer;

internal class RestnutzungsDauerTabellenItem
{
    public RestnutzungsDauerTabellenItem(int mPunkte, double a, double b, double c, int relativesAlter)
    {
        Modernisierungspunkte = mPunkte;
        A = a;
        B = b;
        C = c;
        RelativesAlter = relativesAlter;
    }

    public int Modernisierungspunkte { get; set; }
    public double A { get; set; }
    public double B { get; set; }
    public double C { get; set; }
    public int RelativesAlter { get; set; }

    public double Ergebnis(int Gesamtnutzungsdauer, int Alter)
    {
        if (Gesamtnutzungsdauer > 0)
        {
            // Example for row 4 (threshold 40) with total 80 and age 20: the share is 25%, so the
            // result is 80 − 20 = 60.
            if (Alter / (double)Gesamtnutzungsdauer * 100 >= RelativesAlter)
            {
                return A * (Math.Pow(Alter, 2) / Gesamtnutzungsdauer) - B * Alter + C * Gesamtnutzungsdauer;
            }

            return Gesamtnutzungsdauer - Alter;
        }

        return 0;
    }
}
