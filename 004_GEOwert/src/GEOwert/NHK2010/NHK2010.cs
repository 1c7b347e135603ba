using System.Collections.Generic;

namespace GEOwert.NHK2010
{
    /// <summary>
    /// The NHK 2010 data: building catalogue and modernisation tables. No catalogue ships with
    /// the program, so both start empty.
    /// </summary>
    public class NHK2010
    {
        public static NHK2010 Instanz { get; set; }

        public List<NHK2010KatalogGebaude> Gebäudekatalog { get; set; } = new List<NHK2010KatalogGebaude>();

        public NHK2010Modernisierung Modernisierung { get; set; } = new NHK2010Modernisierung();
    }
}
