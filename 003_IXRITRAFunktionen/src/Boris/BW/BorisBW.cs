/*
 * Fetches land values for one parcel identifier from the REST service at a fixed URL and maps each
 * sub-area of the JSON reply to a BRWErgebnis. GetBodenRichtwerte picks how many and which years
 * to request, and every request goes through GetBodenRichtwerteINTERN. An empty list means no data
 * and null means a hard failure. Property values are not supported by this source.
 */
using System.Net;
using System.Text.Json;
using IXRITRA.Funktionen.Boris.IRW;
using IXRITRA.Logging;
using Serilog;

namespace IXRITRA.Funktionen.Boris.BW;

public class BorisBW : iBoris
{

    /// <summary>
    /// The placeholders {flst} and {jahr} are filled by plain string replacement when each request
    /// URL is built.
    /// </summary>
    private const string constUrl = @"https://www.gutachterausschuesse-bw.de/borisbw-gstb-rest/v1/flurstueck/{flst}/{jahr}";

    private ILogger logger = Serilog.Log.ForContext<BorisBW>();

    private string _flstkennzeichen = "";

    public BorisBW(string flstkennzeichen)
    {
        _flstkennzeichen = flstkennzeichen;   // 123456001899-00
    }


    /// <summary>
    /// The capability flags and both Exist answers are constants, and no request is made to produce
    /// them.
    /// </summary>
    public bool kannBRW => true;
    public bool kannIRW => false;

    public bool WertermittlungsModus { get; set; }

    public Task<ExistAntwort> ExistBRW() => Task.FromResult(new ExistAntwort { exists = true });
    public Task<ExistAntwort> ExistIRW() => Task.FromResult(new ExistAntwort { exists = false });

    public async Task<List<BRWErgebnis>> GetBodenRichtwerte()
    {
        // The value -1 asks for the latest year that has data.
        return await GetBodenRichtwerte(-1);
    }

    public async Task<List<BRWErgebnis>> GetBodenRichtwerte(int Jahr)
    {
        logger.TraceStart("GetBodenRichtwerte");
        logger.Information("für das Jahr {0}", Jahr);

        // For example, in 2025 the loop requests 2025, then 2024 if that list was empty, and so
        // on. It stops at the first non-empty list, at the first null (hard failure), or after the
        // request for 1900. It can therefore return null or an empty list.
        if (Jahr == -1)
        {
            var jetzt = DateTime.Now.Year;
            List<BRWErgebnis>? daten = null;
            do
            {
                daten = await GetBodenRichtwerteINTERN(jetzt);
                jetzt--;
            } while (daten != null
                     && daten.Any() == false
                     && jetzt >= 1900);

            return daten;
        }
        else
        {
            // In valuation mode up to three requests are made: the year, the same year again, then
            // the year before. For Jahr 2024 that is 2024, 2024, 2023.
            if (WertermittlungsModus)
            {
                //Wertermittlung
                var erg = await GetBodenRichtwerteINTERN(Jahr);

                if (erg == null || erg.Any() == false)
                {
                    //nochmal versuchen
                    erg = await GetBodenRichtwerteINTERN(Jahr);
                }

                if (erg == null || erg.Any() == false)
                {
                    //ansonsten den vorherigen anwenden
                    erg = await GetBodenRichtwerteINTERN(Jahr - 1);
                }

                // Null becomes an empty list only in valuation mode; the normal path below passes
                // a null straight through.
                return erg ?? new List<BRWErgebnis>();

            }
            else
            {
                //normaler Abruf
                return await GetBodenRichtwerteINTERN(Jahr);
            }
        }

    }

