using System;

namespace GEOWertWF.Klassen
{
    /// <summary>
    /// Short tone as acoustic confirmation, e.g. after a reading or a sent project.
    /// </summary>
    public static class Beeper
    {
        public static void Beep()
        {
            Console.Write("\a");
        }
    }
}
