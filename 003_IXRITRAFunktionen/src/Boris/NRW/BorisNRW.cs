/*
 * Queries a remote land-value service over HTTP for standard land values (BRW) and property
 * reference values (IRW), finding the site by address, coordinates or parcel identifier. The
 * constructor fixes the lookup mode and search term, and the private URL builders embed the term
 * in a small GeoJSON Feature appended as the data query parameter. Each public method builds its
 * URL, downloads JSON through GsWebClient and parses it. The Exist methods only report whether
 * values exist, plus parcel details in parcel mode. The Get methods return entries narrowed to a
 * target year, falling back to neighbouring years, and sorted by value. WertermittlungsModus and
 * KoordinatenReferenzSystem are read at call time, so they may be set after construction.
 */
using IXRITRA.Funktionen.Boris.IRW;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
namespace IXRITRA.Funktionen.Boris.NRW
{
    public class BorisNRW : iBoris
    {
        bool KoordinatenSystem = false;
        /// <summary>
        /// Set once in the constructor; it selects the URL builder for every request and decides
        /// whether the Exist methods read the parcel details.
        /// </summary>
        eArtDesAbrufes _artDesAbrufes;

        /// <summary>
        /// Wird der Modus auf Wertermittlung gesetzt wird der letzte Wert vor dem Abfragejahr verwendet
        /// </summary>
        public bool WertermittlungsModus{get;set;}

        /// <summary>
        /// Prüft ob der Dienst prinzipiell BRW's vorhält
        /// </summary>
        public bool kannBRW => true;
        /// <summary>
        /// Prüft ob der Dienst prinzipiell IRW's vorhält
        /// </summary>
        public bool kannIRW => false;

        /// <summary>
        /// Inserted verbatim into every request. An empty or whitespace value makes each URL
        /// builder return null.
        /// </summary>
        private string _Suchbegriff = "";

        /// <summary>
        /// The %Service% placeholder is replaced by the upper-cased service name, so "brw" turns
        /// exists%Service%byLocation.json into existsBRWbyLocation.json, and the JSON request text
        /// is appended after data=.
        /// </summary>
        private readonly string urlExistByLocation = "https://www.gis-rest.nrw.de/borisplus/orderService/exists%Service%byLocation.json?data=";
        private readonly string urlGetByLocation = "https://www.gis-rest.nrw.de/borisplus/orderService/get%Service%byLocation.json?data=";

        /// <summary>
        /// The coordinate endpoints use a different path prefix than the address and parcel
        /// endpoints, so each lookup mode has its own pair of exist and get templates.
        /// </summary>
        private readonly string urlExistsByCoords = "https://www.gis-rest.nrw.de/grs/rest/borisplus/orderService/exists%Service%byCoords.json?data=";
        private readonly string urlGetByCoords = "https://www.gis-rest.nrw.de/grs/rest/borisplus/orderService/get%Service%byCoords.json?data=";

        private readonly string urlExistsByFlurstueck = "https://www.gis-rest.nrw.de/borisplus/orderService/exists%Service%byFlurstueck.json?data=";
        private readonly string urlGetByFlurstueck = "https://www.gis-rest.nrw.de/borisplus/orderService/get%Service%byFlurstueck.json?data=";


        /// <summary>
        /// Sent as the crs name in coordinate requests only, and read when the URL is built.
        /// </summary>
        public string KoordinatenReferenzSystem { get; set; } = "EPSG:25832";

        public BorisNRW(eArtDesAbrufes artDesAbrufes, string Suchbegriff)
        {
            _artDesAbrufes = artDesAbrufes;
            _Suchbegriff =Suchbegriff;
        }