    /// <summary>
    /// Returns an empty list when the parcel or year has no data, including on HTTP 404. Other HTTP
    /// errors are logged and also give an empty list. Web errors without a response and non-web
    /// exceptions give null, which the callers treat as a hard failure.
    /// </summary>
    private async Task<List<BRWErgebnis>?> GetBodenRichtwerteINTERN(int Jahr)
    {
        // Starts empty, so the no-data and HTTP error paths return an empty list, which stays
        // distinct from null.
        List<BRWErgebnis> ergebnis = new();

        // For example, year 2023 yields the URL ending in /flurstueck/{identifier}/2023. The
        // identifier is inserted without escaping.
        string url = constUrl.Replace("{flst}", _flstkennzeichen).Replace("{jahr}", Jahr.ToString());

        // A new client is created for each request and disposed by the using block.
        using (var client = new GsWebClient())
        {

            try
            {
                logger.Verbose("DownloadStringTaskAsync(0)", url);
                var json = await client.DownloadStringTaskAsync(url);

                logger.Verbose("Ergebnis {0}", json);

                // System.Text.Json matches JSON keys to property names case-sensitively by
                // default, so the property names of Flurstuecksdaten and Teilflaeche must match
                // the reply exactly.
                var result = JsonSerializer.Deserialize<Flurstuecksdaten>(json);

                // A reply without a parcel identifier counts as "no data" and leaves the list
                // empty.
                if (result == null
                    || (String.IsNullOrWhiteSpace(result!.flurstueckskennzeichen)))
                {
                    logger.Information("für das Jahr {0}, sind keine Daten vorhanden", Jahr);
                }
                else
                {
                    // If the reply has no teilflaechen, the list is null, Any throws, and the
                    // general catch returns null.
                    if (result.teilflaechen.Any())
                    {
                        logger.Information("{@0} Teilflächen gefunden", result.teilflaechen);

                        foreach (var teilflaeche in result.teilflaechen)
                        {

                            var zeile = new BRWErgebnis();

                            // BRW is cast from double to decimal, and Adresse receives the
                            // municipality name rather than a street address.
                            zeile.Stand = teilflaeche.STAG;
                            zeile.Adresse = result.gemeinde_name;
                            zeile.Bodenrichtwert = (decimal)teilflaeche.BRW;
                            // The code strings NUTA, ERGNUTA and ENTW are translated through
                            // BorisFactory lookups.
                            zeile.Nutzungsart = BorisFactory.GetNutzungsartByNUTA(teilflaeche.NUTA);
                            zeile.Nutzungsart2 = BorisFactory.GetNutzungsartByERGNUTA(teilflaeche.ERGNUTA);
                            zeile.Entwicklungszustand = BorisFactory.GetEntwicklungszustandByENTW(teilflaeche.ENTW);
                            zeile.Geschosszahl = teilflaeche.GEZ;
                            ergebnis.Add(zeile);

                        }
                    }
                    else
                    {
                        logger.Warning("flst hat keine Teilflächen");
                    }
                }


            }
            catch (WebException ex)
            {
                // A WebException without a response, such as a timeout, is logged and gives null.
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        logger.Information("für das Jahr {0}, sind keine Daten vorhanden", Jahr);
                    }
                    else
                    {
                        logger.Error(ex, $"FEHLER: Ein HTTP-Fehler ist aufgetreten ({response.StatusCode} - {response.StatusDescription}) beim Zugriff auf '{url}'.");
                    }
                }
                else
                {
                    logger.Error(ex, ex.ToString());
                    return null;
                }

            }
            catch (Exception ex)
            {
                logger.Error(ex, ex.ToString());
                return null;
            }

        }

        return ergebnis;
    }

    /// <summary>
    /// This method is not async, so the exception is thrown at call time rather than through the
    /// task; check kannIRW first.
    /// </summary>
    public Task<List<Properties>> GetImmobilienrichtwerte(int Jahr)
    {
        throw new NotSupportedException("IRW Daten können nicht über die Schnittstelle abgerufen werden");
    }

}

/// <summary>
/// One sub-area of the parcel as the service returns it. The mapping reads only NUTA, STAG, BRW,
/// GEZ, ENTW and ERGNUTA.
/// </summary>
public class Teilflaeche
{
    public string NUTA { get; set; }
    public DateTime STAG { get; set; }
    public double BRW { get; set; }
    public string GEZ { get; set; }
    public string ENTW { get; set; }
    public string GABE { get; set; }
    public string WNUM { get; set; }
    public string BRZNAME { get; set; }
    public string BAUW { get; set; }
    public string ERGNUTA { get; set; }
    public int TEILFLAECHE { get; set; }
    public string GASL { get; set; }
}

/// <summary>
/// Top-level reply for one parcel and year, holding its identity, district and municipality, and
/// its sub-areas.
/// </summary>
public class Flurstuecksdaten
{
    public string flurstueckskennzeichen { get; set; }
    public int gemarkung_id { get; set; }
    public string gemarkung_name { get; set; }
    public int gemeinde_id { get; set; }
    public string gemeinde_name { get; set; }
    public int amtliche_flaeche { get; set; }

    public List<Teilflaeche> teilflaechen { get; set; }
}
