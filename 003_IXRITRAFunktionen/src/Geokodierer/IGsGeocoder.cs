/*
 * Returns geocoding results for a place name and an optional street and house number, with the
 * country defaulting to DEU.
 */
using IXRITRA.Funktionen.Boris;

namespace IXRITRA.Funktionen.Geokodierer;

public interface IGsGeocoder
{
    List<GeokoderErgebnis>? GetData(string Ortsname, string Straße = "", string Hausnummer = "", string Land = "DEU");
}
