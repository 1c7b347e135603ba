/*
 * Turns total useful life, age and a modernisation score into a remaining useful life in whole
 * years, using a coefficient table for scores 0 to 20. Age is first capped at total life. The
 * score is split into its floor and ceiling. Each matching row's Ergebnis gives a remaining life,
 * and a fractional score averages the two results before rounding. Inputs, averaging and the final
 * result are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRITRA.Logging;
using Serilog;

namespace GEOwert.ImmowertV2021.RestnutzungsDauer;

internal class RestnutzungsDauerRechner
{
    /// <summary>
    /// Static cache shared by every call, built on first access through lstTabelle.
    /// </summary>
    private static List<RestnutzungsDauerTabellenItem> _lstTabelle;

    private static List<RestnutzungsDauerTabellenItem> lstTabelle
    {
        get
        {
            if (_lstTabelle == null)
            {
                _lstTabelle = new List<RestnutzungsDauerTabellenItem>();
                // Arguments are score, A, B, C and the relative-age threshold in percent. Rows 0
                // and 1 are identical, as are rows 18 to 20.
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(0, 1.25, 2.625, 1.525, 60));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(1, 1.25, 2.625, 1.525, 60));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(2, 1.0767, 2.2757, 1.3878, 55));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(3, 0.9033, 1.9263, 1.2505, 45));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(4, 0.73, 1.577, 1.1133, 40));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(5, 0.6725, 1.4578, 1.085, 35));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(6, 0.615, 1.3385, 1.0567, 30));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(7, 0.5575, 1.2193, 1.0283, 25));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(8, 0.5, 1.1, 1.0, 20));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(9, 0.466, 1.027, 0.9906, 19));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(10, 0.432, 0.954, 0.9811, 18));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(11, 0.398, 0.881, 0.9717, 17));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(12, 0.364, 0.808, 0.9622, 16));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(13, 0.33, 0.735, 0.9528, 15));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(14, 0.304, 0.676, 0.9506, 14));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(15, 0.278, 0.617, 0.9485, 13));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(16, 0.252, 0.558, 0.9463, 12));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(17, 0.226, 0.499, 0.9442, 11));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(18, 0.2, 0.44, 0.942, 10));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(19, 0.2, 0.44, 0.942, 10));
                _lstTabelle.Add(new RestnutzungsDauerTabellenItem(20, 0.2, 0.44, 0.942, 10));
            }

            return _lstTabelle;
        }
    }

    public static int BerechneErweiterteRestnutzungsDauer(int Gesamtnutzungsdauer, int Alter,
        decimal Modernisierung)
    {
        var logger = Log.Standard.ForContext<RestnutzungsDauerRechner>();
        logger.TraceStart("BerechneErweiterteRestnutzungsDauer");
        logger.Debug("Gesamtnutzungsdauer {Gesamtnutzungsdauer}, Alter {alter}, Modernisierung {Modernisierung}",
            Gesamtnutzungsdauer, Alter, Modernisierung);
        // Capping keeps Gesamtnutzungsdauer - Alter non-negative in the linear branch of Ergebnis.
        if (Alter > Gesamtnutzungsdauer)
        {
            logger.Information("Alter wird auf Gesamtnutzungsdauer begrenzt {Alter}>{Gesamtnutzungsdauer}", Alter,
                Gesamtnutzungsdauer);
            Alter = Gesamtnutzungsdauer;
        }

        // A score of 4.0 gives floor and ceiling 4, so only one row is used. A score of 4.5 gives
        // rows 4 and 5. If the floor has no row, for example for a negative score, the method
        // returns 0.
        var vorherigeGanze = (int)Math.Floor(Modernisierung);
        var nächsteGanze = (int)Math.Ceiling(Modernisierung);
        var erg = lstTabelle.Where(x => x.Modernisierungspunkte == vorherigeGanze).FirstOrDefault();
        if (erg != null)
        {
            var RestNutzungsdauer = erg.Ergebnis(Gesamtnutzungsdauer, Alter);

            if (nächsteGanze != vorherigeGanze)
            {
                erg = lstTabelle.Where(x => x.Modernisierungspunkte == nächsteGanze).FirstOrDefault();
                var RestNutzungsdauer2 = erg.Ergebnis(Gesamtnutzungsdauer, Alter);
                var RestNutzungsdauer_Gemittelt = RestNutzungsdauer2;
                if (vorherigeGanze != nächsteGanze)
                {
                    // Worked example with total 80, age 40 and score 4.5. Age share 50% reaches
                    // both thresholds (40 and 35). Row 4 gives 0.73·20 − 1.577·40 + 1.1133·80 =
                    // 40.584. Row 5 gives 0.6725·20 − 1.4578·40 + 1.085·80 = 41.938. The mean is
                    // 41.261.
                    RestNutzungsdauer_Gemittelt = (RestNutzungsdauer + RestNutzungsdauer2) / 2;
                    logger.Information("RND wird gemittelt. Modernisierungspunkte {punkte}. RND1 {erg} RND2 {erg2} RND-Ziel {erg3}",
                        Modernisierung, RestNutzungsdauer, RestNutzungsdauer2, RestNutzungsdauer_Gemittelt);
                    RestNutzungsdauer = RestNutzungsdauer_Gemittelt;
                }
            }

            // The double result is rounded with KaufmännischRunden and converted to int, so the
            // example above yields 41.
            var RestNutzungsdauer_Gerundet = Convert.ToInt32(RestNutzungsdauer.KaufmännischRunden());
            logger.Information("Ermittelte RND {erg}", RestNutzungsdauer_Gerundet);

            return RestNutzungsdauer_Gerundet;
        }

        return 0;
    }
}
