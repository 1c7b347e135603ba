/*
 * Event arguments that carry a single float reading, set once in the constructor and read-only
 * afterwards.
 */
using System;
namespace GEOWertWF.Klassen.Leica.Disto
{
    public class DistValueEventHandler : EventArgs
    {
        public float value { get; }
        // Constructor.
        public DistValueEventHandler(float value)
        {
            this.value = value;
        }
    }
}
