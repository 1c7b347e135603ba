/*
 * Chooses a land-value service client from the first two characters of a parcel identifier and
 * turns short land-value codes into German display texts. GetBorisSystem inspects the prefix and
 * builds the NRW or BW implementation, returning null for any other prefix. The three lookup
 * methods are independent mappings that echo unknown codes back unchanged, so callers can always
 * display their result. BRWErgebnis holds one land-value result and builds its descriptive label
 * from whichever optional text parts are filled.
 */
using IXRITRA.Funktionen.Boris.NRW;
using Serilog;
using Serilog.Events;
using System;
using IXRITRA.Logging;
using IXRITRA.Funktionen.Boris.BW;

namespace IXRITRA.Funktionen.Boris;

public class BorisFactory
{

    /// <summary>
    /// Selects the implementation by prefix: an identifier starting with "05" gives a BorisNRW
    /// queried by identifier, and one starting with "08" gives a BorisBW. Any other prefix yields
    /// null, so callers must check the result before use.
    /// </summary>
    public static iBoris GetBorisSystem(String flstKennzeichen)
    {
        var log = Serilog.Log.ForContext<BorisFactory>();
        log.TraceStart("GetBorisSystem");
        log.Information("FlstKennzeichen " + flstKennzeichen);

        // Substring(0, 2) throws on a null identifier and on one shorter than two characters,
        // before any prefix is compared.
        switch (flstKennzeichen.Substring(0, 2))
        {
            case "05":
                log.Information("gefunden: BORIS NRW");
                return new BorisNRW(eArtDesAbrufes.Flurstueckskennzeichen, flstKennzeichen);
            case "08":
                log.Information("gefunden: Baden-Würtemberg");
                return new BorisBW(flstKennzeichen);
        }
        return null;
    }

    /// <summary>
    /// Matches development-state codes exactly and case-sensitively, so "b" is not matched; unknown
    /// codes and null come back as given.
    /// </summary>
    public static String GetEntwicklungszustandByENTW(string entw)
    {
        switch (entw)
        {
            case "B": return "Baureifes Land";
            case "R": return "Rohbauland";
            case "E": return "Bauerwartungsland";
            case "LF": return "Fläche der Land- und Forstwirtschaft";
            case "SF": return "Sonstige Fläche";

        }
        return entw;
    }

    /// <summary>
    /// Lower-cases the code first, so "EFH", "Efh" and "efh" all give the same text; null stays
    /// null through ?. and falls to the default branch.
    /// </summary>
    public static string GetNutzungsartByERGNUTA(string ergnuta)
    {
        switch (ergnuta?.ToLower())
        {
            case "efh":
                return "Ein- und Zweifamilienhäuser";
            case "mfh":
                return "Mehrfamilienhäuser";
            case "sow":
                return "Sozialer Mietwohnungsbau";
            case "wgh":
                return "Wohn- und Geschäftshäuser";
            case "gh":
                return "Geschäftshäuser";
            case "bgh":
                return "Büro- und Geschäftshäuser";
            case "bh":
                return "Bürohäuser";
            case "pl":
                return "Produktion und Logistik";
            case "wo":
                return "Wochenendhäuser";
            case "gd":
                return "Handel und dienstleistungsorientiertes Gewerbe";
            case "feh":
                return "Ferienhäuser";
            case "fzt":
                return "Freizeit und Touristik";
            case "lad":
                return "Läden (eingeschossig), nicht großflächiger Einzelhandel";
            case "ekz":
                return "Einkaufszentren, großflächiger Einzelhandel";
            case "mes":
                return "Messen, Ausstellungen, Kongresse, Großveranstaltungen aller Art";
            case "bi":
                return "Bildungseinrichtungen";
            case "med":
                return "Gesundheitseinrichtungen";
            case "haf":
                return "Hafen";
            case "gar":
                return "Garagen, Stellplatzanlagen, Parkhäuser";
            case "mil":
                return "Militär";
            case "lp":
                return "landwirtschaftliche Produktion";
            case "ee":
                return "Bauflächen für Energieerzeugung\t";
            case "snd":
                return "Abbauland von Sand und Kies";
            case "koh":
                return "Abbauland von Kohle";
            case "asb":
                return "Außenbereich";
            case "ed":
                return "Einzel-/Doppelhäuser";
            case "eh":
                return "freist. Ein-/Zweifamilienhaus";
            case "dh":
                return "Doppelhaushälfte";
            case "rh":
                return "Reihenhaus";
            case "rm":
                return "Reihenmittelhaus";
            case "re":
                return "Reihenendhaus";
            // Unknown codes return the original input with its original casing, not the
            // lower-cased form used for matching.
            default:
                return ergnuta;
        }
    }

