/*
 * Queries the Google Geocoding web service for an address built from street, house number and
 * place, and maps each returned result to a GeokoderErgebnis. The API key given to the constructor
 * is appended to the request URL; without a key no request is made and an empty list comes back.
 * Each result's address components are assigned by their first type, the Kreis falls back to the
 * place name, and a trailing ", Deutschland" is cut from the formatted address. The download and
 * JSON parsing run synchronously on the calling thread.
 */
using Newtonsoft.Json.Linq;

using System.Net;
using System.Web;

namespace IXRITRA.Funktionen.Geokodierer;

public class GoogleGeokodierer : IGsGeocoder {
    string Parameter { get; set; }

    public GoogleGeokodierer(string APIKey) {
        Parameter = APIKey;
    } // Geokodierer

    /// <summary>
    /// aktuell nur Deutschland
    /// </summary>
    /// <param name="Ortsname"></param>
    /// <param name="Straße"></param>
    /// <param name="Hausnummer"></param>
    /// <param name="Land"></param>
    /// <returns></returns>
    public List<GeokoderErgebnis> GetData(string Ortsname, string Straße = "", string Hausnummer = "", string Land = "DEU") {
        List<GeokoderErgebnis> lstGeokodierung = new List<GeokoderErgebnis>();

        if(string.IsNullOrWhiteSpace(Parameter))
            return lstGeokodierung;

        if(!Land.StartsWith(","))
            Land = "," + Land;

        // bestimme den Suchstring
        string searchstring = "";
        // The search text joins the non-empty parts in the order street, house number, place with
        // single spaces, e.g. ("Ort", "Weg", "5") gives "Weg 5 Ort" before URL encoding.
        if(Straße.Length > 0)
            searchstring = Straße;
        if(Hausnummer.Length > 0) {
            if(searchstring.Length > 0)
                searchstring += " " + Hausnummer;
            else
                searchstring = Hausnummer;
        } // if
        if(Ortsname.Length > 0) {
            if(searchstring.Length > 0)
                searchstring += " " + Ortsname;
            else
                searchstring = Ortsname;
        } // if
        // Only the search text is URL-encoded here; the key is appended as it stands.
        searchstring = HttpUtility.UrlEncode(searchstring);

        string apikey = Parameter;
        // language=de asks the service for German names, which is why the German country suffix is
        // stripped further down.
        string url = "https://maps.googleapis.com/maps/api/geocode/json?address=" + searchstring + "&sensor=false&language=de&key=" + apikey;

        using(WebClient client = new()) {
            string jsontext = System.Text.Encoding.UTF8.GetString(client.DownloadData(url));
            JObject json = JObject.Parse(jsontext);

            foreach(var item in json["results"]) {
                JToken components = item["address_components"];

                GeokoderErgebnis gp = new GeokoderErgebnis();
                gp.FormatierteAdresse = (string)item["formatted_address"];

                var location = item.SelectToken("geometry.location");
                if(location != null)
                    gp.Koordinate = new GeokoderKoordinate((float)location["lat"], (float)location["lng"]);

                foreach(JToken component in components) {
                    // Only the first entry of a component's types array decides the field, so
                    // components whose first type is not listed are ignored, and a later component
                    // of the same type overwrites an earlier one.
                    string tmp = component["types"].First.ToString();
                    switch(tmp) {
                        case "street_number":
                            gp.Hausnummer = component["long_name"].ToString();
                            break;
                        case "route":
                            gp.Straße = component["long_name"].ToString();
                            break;
                        case "locality":
                            gp.Ort = component["long_name"].ToString();
                            break;
                        case "postal_code":
                            gp.Postleitzahl = component["long_name"].ToString();
                            break;
                        case "sublocality":
                            gp.Ortsteil = component["long_name"].ToString();
                            break;
                        case "administrative_area_level_1":
                            gp.Bundesland = component["long_name"].ToString();
                            break;
                        case "administrative_area_level_2":
                            gp.Bezirk = component["long_name"].ToString();
                            break;
                        case "administrative_area_level_3":
                            gp.Kreis = component["long_name"].ToString();
                            break;
                    } // switch
                } // foreach

                // wenn der Kreisname nicht bestimmt wurde, ist der Ort der Name des Kreises
                if(string.IsNullOrWhiteSpace(gp.Kreis))
                    gp.Kreis = gp.Ort;

                if(!string.IsNullOrWhiteSpace(gp.FormatierteAdresse)) {
                    // ", Deutschland" is 13 characters (comma, space and 11 letters), so a text
                    // ending in it loses exactly those characters and keeps everything before the
                    // comma.
                    if(gp.FormatierteAdresse.EndsWith(", Deutschland"))
                        gp.FormatierteAdresse = gp.FormatierteAdresse.Remove(gp.FormatierteAdresse.Length - 13, 13);
                } // if

                lstGeokodierung.Add(gp);
            } // foreach
        } // using

        return lstGeokodierung;
    } // GetData
} // GoogleGeokodierer