        /// <summary>
        /// Dispatches on the lookup mode. Any other enum value yields null, which the Exist methods
        /// pass on to the download; a failure there ends in their catch block.
        /// </summary>
        private Uri GetExistUrl(string Service)
        {
            switch (_artDesAbrufes)
            {
                case eArtDesAbrufes.Koordinaten:
                    return GetExistUrlKoordinate(Service);
                case eArtDesAbrufes.Adresse:
                    return GetExistUrlAdresse(Service);
                case eArtDesAbrufes.Flurstueckskennzeichen:
                    return GetExistUrlFlurstueckskennzeichen(Service);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The term goes into the JSON text as is: a term X gives
        /// {"type":"Feature","properties":{"flurstueck":"X"}}.
        /// </summary>
        private Uri GetExistUrlFlurstueckskennzeichen(string Service)
        {
            if (!string.IsNullOrWhiteSpace(_Suchbegriff))
            {
                string strSend = "{\"type\":\"Feature\",\"properties\":{\"flurstueck\":\"" + _Suchbegriff + "\"}}";
                return new Uri(urlExistsByFlurstueck.Replace("%Service%", Service.ToUpper()) + strSend);
            }
            return null;
        }

        /// <summary>
        /// Same shape as the parcel request, but the term is sent as the adresse property.
        /// </summary>
        private Uri GetExistUrlAdresse(string Service)
        {
            if (!string.IsNullOrWhiteSpace(_Suchbegriff))
            {
                string strSend = "{\"type\":\"Feature\",\"properties\":{\"adresse\":\"" + _Suchbegriff + "\"}}";
                return new Uri(urlExistByLocation.Replace("%Service%", Service.ToUpper()) + strSend);
            }
            return null;
        }

        /// <summary>
        /// The same Feature in percent-encoded form, with a Point geometry and a crs name. The
        /// search term lands between the encoded brackets, so it must already be a comma-separated
        /// pair: "1,2" gives coordinates [1,2].
        /// </summary>
        private Uri GetExistUrlKoordinate(string Service)
        {
            if (!string.IsNullOrWhiteSpace(_Suchbegriff))
            {
                string strSend = "%7b%22type%22:%22Feature%22,%22geometry%22:%7b%22type%22:%22Point%22,%22coordinates%22:%5b" + _Suchbegriff + "%5d%7d,%22crs%22:%7b%22type%22:%22name%22,%22properties%22:%7b%22name%22:%22" + KoordinatenReferenzSystem + "%22%7d%7d%7d";
                return new Uri(urlExistsByCoords.Replace("%Service%", Service.ToUpper()) + strSend);
            }
            return null;
        }
        /// <summary>
        /// Builds the same encoded point as GetExistUrlKoordinate, so the exist and get requests
        /// describe one location; only the template differs.
        /// </summary>
        private Uri GetDataUrlKoordinate(string Service)
        {
            if (!string.IsNullOrWhiteSpace(_Suchbegriff))
            {
                string strSend = "%7b%22type%22:%22Feature%22,%22geometry%22:%7b%22type%22:%22Point%22,%22coordinates%22:%5b" + _Suchbegriff + "%5d%7d,%22crs%22:%7b%22type%22:%22name%22,%22properties%22:%7b%22name%22:%22" + KoordinatenReferenzSystem + "%22%7d%7d%7d";
                return new Uri(urlGetByCoords.Replace("%Service%", Service.ToUpper()) + strSend);
            }
            return null;
        }
        private Uri GetDataUrlLocation(string Service)
        {
            if (!string.IsNullOrWhiteSpace(_Suchbegriff))
            {
                string strSend = "{\"type\":\"Feature\",\"properties\":{\"adresse\":\"" + _Suchbegriff + "\"}}";
                return new Uri(urlGetByLocation.Replace("%Service%", Service.ToUpper()) + strSend);
            }
            return null;
        }
        private Uri GetDataUrlFlurstueckskennzeichen(string Service)
        {
            if (!string.IsNullOrWhiteSpace(_Suchbegriff))
            {
                string strSend = "{\"type\":\"Feature\",\"properties\":{\"flurstueck\":\"" + _Suchbegriff + "\"}}";
                return new Uri(urlGetByFlurstueck.Replace("%Service%", Service.ToUpper()) + strSend);
            }
            return null;
        }


        /// <summary>
        /// Chooses the data URL builder by lookup mode with the fixed service name BRW. Modes
        /// without a case give null.
        /// </summary>
        private Uri GetBRWDataUrl()
        {
            switch (_artDesAbrufes)
            {
                case eArtDesAbrufes.Adresse:
                    return GetDataUrlLocation("BRW");
                case eArtDesAbrufes.Koordinaten:
                    return GetDataUrlKoordinate("BRW");
                case eArtDesAbrufes.Flurstueckskennzeichen:
                    return GetDataUrlFlurstueckskennzeichen("BRW");

                default:
                    return null;
            }
        }
        /// <summary>
        /// Counterpart of GetBRWDataUrl for the service name IRW.
        /// </summary>
        private Uri GetIRWDataUrl()
        {
            switch (_artDesAbrufes)
            {
                case eArtDesAbrufes.Adresse:
                    return GetDataUrlLocation("IRW");
                case eArtDesAbrufes.Koordinaten:
                    return GetDataUrlKoordinate("IRW");
                case eArtDesAbrufes.Flurstueckskennzeichen:
                    return GetDataUrlFlurstueckskennzeichen("IRW");
                default:
                    return null;
            }
        }


        /// <summary>
        /// Downloads the IRW features and keeps their properties, then picks one year by matching
        /// the end of stag against "." plus the year; Jahr 2022 matches "01.01.2022". In valuation
        /// mode 2023 is tried first, otherwise the search starts at 2022, then falls back to 2021.
        /// The first non-empty match wins, sorted descending by imrw compared as text, and the
        /// result is empty if no year matches. There is no catch here, so download and parse errors
        /// reach the caller.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Boris.IRW.Properties>> GetImmobilienrichtwerte(int Jahr)
        {
            List<Boris.IRW.Properties> lstData = new List<Properties>();
            List<Boris.IRW.Properties> lstIrw = new List<Properties>();
#pragma warning disable S5443 // Make sure publicly writable directories are used safely here.
            using (GsWebClient wc = new GsWebClient())
            {
                var URL = GetIRWDataUrl();
                var json = await wc.DownloadStringTaskAsync(URL);
                // System.Text.Json matches names case-sensitively by default, so the model
                // property names must equal the JSON keys exactly.
                var data = JsonSerializer.Deserialize<IrwErgebnis>(json);
                lstData.AddRange(data.features.Select(x => x.properties).ToList());
                if (WertermittlungsModus)
                {
                    int AbfrageJahr = Jahr + 1;
                    lstIrw = lstData.Where(x => x.stag.EndsWith(string.Format(".{0}", AbfrageJahr))).OrderByDescending(x => x.imrw).ToList();
                }
                // Also reached when valuation mode is off, because lstIrw is then still the empty
                // list it started as.
                if (!lstIrw.Any())
                {
                    lstIrw = lstData.Where(x => x.stag.EndsWith(string.Format(".{0}", Jahr))).OrderByDescending(x => x.imrw).ToList();
                }
                if (!lstIrw.Any())
                {
                    lstIrw = lstData.Where(x => x.stag.EndsWith(string.Format(".{0}", Jahr - 1))).OrderByDescending(x => x.imrw).ToList();
                }
            }
#pragma warning restore S5443 // Make sure publicly writable directories are used safely here.

            return lstIrw;
        }

        /// <summary>
        /// Year -1 disables the year filter in the overload, so every entry comes back.
        /// </summary>
        public async System.Threading.Tasks.Task<List<BRWErgebnis>> GetBodenRichtwerte()
        {
            return await GetBodenRichtwerte(-1);
        }

        /// <summary>
        /// Parses each feature's properties into a BRWErgebnis, then narrows the list by year when
        /// Jahr is positive. Callers must handle three outcomes: a filled list, null for a blank
        /// response, and an empty list after any exception.
        /// </summary>
        public async System.Threading.Tasks.Task<List<BRWErgebnis>> GetBodenRichtwerte(int Jahr)
        {
            List<BRWErgebnis> lst = new List<BRWErgebnis>();
            try
            {
                List<BRWErgebnis> lstData = new List<BRWErgebnis>();
#pragma warning disable S5443 // Make sure publicly writable directories are used safely here.
                using (GsWebClient wc = new GsWebClient())
                {
                    var URL = GetBRWDataUrl();
                    var json = await wc.DownloadStringTaskAsync(URL);
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        // If the response has no features token, the loop below throws and the
                        // catch returns an empty list.
                        JToken dynJson = (JToken)Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                        foreach (var item in dynJson.SelectToken("features"))
                        {
                            var m_item = item.SelectToken("properties");
                            string str_brw = Convert.ToString(m_item.SelectToken("brw"));
                            decimal tmp;
                            // A missing or unparsable brw leaves tmp at 0, so the entry is kept
                            // with value 0. Parsing uses the current culture.
                            decimal.TryParse(str_brw, out tmp);

                            BRWErgebnis brw = new BRWErgebnis();
                            brw.Adresse = Convert.ToString(m_item.SelectToken("geocoding.text"));
                            brw.Bodenrichtwert = tmp;
                            // The explicit cast throws when stag is missing or is not a date. The
                            // catch then discards every entry collected so far and returns an
                            // empty list.
                            brw.Stand = (DateTime)m_item.SelectToken("stag");
                            brw.Entwicklungszustand = BorisFactory.GetEntwicklungszustandByENTW(Convert.ToString(m_item.SelectToken("entw")));
                            brw.Nutzungsart = BorisFactory.GetNutzungsartByNUTA(Convert.ToString(m_item.SelectToken("nuta")));
                            brw.Nutzungsart2 = BorisFactory.GetNutzungsartByERGNUTA(Convert.ToString(m_item.SelectToken("ergnuta")));
                            brw.Geschosszahl = Convert.ToString(m_item.SelectToken("gez"));
                            // A missing token converts to an empty string, so the value stays
                            // unset and the entry is still kept.
                            if (decimal.TryParse(Convert.ToString(m_item.SelectToken("gfz")), out decimal gfz))
                            {
                                brw.GFZ = gfz;
                            }
                            if (decimal.TryParse(Convert.ToString(m_item.SelectToken("grz")), out decimal grz))
                            {
                                brw.GRZ = grz;
                            }
                            lstData.Add(brw);
                        }
                        // Example in valuation mode with Jahr 2022: entries whose Stand year is
                        // 2023 are taken; if none, 2022; if none, 2021. Without valuation mode the
                        // search starts at 2022. Each pick is sorted by Bodenrichtwert, highest
                        // first.
                        if (Jahr > 0)
                        {
                            List<BRWErgebnis> lstFiltered = new List<BRWErgebnis>();
                            if (WertermittlungsModus)
                            {
                                int AbfrageJahr = Jahr + 1;
                                lstFiltered = lstData.Where(x => x.Stand.Year == AbfrageJahr).OrderByDescending(x => x.Bodenrichtwert).ToList();
                            }
                            if (!lstFiltered.Any())
                            {
                                lstFiltered = lstData.Where(x => x.Stand.Year == Jahr).OrderByDescending(x => x.Bodenrichtwert).ToList();
                            }
                            if (!lstFiltered.Any())
                            {
                                lstFiltered = lstData.Where(x => x.Stand.Year == Jahr - 1).OrderByDescending(x => x.Bodenrichtwert).ToList();
                            }
                            lst.AddRange(lstFiltered);
                        }
                        else
                        {
                            // Without a year filter the newest year comes first, then the highest
                            // value within each year.
                            lst.AddRange(lstData.OrderByDescending(x => x.Stand.Year).ThenByDescending(x => x.Bodenrichtwert).ToList());
                        }
                    }
                    else
                    {
                        // Leaves from inside the try, so a blank response gives null rather than
                        // the empty list of the failure path.
                        return null;
                    }
                }
#pragma warning restore S5443 // Make sure publicly writable directories are used safely here.
            }
            catch (Exception eX)
            {
                return new List<BRWErgebnis>();
            }
            return lst;
        }
        /// <summary>
        /// Asks the exists endpoint about BRW. The answer is true only when properties.exists is
        /// present and true. A blank body or a missing flag gives false.
        /// </summary>
        public async System.Threading.Tasks.Task<ExistAntwort> ExistBRW()
        {
            try
            {
                ExistAntwort Rückgabe = new ExistAntwort();
#pragma warning disable S5443 // Make sure publicly writable directories are used safely here.
                using (GsWebClient wc = new GsWebClient())
                {
                    var URL = GetExistUrl("BRW");
                    var json = await wc.DownloadStringTaskAsync(URL);
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        JToken dynJson = (JToken)Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                        var data = dynJson.SelectToken("properties.exists");
                        if (data != null)
                        {
                            var fData = data.Value<bool>();
                            if (fData)
                            {
                                Rückgabe.exists = true;
                                if (_artDesAbrufes == eArtDesAbrufes.Flurstueckskennzeichen)
                                {
                                    // In parcel mode every geocoding field must be present. A
                                    // missing one makes Value throw, and the catch then returns a
                                    // default ExistAntwort, dropping exists = true.
                                    Rückgabe.kennzeichen = dynJson.SelectToken("geocoding.kennzeichen").Value<string>();
                                    Rückgabe.gemarkung = dynJson.SelectToken("geocoding.gemarkung").Value<string>();
                                    Rückgabe.gemarkungsnummer = dynJson.SelectToken("geocoding.gemarkungsnummer").Value<int>();
                                    Rückgabe.flur = dynJson.SelectToken("geocoding.flur").Value<int>();
                                    Rückgabe.nenner = dynJson.SelectToken("geocoding.nenner").Value<int>();
                                    Rückgabe.zaehler = dynJson.SelectToken("geocoding.zaehler").Value<int>();
                                    // PointD gets coordinates[1] first and 32000000 plus
                                    // coordinates[0] second: [350000, 5650000] gives (5650000,
                                    // 32350000).
                                    Rückgabe.coordinates = new PointD(dynJson.SelectToken("geocoding.geometry.coordinates")[1].Value<decimal>(), (32000000m + dynJson.SelectToken("geocoding.geometry.coordinates")[0].Value<decimal>()));
                                }

                            }
                            else
                            {
                                Rückgabe.exists = false;
                            }

                        }
                        else
                        {
                            Rückgabe.exists = false;
                        }
                    }
                    else
                    {
                        Rückgabe.exists = false;
                    }
                }
#pragma warning restore S5443 // Make sure publicly writable directories are used safely here.
                return Rückgabe;
            }
            catch (Exception eX)
            {
                // Any failure, including a null URL or invalid JSON, yields a new ExistAntwort
                // with its default values.
                return new ExistAntwort();
            }
        }

