/*
 * Holds one year's quarterly construction price index values for one building type and converts
 * the value that applies to a date to base year 2010. getWert picks a quarter from the date, takes
 * the latest positive quarter value at or before it through getQuartal, and divides it by the
 * correction factor from the BaupreisIndex singleton. IstGültigFür builds on getWert to decide
 * whether this item applies to a date.
 */
using System;

namespace GEOwert.BaupreisIndex;

public class BaupreisIndexItem
{
    public int Jahr { get; set; }
    public string Gebäudeart { get; set; }

    public decimal Quartal1 { get; set; }

    public decimal Quartal2 { get; set; }

    public decimal Quartal3 { get; set; }
    public decimal Quartal4 { get; set; }

    public decimal getWert(DateTime Datum)
    {
        short Quartal = 0;
        // Only a later year forces the fourth quarter; a date in an earlier year than Jahr still
        // maps by month.
        if (Datum.Year > Jahr)
        {
            Quartal = 4;
        }
        else
        {
            switch (Datum.Month)
            {
                case 1:
                case 2:
                case 3:
                    Quartal = 1;
                    break;
                case 4:
                case 5:
                case 6:
                    Quartal = 2;
                    break;
                case 7:
                case 8:
                case 9:
                    Quartal = 3;
                    break;
                case 10:
                case 11:
                case 12:
                    Quartal = 4;
                    break;
                default:
                    return -1;
            }
        }

        // Returns the first positive value found going back from the chosen quarter. If even
        // Quartal1 is not positive, the loop ends and -1 is returned.
        for (var i = Quartal; i > 0; i--)
        {
            var wertQuartal = getQuartal(i);
            if (wertQuartal > 0)
            {
                var preisfaktor = BaupreisIndex.Instanz.GetBasisJahr2010KorrekturFaktor(Gebäudeart);
                // Rounding to three places before multiplying by 100 leaves at most one decimal
                // place in the result.
                var preis = (wertQuartal / preisfaktor).KaufmännischRunden(3) * 100;

                BaupreisIndex.Instanz.logger.Information(
                    "Baupreis-Index {0} aktuelles Basisjahr {1} angepasst auf Basisjahr 2010 mit Faktor {2} lautet: {3}",
                    Gebäudeart, wertQuartal, preisfaktor, preis);

                return preis;
            }
        }

        return -1;
    }

    /// <summary>
    /// Falls back quarter by quarter while a value is not positive. For example, with Quartal3 = 0
    /// and Quartal2 = 112.4, asking for quarter 3 returns 112.4. Quarter 1 is returned as stored
    /// even if it is zero, and any number outside 1–4 gives -1.
    /// </summary>
    private decimal getQuartal(short Num)
    {
        switch (Num)
        {
            case 1:
                return Quartal1;
            case 2:
                if (Quartal2 > 0)
                {
                    return Quartal2;
                }
                else
                {
                    return getQuartal(1);
                }
            case 3:
                if (Quartal3 > 0)
                {
                    return Quartal3;
                }
                else
                {
                    return getQuartal(2);
                }
            case 4:
                if (Quartal4 > 0)
                {
                    return Quartal4;
                }
                else
                {
                    return getQuartal(3);
                }
            default:
                return -1;
        }
    }

    public bool IstGültigFür(DateTime Datum)
    {
        // True only when the date lies in Jahr and getWert yields something other than 0.
        if (Jahr == Datum.Year && getWert(Datum) != 0)
        {
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        return Jahr + " " + Gebäudeart;
    }
}
