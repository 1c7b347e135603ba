/*
 * The two methods are inverses: one multiplies by RadInGrad, the other divides, so a round trip
 * returns the input up to rounding.
 */
namespace IXRITRA.Funktionen
{
    public class Mathe
    {
        public const double RadInGrad = 57.29577951308232;
        public static double BogenmaßZuGrad(double value)
        {
            return value * RadInGrad;
        }

        public static double GradZoBogenmaß(double value)
        {
            return value / RadInGrad;
        }
    }
}
