using System.Collections.Generic;

namespace IXRITRA.Druck
{
    /// <summary>
    /// An object the report engine prints: values of named placeholders and named sub-tables.
    /// The engine itself is not part of this program.
    /// </summary>
    public interface iDruckObjekt
    {
        /// <summary>
        /// Text for the placeholder; null when the object does not know it.
        /// </summary>
        string GetVariablenErgebnis(string Variable);

        /// <summary>
        /// Rows of the named table; null when the object has no such table.
        /// </summary>
        IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName);
    }

    /// <summary>
    /// Marks an object that is printed as one row of a table.
    /// </summary>
    public interface iDruckObjektTabellenZeile
    {
    }
}