        /// <summary>
        /// Runs the same steps as ExistBRW against the IRW endpoint, including the parcel fields
        /// and the swapped, offset point, so a change to one should be mirrored in the other.
        /// </summary>
        public async System.Threading.Tasks.Task<ExistAntwort> ExistIRW()
        {
            try
            {
                ExistAntwort Rückgabe = new ExistAntwort();
#pragma warning disable S5443 // Make sure publicly writable directories are used safely here.
                using (GsWebClient wc = new GsWebClient())
                {
                    var URL = GetExistUrl("IRW");
                    var json = await wc.DownloadStringTaskAsync(URL);
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        JToken dynJson = (JToken)Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                        var data = dynJson.SelectToken("properties.exists");
                        if (data != null)
                        {
                            var fData = data.Value<bool>();
                            if (fData)
                            {
                                Rückgabe.exists = true;
                                if (_artDesAbrufes == eArtDesAbrufes.Flurstueckskennzeichen)
                                {
                                    Rückgabe.kennzeichen = dynJson.SelectToken("geocoding.kennzeichen").Value<string>();
                                    Rückgabe.gemarkung = dynJson.SelectToken("geocoding.gemarkung").Value<string>();
                                    Rückgabe.gemarkungsnummer = dynJson.SelectToken("geocoding.gemarkungsnummer").Value<int>();
                                    Rückgabe.flur = dynJson.SelectToken("geocoding.flur").Value<int>();
                                    Rückgabe.nenner = dynJson.SelectToken("geocoding.nenner").Value<int>();
                                    Rückgabe.zaehler = dynJson.SelectToken("geocoding.zaehler").Value<int>();
                                    Rückgabe.coordinates = new PointD(dynJson.SelectToken("geocoding.geometry.coordinates")[1].Value<decimal>(), (32000000m + dynJson.SelectToken("geocoding.geometry.coordinates")[0].Value<decimal>()));
                                }

                            }
                            else
                            {
                                Rückgabe.exists = false;
                            }

                        }
                        else
                        {
                            Rückgabe.exists = false;
                        }
                    }
                    else
                    {
                        Rückgabe.exists = false;
                    }
                }
#pragma warning restore S5443 // Make sure publicly writable directories are used safely here.
                return Rückgabe;
            }
            catch (Exception eX)
            {
                // As in ExistBRW, every exception collapses to a default ExistAntwort, so a failed
                // request cannot be told apart from a default answer.
                return new ExistAntwort();
            }
        }
    }
}
