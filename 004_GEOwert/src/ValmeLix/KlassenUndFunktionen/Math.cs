using System;

namespace GEOwert.KlassenUndFunktionen
{
    /// <summary>
    /// Named Math, which hides System.Math inside this namespace. Calls to System.Math here must be
    /// written fully qualified.
    /// </summary>
    public class Math
    {
        /// <summary>
        /// Interpoliert linear zwischen den Punkten (a,b) und (c,d) an der Stelle <paramref name="aktuell"/>.
        /// </summary>
        /// <param name="a">bekannter Punkt, links von c</param>
        /// <param name="b">zu a gehöriger Funktionswert</param>
        /// <param name="c">rechte Grenze des Interpolationsbereichs</param>
        /// <param name="d">zu c gehöriger Funktionswert</param>
        /// <param name="aktuell">Stelle, für die interpoliert wird</param>
        ///
        /// <returns>decimal - interpolierter Funktionswert an der Stelle <paramref name="aktuell"/></returns>
        public static decimal Interpolation(decimal a, decimal b, decimal c, decimal d, decimal aktuell)
        {
            // Straight line through (a,b) and (c,d). Example: a=0, b=10, c=10, d=20 at aktuell=5
            // gives 10 + 5 * 1 = 15.
            decimal anstieg = d - b;
            decimal hypothenuse = c - a;
            // If c equals a, decimal division throws DivideByZeroException. The value of aktuell
            // is not checked, so points outside a..c are extrapolated along the same line.
            decimal einpassung = anstieg / hypothenuse;

            return b + (aktuell - a) * einpassung;
        }


    }
}
