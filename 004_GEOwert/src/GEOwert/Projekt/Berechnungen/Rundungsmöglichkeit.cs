namespace GEOwert.Projekt.Berechnungen
{
    /// <summary>
    /// Rounds results to a step (100, 500, 1000, 10000 or 100000), half away from zero.
    /// </summary>
    public class Rundungsmöglichkeit
    {
        private readonly int _Stufe;

        public Rundungsmöglichkeit(int Stufe)
        {
            _Stufe = Stufe;
        }

        /// <summary>
        /// E.g. step 500: 123250 gives 123500, 123249 gives 123000.
        /// </summary>
        public decimal Berechnen(decimal Wert)
        {
            return System.Math.Round(Wert / _Stufe, System.MidpointRounding.AwayFromZero) * _Stufe;
        }
    }
}
