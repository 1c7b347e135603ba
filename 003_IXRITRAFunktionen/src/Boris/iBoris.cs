/*
 * Common contract for land-value sources: capability flags, a valuation-mode switch, land-value
 * queries with or without a year, property-value queries and existence checks.
 */
using IXRITRA.Funktionen.Boris.IRW;

namespace IXRITRA.Funktionen.Boris;

public interface iBoris
{
    bool kannBRW { get; }
    bool kannIRW { get; }

    bool WertermittlungsModus { get; set; }

    Task<List<BRWErgebnis>?> GetBodenRichtwerte();
    Task<List<BRWErgebnis>?> GetBodenRichtwerte(int Jahr);

    Task<List<Properties>?> GetImmobilienrichtwerte(int Jahr);

    Task<ExistAntwort> ExistBRW();
    Task<ExistAntwort> ExistIRW();
}
