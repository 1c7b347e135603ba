/*
 * Data holders for one geocoding hit: the address parts as strings, a formatted address and an
 * optional coordinate, which GoogleGeokodierer fills with latitude in X and longitude in Y.
 */
namespace IXRITRA.Funktionen.Geokodierer;

public class GeokoderErgebnis {
    public string Bundesland { get; set; }
    public string Bezirk { get; set; }
    public string Kreis { get; set; }
    public string Ort { get; set; }
    public string Straße { get; set; }
    public string Hausnummer { get; set; }
    public string Postleitzahl { get; set; }
    public string Ortsteil { get; set; }
    public string FormatierteAdresse { get; set; }
    public GeokoderKoordinate Koordinate { get; set; }

    public GeokoderErgebnis() {
    } // Constructor
} // GeokoderErgebnis

public class GeokoderKoordinate {
    public GeokoderKoordinate() {
    } // Constructor

    public GeokoderKoordinate(float x, float y) {
        X = x;
        Y = y;
    } // Constructor

    public float X { get; set; }
    public float Y { get; set; }
} // GeokoderKoordinate
