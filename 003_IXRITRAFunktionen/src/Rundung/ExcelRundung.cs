/*
 * Rounds decimals with halves away from zero; negative places round to tens, hundreds and so on.
 * For example, Runden(1250m, -2) divides to 12.5, rounds to 13, and multiplies back to 1300.
 */
using System;

namespace IXRITRA.Funktionen.Rundung
{
    public static class ExcelRundung
    {
        public static decimal Runden(decimal wert, int stellen)
        {
            if (stellen >= 0)
            {
                return Math.Round(wert, stellen, MidpointRounding.AwayFromZero);
            }
            else
            {   // negative Dezimalstellen: Rundung auf 10er, 100er usw.
                decimal faktor = (decimal)Math.Pow(10, Math.Abs(stellen));
                return Math.Round(wert / faktor, 0, MidpointRounding.AwayFromZero) * faktor;
            }
        }
    }
}
