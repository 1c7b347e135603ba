/*
 * Exposes one shared consumer price index object as a static field for the whole application.
 */
using IXRITRA.Funktionen;
using Serilog;

namespace GEOwert.VerbraucherpreisIndex
{
    public class VerbraucherpreisIndex
    {
        public static IXRITRA.Funktionen.Destatis.VerbraucherpreisIndex.VerbraucherpreisIndex Instanz = new IXRITRA.Funktionen.Destatis.VerbraucherpreisIndex.VerbraucherpreisIndex();
    }
}
