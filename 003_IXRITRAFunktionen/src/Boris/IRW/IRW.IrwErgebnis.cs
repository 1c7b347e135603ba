/*
 * Root of the IRW JSON response that BorisNRW deserializes: a type, the list of features and the
 * geocoding block.
 */
using System.Collections.Generic;

namespace IXRITRA.Funktionen.Boris.IRW
{
    public class IrwErgebnis
    {
        public string type { get; set; }
        public List<Feature> features { get; set; }
        public Geocoding geocoding { get; set; }
    }
}
