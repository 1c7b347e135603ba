/*
 * Bounding box of a geocoding hit: a geometry type name and coordinates nested three lists deep.
 */
using System.Collections.Generic;

namespace IXRITRA.Funktionen.Boris.IRW
{
    public class Bbox
    {
        public string type { get; set; }
        public List<List<List<double>>> coordinates { get; set; }
    }
}