    /// <summary>
    /// Matches land-use codes exactly and case-sensitively; a code such as "wa" is not found and
    /// comes back unchanged.
    /// </summary>
    public static String GetNutzungsartByNUTA(string nuta)
    {
        switch (nuta)
        {
            case "W":
                return "Wohnbaufläche";
            case "WS":
                return "Kleinsiedlungsgebiete";
            case "WR":
                return "reine Wohngebiete";
            case "WA":
                return "allgemeine Wohngebiete";
            case "WB":
                return "besondere Wohngebiete";
            case "M":
                return "gemischte Bauflächen";
            case "MK":
                return "Kerngebiete";
            case "MD":
                return "Dorfgebiete";
            case "MI":
                return "Mischgebiet";
            case "G":
                return "gewerbliche Bauflächen";
            case "GE":
                return "Gewerbegebiete";
            case "GI":
                return "Industriegebiete";
            case "S":
                return "Sonderbauflächen";
            case "SE":
                return "Sondergebiet für Erholung";
            case "SO":
                return "sonstige Sondergebiete";
            case "GB":
                return " Baufläche für Gemeinbedarf";
            case "LW":
                return "landwirtschaftliche Fläche";
            case "A":
                return "Acker";
            case "GR":
                return "Grünland";
            case "EGA":
                return "Erwerbsgartenanbaufläche";
            case "SK":
                return "Anbaufläche für Sonderkulturen";
            case "WG":
                return "Weingarten";
            case "KUP":
                return "Kurzumtriebsplantagen/Agroforst";
            case "UN":
                return "Unland, Geringstland, Bergweide, Moor";
            case "F":
                return "forstwirtschaftliche Fläche";
            case "PG":
                return "private Grünfläche";
            case "KGA":
                return "Kleingartenfläche";
            case "FGA":
                return "Freizeitgartenfläche";
            case "CA":
                return "Campingplatz";
            case "SPO":
                return "Sportfläche (u.a. Golfplatz)";
            case "SG":
                return "sonstige private Fläche";
            case "FH":
                return "Friedhof";
            case "WF":
                return "Wasserfläche";
            case "FP":
                return "Flughäfen, Flugplätze usw.";
            case "PP":
                return "private Parkplätze, Stellplatzfläche";
            case "LG":
                return "Lagerfläche";
            case "AB":
                return "Abbauland";
            case "GF":
                return "Gemeinbedarfsfläche (kein Bauland)";
            case "SN":
                return "Sondernutzungsfläche";
        }
        return nuta;
    }

}

/// <summary>
/// One land-value result: the value as a decimal, its reference date, and optional text parts that
/// feed the combined label.
/// </summary>
public class BRWErgebnis
{
    public Decimal Bodenrichtwert { get; set; }
    public System.DateTime Stand { get; set; }

    /// <summary>
    /// Built on every read and never stored, so changes to the parts show up immediately.
    /// </summary>
    public String ZusammengesetzteBezeichnung
    {
        get
        {
            // Starts with the year of Stand and one space, and each filled part adds its own
            // leading space. So Entwicklungszustand "Baureifes Land" with Nutzungsart
            // "Wohnbaufläche" gives the year, two spaces, then "Baureifes Land, Wohnbaufläche".
            var Bezeichnung = Stand.Year.ToString() + " ";
            if (!String.IsNullOrWhiteSpace(Entwicklungszustand))
            {
                Bezeichnung += " " + Entwicklungszustand;
                // The comma is added only when both development state and use type are present, so
                // no comma dangles at the end.
                if (!String.IsNullOrWhiteSpace(Nutzungsart))
                {
                    Bezeichnung += ",";
                }
            }
            if (!String.IsNullOrWhiteSpace(Nutzungsart))
            {
                Bezeichnung += " " + Nutzungsart;
            }
            if (!String.IsNullOrWhiteSpace(Nutzungsart2))
            {
                Bezeichnung += " " + Nutzungsart2;
            }
            if (!String.IsNullOrWhiteSpace(Geschosszahl))
            {
                Bezeichnung += " " + Geschosszahl;
            }
            return Bezeichnung;
        }
    }

    /// <summary>
    /// Formats Bodenrichtwert with the "C" currency specifier, which follows the current thread
    /// culture.
    /// </summary>
    public override string ToString()
    {
        return this.ZusammengesetzteBezeichnung + " " + this.Bodenrichtwert.ToString("C");
    }

    /// <summary>
    /// Text parts default to empty strings, so the whitespace checks in the label skip any unset
    /// part.
    /// </summary>
    public String Entwicklungszustand { get; set; } = "";

    public String Nutzungsart { get; set; } = "";
    public String Nutzungsart2 { get; set; } = "";

    public String Geschosszahl { get; set; } = "";

    /// <summary>
    /// GFZ and GRZ start at -1 rather than 0 when never assigned.
    /// </summary>
    public decimal GFZ { get; set; } = -1M;

    public decimal GRZ { get; set; } = -1M;

    public String Adresse { get; set; } = "";
}
