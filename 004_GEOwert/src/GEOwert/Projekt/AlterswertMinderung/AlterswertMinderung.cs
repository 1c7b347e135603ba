namespace GEOwert.Projekt.AlterswertMinderung
{
    public enum eAlterswertMinderungVerfahren
    {
        Linear
    }

    public static class AlterswertMinderung
    {
        /// <summary>
        /// Share of the value left after ageing: linear, 1 − Alter/GND, e.g. GND 80 and age 20 give
        /// 0.75; never below 0; 1 without a GND.
        /// </summary>
        public static double Berechne(eAlterswertMinderungVerfahren Verfahren, int GND, int Alter)
        {
            if (GND <= 0)
                return 1;
            return System.Math.Max(0, 1 - (double)Alter / GND);
        }
    }
}
