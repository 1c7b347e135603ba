/*
 * Converts point coordinates between Gauss-Krüger on the Bessel ellipsoid, UTM on WGS84 and
 * geographic degrees, with a grid-based datum shift between the two datums. NTv2Trafo holds the
 * current UTM zone and GK strip and passes them to UTMUmrechner, which does the projection math
 * for whichever ellipsoid was last selected on it. Conversions between GK and UTM go through
 * geographic arc seconds, where BerechneShift interpolates a correction from a grid table that is
 * loaded once per table choice into a static cache. KoorTrafoPririlorNet is the single-point
 * entry: it picks zone and strip from the input, runs the Transform methods in order and writes
 * zeros if anything throws. Points are changed in place; projected points keep the easting in Y
 * and the northing in X, geographic ones keep latitude in Y and longitude in X.
 */
using System;
using System.Collections.Generic;

namespace JallaTia.Data
{
    public class NTv2Trafo
    {


        /// <summary>
        /// Passed to GitterTabellenReader.Read when a table is first loaded; because the table
        /// cache is static, the path of whichever instance loads a table first is the one used for
        /// it.
        /// </summary>
        string _ParameterPfad = "";
        public NTv2Trafo(string ParameterPfad)
        {
            _ParameterPfad = ParameterPfad;
        }

        /// <summary>
        /// Keys for the grid table cache; the chosen value is handed to GitterTabellenReader.Read.
        /// </summary>
        public enum UnterstuetzteGitterTabellen
        {
            Deutschland = 0,
            Thueringen = 1,
            Hessen = 2
        }

        /// <summary>
        /// Static, so setting GitterTabelle on one instance changes the table used by every
        /// instance.
        /// </summary>
        static UnterstuetzteGitterTabellen _GitterTabelle = UnterstuetzteGitterTabellen.Deutschland;
        /// <summary>
        /// Cache of loaded grid tables shared by all instances; an entry is added once per table
        /// choice and never removed here.
        /// </summary>
        static Dictionary<UnterstuetzteGitterTabellen, GitterTabelle> _GitterTabellen = new Dictionary<UnterstuetzteGitterTabellen, GitterTabelle>();

        public UnterstuetzteGitterTabellen GitterTabelle
        {
            get { return _GitterTabelle; }
            set { _GitterTabelle = value; }
        }


        /// <summary>
        /// UTM zone used by every UTM step. KoorTrafoPririlorNet overwrites it from the input.
        /// </summary>
        int _UTMZone = 32;
        /// <summary>
        /// Zone 0 means not yet known: TransformGEOgrafToUTM and TransformUTMToGEOgraf then derive
        /// it from the data and keep it.
        /// </summary>
        public int UTMZone
        {
            get { return _UTMZone; }
            set { _UTMZone = value; }
        }


        /// <summary>
        /// Gauss-Krüger strip number; its central meridian is 3 times this in degrees (strip 3 is
        /// 9°) and projected eastings carry it as the millions digit. It is passed by ref, and
        /// GaussGeogr and TransformGKToGEOgraf fill it in from the easting when it is 0.
        /// </summary>
        int _GKStreifen = 2;
        public int GKStreifen
        {
            get { return _GKStreifen; }
            set { _GKStreifen = value; }
        }


        /// <summary>
        /// Converts each point from Gauss-Krüger to UTM: GK to Bessel geographic, grid shift
        /// applied forward in arc seconds, then WGS84 UTM in _UTMZone. Does nothing when no grid
        /// table is available; points outside the grid keep their GK values and add a notice to
        /// Meldung. The UTM easting comes back without a zone prefix.
        /// </summary>
        public void TransformGKToUTM(params GEO8_Koordinate[] Koordinaten)
        {


            GitterTabelle aktuelleGitterTabelle = GetAktuelleGitterTabelle();
            if (aktuelleGitterTabelle == null)
                return;
            // Gauss-Krüger nach UTM
            UTMUmrechner UTM = new UTMUmrechner();
            UTM.Bessel();
            foreach (var Koordinate in Koordinaten)
            {
                {
                    double breite = 0;
                    double laenge = 0;
                    // Needed on every pass because the previous point switched this converter to
                    // WGS84.
                    UTM.Bessel();
                    // GaussGeogr writes its Laenge output into breite and its Breite output into
                    // laenge, so breite carries the longitude here; a strip of 0 is filled in from
                    // the easting's millions digit.
                    UTM.GaussGeogr(Koordinate.Y, Koordinate.X, ref breite, ref laenge, ref _GKStreifen);
                    laenge *= 3600;
                    // Longitude goes into seconds with its sign flipped and is passed as qlon, so
                    // it can be checked against the grid's E_LONG to W_LONG range; latitude goes
                    // into seconds unchanged.
                    breite = breite * 3600 * -1;
                    // BerechneShift returns true when the point lies outside the grid, and
                    // otherwise adds the interpolated shift to both values.
                    if (BerechneShift(ref breite, ref laenge, aktuelleGitterTabelle))
                    {
                        Meldung += "Koordinate: " + Koordinate.Y.ToString() + " " + Koordinate.X.ToString() + " " + Koordinate.Z.ToString() + " wird nicht von der Gitter Tabelle unterstützt! ";
                    }
                    else
                    {
                        // Back to degrees and the longitude sign restored before projecting.
                        laenge /= 3600;
                        breite /= 3600;
                        breite *= -1;

                        UTM.WGS84();

                        double xTmp = Koordinate.X;
                        double yTmp = Koordinate.Y;

                        // laenge holds the latitude here, matching LatLonToUTMXY's first
                        // parameter; the easting comes back in xTmp and the northing in yTmp.
                        UTM.LatLonToUTMXY(laenge, breite, _UTMZone, ref xTmp, ref yTmp);

                        // Stored with the easting in Y and the northing in X, the same layout as
                        // the input.
                        Koordinate.X = yTmp;
                        Koordinate.Y = xTmp;
                    }
                }
            }
        }

        /// <summary>
        /// Projects each point from WGS84 degrees (latitude in Y, longitude in X) to UTM easting in
        /// Y and northing in X, without any grid shift. The easting has no zone prefix.
        /// </summary>
        public void TransformGEOgrafToUTM(params GEO8_Koordinate[] Koordinaten)
        {
            UTMUmrechner UTM = new UTMUmrechner();
            // Shared across points; each LatLonToUTMXY call overwrites both.
            double yOut = 0;
            double xOut = 0;
            double lat = 0;
            double lon = 0;
            foreach (var Koordinate in Koordinaten)
            {
                {
                    lat = Koordinate.Y;
                    lon = Koordinate.X;
                    // When the zone is 0 it is chosen once from the 9 degree boundary and then
                    // kept for later points and later calls. The test uses lon, which holds
                    // Koordinate.X.
                    if (UTMZone == 0)
                    {
                        if (lon < 9)
                            UTMZone = 32;
                        else
                            UTMZone = 33;
                    }
                    UTM.WGS84();
                    UTM.LatLonToUTMXY(lat, lon, _UTMZone, ref xOut, ref yOut);
                    Koordinate.Y = xOut;
                    Koordinate.X = yOut;
                }
            }
        }


        /// <summary>
        /// Converts one point between ETRS (UTM with the zone as easting prefix), Gauss-Krüger and
        /// geographic degrees, setting the zone or strip from the input before each step.
        /// Geographic values use Y for longitude and X for latitude on both input and output. Any
        /// exception leaves both outputs at 0, and a pair matching no branch leaves them untouched.
        /// </summary>
        public void KoorTrafoPririlorNet(double Ystart, double Xstart, NTv2Trafo.Koordinatensystem Startsystem, NTv2Trafo.Koordinatensystem Zielsystem, ref double YZiel, ref double Xziel)
        {
            try
            {
                if (Startsystem == Koordinatensystem.ETRS | Startsystem == Koordinatensystem.GaußKrüger)
                {
                }
                // The clone is turned into degrees only to read its longitude for the strip
                // choice; the untouched original then goes through TransformUTMToGK. Example: an
                // easting of 32,512,345 gives zone 32.
                if (Startsystem == Koordinatensystem.ETRS & Zielsystem == Koordinatensystem.GaußKrüger)
                {
                    GEO8_Koordinate _KoorSta = new GEO8_Koordinate();
                    _KoorSta.Y = Ystart;
                    _KoorSta.X = Xstart;
                    GEO8_Koordinate _KoorGeogat = _KoorSta.Clone();
                    _UTMZone = UTMZoneErmittelnAusRW(_KoorSta.Y);
                    TransformUTMToGEOgraf(_KoorGeogat);
                    // X of the clone now holds the longitude in degrees, e.g. 9.2 gives strip 3.
                    _GKStreifen = GKStreifenErmittelnAusBreite(_KoorGeogat.X);
                    TransformUTMToGK(_KoorSta);
                    YZiel = _KoorSta.Y;
                    Xziel = _KoorSta.X;
                }
                // A clone is used because TransformGKToGEOgraf subtracts the strip offset from Y
                // in place and overwrites the point with degrees.
                if (Startsystem == Koordinatensystem.GaußKrüger & Zielsystem == Koordinatensystem.ETRS)
                {
                    GEO8_Koordinate _KoorSta = new GEO8_Koordinate();
                    _KoorSta.Y = Ystart;
                    _KoorSta.X = Xstart;
                    GEO8_Koordinate _KoorGeogstart = _KoorSta.Clone();
                    _GKStreifen = GKStreifenErmittelnAusRW(_KoorSta.Y);
                    TransformGKToGEOgraf(_KoorGeogstart);
                    // Longitude in degrees, e.g. 9.2 gives zone 32 and 13.0 gives zone 33.
                    _UTMZone = UTMZoneErmittelnAusBreite(_KoorGeogstart.X);
                    TransformGKToUTM(_KoorSta);
                    // TransformGKToUTM returns a bare easting, so the zone is put back as the
                    // millions prefix: zone 32 and 512,345 give 32,512,345.
                    YZiel = _KoorSta.Y + (_UTMZone) * 1000000;
                    Xziel = _KoorSta.X;
                }
                // Runs after the projected branches and independently of them; with an ETRS or GK
                // start only the zone or strip is needed, read from the easting's leading digits.
                if (Zielsystem == Koordinatensystem.Geogr)
                {
                    GEO8_Koordinate Koorsta = new GEO8_Koordinate();
                    Koorsta.Y = Ystart;
                    Koorsta.X = Xstart;
                    if (Startsystem == Koordinatensystem.ETRS)
                    {
                        _UTMZone = UTMZoneErmittelnAusRW(Koorsta.Y);
                        TransformUTMToGEOgraf(Koorsta);
                    }
                    else if (Startsystem == Koordinatensystem.GaußKrüger)
                    {
                        _GKStreifen = GKStreifenErmittelnAusRW(Koorsta.Y);
                        TransformGKToGEOgraf(Koorsta);
                    }
                    // Swapped so the caller gets longitude on the Y side and latitude on the X
                    // side.
                    YZiel = Koorsta.X;
                    Xziel = Koorsta.Y;
                }
                // Ystart is the longitude and Xstart the latitude; both strip and zone are chosen
                // from the longitude.
                if (Startsystem == Koordinatensystem.Geogr)
                {
                    _GKStreifen = GKStreifenErmittelnAusBreite(Ystart);
                    _UTMZone = UTMZoneErmittelnAusBreite(Ystart);
                    // Der Streifen und die Utm-Zone wird auf die entsprechen aggesagt und immer wieder überscgrieben
                    GEO8_Koordinate _Koorsta = new GEO8_Koordinate();
                    // Loaded with latitude in Y and longitude in X, the order
                    // TransformGEOgrafToUTM reads.
                    _Koorsta.Y = Xstart;
                    _Koorsta.X = Ystart;
                    TransformGEOgrafToUTM(_Koorsta);
                    // The zone prefix is added before the GK step; TransformUTMToGK copes with it
                    // because UTMXYToLatLon drops the millions when the easting exceeds 999,999.
                    _Koorsta.Y += _UTMZone * 1000000;
                    YZiel = _Koorsta.Y;
                    Xziel = _Koorsta.X;
                    if (Zielsystem == Koordinatensystem.GaußKrüger)
                    {
                        TransformUTMToGK(_Koorsta);
                        YZiel = _Koorsta.Y;
                        Xziel = _Koorsta.X;
                    }
                }
            }
            catch
            {
                YZiel = 0;
                Xziel = 0;
            }
        }


        /// <summary>
        /// Converts each point from WGS84 UTM in _UTMZone to Gauss-Krüger in _GKStreifen, removing
        /// the grid shift by iteration; the resulting easting carries the strip as its millions
        /// digit. Does nothing when no grid table is available.
        /// </summary>
        public void TransformUTMToGK(params GEO8_Koordinate[] Koordinaten)
        {
            GitterTabelle aktuelleGitterTabelle;
            aktuelleGitterTabelle = GetAktuelleGitterTabelle();
            if (aktuelleGitterTabelle == null)
                return;
            foreach (var Koordinate in Koordinaten)
            {
                {
                    UTMUmrechner UTM = new UTMUmrechner();
                    UTM.WGS84();
                    double lon = 0;
                    double lat = 0;
                    // Easting from Y, northing from X; the results are in radians, hence the
                    // conversion to degrees below.
                    UTM.UTMXYToLatLon(Koordinate.Y, Koordinate.X, _UTMZone, false, ref lat, ref lon);
                    lat = lat * (180 / Math.PI);
                    lon = lon * (180 / Math.PI);

                    // Same seconds and sign convention as TransformGKToUTM, so the grid is read in
                    // the other direction.
                    lon = lon * 3600 * -1;
                    lat = lat * 3600;
                    double qlat = lat;
                    double qlon = lon;
                    double slon = 0;
                    double slat = 0;
                    // The grid gives the shift at the GK-side position, which is not known yet, so
                    // the shift is evaluated at the current estimate and subtracted from the fixed
                    // ETRS value, four times over. BerechneShift adds the shift to qlat and qlon,
                    // but the else branch overwrites them, so each pass starts again from lat and
                    // lon.
                    for (int i = 0; i <= 3; i++)
                    {
                        if (BerechneShift(ref qlon, ref qlat, aktuelleGitterTabelle, ref slon, ref slat))
                        {
                            // An estimate outside the grid is left unchanged, so the remaining
                            // passes fail as well and append the notice again.
                            Meldung += "Koordinate: " + Koordinate.Y.ToString() + " " + Koordinate.X.ToString() + " wird nicht von der Gitter Tabelle unterstützt! ";
                        }
                        else
                        {
                            qlat = lat - slat;
                            qlon = lon - slon;
                        }
                    }
                    // Back to degrees with the longitude sign restored, then projected on Bessel;
                    // GeogrGauss uses _GKStreifen as given and does not derive it.
                    qlat /= 3600;
                    qlon /= 3600;
                    qlon *= -1;
                    UTM.Bessel();
                    double xTmp = Koordinate.Y;
                    double yTmp = Koordinate.X;
                    UTM.GeogrGauss(qlon, qlat, ref _GKStreifen, ref xTmp, ref yTmp);
                    Koordinate.Y = xTmp;
                    Koordinate.X = yTmp;

                }

            }
        }

        /// <summary>
        /// Reads the zone from the leading digits of the rounded easting: 8 digits take the first
        /// two (32,512,345 gives 32), 7 digits put a 3 before the first digit (2,512,345 gives 32).
        /// Any other length returns 0.
        /// </summary>
        public int UTMZoneErmittelnAusRW(double RW)
        {
            long UTM_Breite_int = Convert.ToInt64(RW);
            string UTM_Breite_str = "";
            UTM_Breite_str = UTM_Breite_int.ToString();
            int UTMZone = 0;

            if (UTM_Breite_str.Length == 8)
            {
                UTMZone = Convert.ToInt32(Math.Round(double.Parse(UTM_Breite_str.Substring(0, 2))));
                return UTMZone;
            }
            else if (UTM_Breite_str.Length == 7)
            {
                UTMZone = Convert.ToInt32("3" + Math.Round(double.Parse(UTM_Breite_str.Substring(0, 1))).ToString());
                return UTMZone;
            }
            else return UTMZone;
        }

        /// <summary>
        /// A 7-digit easting yields its first digit as the strip (3,512,345 gives 3); any other
        /// length yields 0.
        /// </summary>
        public int GKStreifenErmittelnAusRW(double RW)
        {
            long GK_Hoch_int = Convert.ToInt64(RW);
            string GK_Hoch_str = "";
            GK_Hoch_str = GK_Hoch_int.ToString();
            int GKStreifen = 0;

            if (GK_Hoch_str.Length == 7) // chr(7) GK Haubenzahl
            {
                GKStreifen = Convert.ToInt32(Math.Round(double.Parse(GK_Hoch_str.Substring(0, 1))));
                return GKStreifen;
            }
            else return 0;
        }

        /// <summary>
        /// Picks the strip whose 3° band around 3 times the strip number contains the value, which
        /// the callers in this class pass as a longitude: 9.2 lies in (7.5, 10.5] and gives 3.
        /// Outside 4.5 to 16.5 it returns 0.
        /// </summary>
        public int GKStreifenErmittelnAusBreite(double Breite)
        {
            int GKStreifen = 0;
            if (Breite > 4.5 & Breite <= 7.5)
            // Gauss Krueger 2. Streifen
            {
                GKStreifen = 2;
                return GKStreifen;
            }
            else if (Breite > 7.5 & Breite <= 10.5)
            // Gauss Krueger 3. Streifen
            {
                GKStreifen = 3;
                return GKStreifen;
            }
            else if (Breite > 10.5 & Breite <= 13.5)
            // Gauss Krueger 4. Streifen
            {
                GKStreifen = 4;
                return GKStreifen;
            }
            else if (Breite > 13.5 & Breite < 16.5)
            // Gauss Krueger 5. Streifen
            {
                GKStreifen = 5;
                return GKStreifen;
            }
            else return 0;
        }

        /// <summary>
        /// Bands follow the longitude: above 5 up to 12 gives zone 32, above 12 up to 18 gives 33,
        /// anything else 0.
        /// </summary>
        public int UTMZoneErmittelnAusBreite(double Breite)
        {
            int UTM = 0;
            if (Breite > 5 & Breite <= 12)
            // UTM Zone 32
            {
                UTM = 32;
                return UTM;
            }
            else if (Breite > 12 & Breite <= 18)
            // UTM Zone 33
            {
                UTM = 33;
                return UTM;
            }
            else return UTM;
        }

        /// <summary>
        /// Converts each WGS84 UTM point to degrees, latitude into Y and longitude into X, with no
        /// grid shift. With zone 0 the zone is taken from the first two characters of the easting's
        /// text and kept in _UTMZone for later points and calls; an easting below 32,000,000
        /// instead zeroes that point and stops the loop, leaving later points unchanged.
        /// </summary>
        public void TransformUTMToGEOgraf(params GEO8_Koordinate[] Koordinaten)
        {
            {
                foreach (var Koordinate in Koordinaten)
                {
                    UTMUmrechner UTM = new UTMUmrechner();
                    UTM.WGS84();
                    double xOut = 0;
                    double yOut = 0;
                    if (_UTMZone == 0)
                    {
                        if (Koordinate.Y < 32000000)
                        {
                            Koordinate.Y = 0;
                            Koordinate.X = 0;
                            break;
                        }
                        else _UTMZone = Convert.ToInt32(Funktionen.VB_Val((Koordinate.Y.ToString().Substring(0, 2))));
                    }
                    // Latitude comes back in yOut and longitude in xOut, both in radians.
                    UTM.UTMXYToLatLon(Koordinate.Y, Koordinate.X, _UTMZone, false, ref yOut, ref xOut);
                    xOut = xOut * (180 / Math.PI);
                    yOut = yOut * (180 / Math.PI);
                    Koordinate.Y = yOut;
                    Koordinate.X = xOut;

                }
            }
        }

        /// <summary>
        /// Converts each Gauss-Krüger point to Bessel degrees, latitude into Y and longitude into
        /// X, with no grid shift, yet still returns early when no grid table is available. With
        /// strip 0 the strip is taken from the first character of the easting's text; an easting
        /// below 999,999 instead zeroes that point and stops the loop.
        /// </summary>
        public void TransformGKToGEOgraf(params GEO8_Koordinate[] Koordinaten)
        {
            GitterTabelle aktuelleGitterTabelle;
            aktuelleGitterTabelle = GetAktuelleGitterTabelle();
            if (aktuelleGitterTabelle == null)
                return;
            {
                foreach (var Koordinate in Koordinaten)
                {
                    UTMUmrechner UTM = new UTMUmrechner();
                    UTM.Bessel();
                    double laenge = 0;
                    double breite = 0;
                    if (GKStreifen == 0)
                    {
                        if (Koordinate.Y < 999999)
                        {
                            Koordinate.Y = 0;
                            Koordinate.X = 0;
                            break;
                        }
                        else _GKStreifen = Convert.ToInt32(Funktionen.VB_Val((Koordinate.Y.ToString().Substring(0, 1))));
                    }
                    // Removes the strip prefix, e.g. 3,512,345 with strip 3 becomes 512,345;
                    // GKXYToLatLon then takes off the 500,000 false easting.
                    Koordinate.Y -= _GKStreifen * 1000000;
                    UTM.GKXYToLatLon(Koordinate.Y, Koordinate.X, _GKStreifen, false, ref breite, ref laenge);
                    breite = breite * (180 / Math.PI);
                    laenge = laenge * (180 / Math.PI);
                    Koordinate.Y = breite;
                    Koordinate.X = laenge;
                }
            }
        }

        /// <summary>
        /// Overload for callers that need only the shifted position and not the shift itself.
        /// </summary>
        private bool BerechneShift(ref double qlon, ref double qlat, GitterTabelle aktuelleGitterTabelle)
        {
            double slon = 0;
            double slat = 0;
            return BerechneShift(ref qlon, ref qlat, aktuelleGitterTabelle, ref slon, ref slat);
        }

        /// <summary>
        /// Bilinearly interpolates the grid shift at qlon, qlat (arc seconds, longitude negated)
        /// and adds it to both, while slat and slon return the shift alone. Returns true when the
        /// point is outside the table bounds, leaving all values untouched, and false on success.
        /// Saetze is read row by row, one row per LAT_INC step from S_LAT and one column per
        /// LONG_INC step from E_LONG, with Wert1 the latitude and Wert2 the longitude shift.
        /// </summary>
        private bool BerechneShift(ref double qlon, ref double qlat, GitterTabelle aktuelleGitterTabelle, ref double slon, ref double slat)
        {
            bool _BerechneShift = false;
            if (qlon < aktuelleGitterTabelle.E_LONG | qlon > aktuelleGitterTabelle.W_LONG | qlat < aktuelleGitterTabelle.S_LAT | qlat > aktuelleGitterTabelle.N_LAT)
            {
                _BerechneShift = true;
                return _BerechneShift;
            }
            else
            {
                // Fractional column and row indices into the grid.
                double b = (qlon - aktuelleGitterTabelle.E_LONG) / aktuelleGitterTabelle.LONG_INC;
                double l = (qlat - aktuelleGitterTabelle.S_LAT) / aktuelleGitterTabelle.LAT_INC;

                double fb = Math.Floor(b);
                double fl = Math.Floor(l);
                // Number of columns, rounded: W_LONG - E_LONG = 100 with LONG_INC = 10 gives 11.
                double GridDimB = Math.Floor((aktuelleGitterTabelle.W_LONG - aktuelleGitterTabelle.E_LONG) / aktuelleGitterTabelle.LONG_INC + 0.5 + 1);
                // Index of the lower-left corner and its three neighbours. Example with 11
                // columns, b = 2.5 and l = 1.25: pos11 = 13, pos21 = 14, pos12 = 24, pos22 = 25,
                // weighted 0.375, 0.375, 0.125 and 0.125.
                double pos11 = fl * GridDimB + fb;
                double pos21 = pos11 + 1;
                double pos12 = pos11 + GridDimB;
                double pos22 = pos12 + 1;
                double wb = b - Math.Floor(b);
                double wl = l - Math.Floor(l);
                slat = (1 - wb) * (1 - wl) * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos11)].Wert1 + wb * (1 - wl) * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos21)].Wert1 + (1 - wb) * wl * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos12)].Wert1 + wb * wl * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos22)].Wert1;
                qlat = qlat + slat; // in Sekunden
                slon = (1 - wb) * (1 - wl) * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos11)].Wert2 + wb * (1 - wl) * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos21)].Wert2 + (1 - wb) * wl * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos12)].Wert2 + wb * wl * aktuelleGitterTabelle.Saetze[Convert.ToInt32(pos22)].Wert2;
                qlon = qlon + slon; // In Sekunden
                _BerechneShift = false;
                return _BerechneShift;
            }
        }

        /// <summary>
        /// Returns the cached table for the current choice, loading it through GitterTabellenReader
        /// on first use and raising the start and end events around the read. Returns null while a
        /// load is in progress, which the Transform methods treat as nothing to do. The end event
        /// and the cache entry follow only a successful read.
        /// </summary>
        private GitterTabelle GetAktuelleGitterTabelle()
        {
            if (LoadGitterTabelle)
                return null;
            if (!_GitterTabellen.ContainsKey(_GitterTabelle))
            {
                // Set before raising the start event so that handlers calling back in get null
                // instead of starting a second load. If Read throws, the flag is reset and a
                // later call tries the load again.
                LoadGitterTabelle = true;
                try
                {
                    StartGitterTabellenLoad?.Invoke(this, new GitterTabellenLoadEventArgs(GitterTabelle));
                    var tmp = GitterTabellenReader.Read(_GitterTabelle, _ParameterPfad);
                    EndeGitterTabellenLoad?.Invoke(this, new GitterTabellenLoadEventArgs(GitterTabelle));
                    _GitterTabellen.Add(_GitterTabelle, tmp);
                }
                finally
                {
                    LoadGitterTabelle = false;
                }
            }
            return _GitterTabellen[_GitterTabelle];
        }

        #region GitterTabellenLoadEvent

        /// <summary>
        /// Static, so a load running on one instance makes GetAktuelleGitterTabelle return null on
        /// every instance.
        /// </summary>
        static bool LoadGitterTabelle = false;
        public event EventHandler<GitterTabellenLoadEventArgs> StartGitterTabellenLoad;
        public event EventHandler<GitterTabellenLoadEventArgs> EndeGitterTabellenLoad;

        #endregion


        /// <summary>
        /// Collects the out-of-grid notices from the GK and UTM conversions; the class only appends
        /// to it, so it grows across calls until set from outside.
        /// </summary>
        string _Meldung = "";
        public string Meldung
        {
            get { return _Meldung; }
            set { _Meldung = value; }
        }


        /// <summary>
        /// ETRS means UTM coordinates whose easting carries the zone as a prefix; Geogr means
        /// degrees.
        /// </summary>
        public enum Koordinatensystem
        {
            ETRS = 0,
            GaußKrüger = 1,
            Geogr = 2
        }
    }

    /// <summary>
    /// Transverse Mercator math for one ellipsoid at a time: WGS84, Hayford or Bessel set the
    /// semi-axes in sm_a and sm_b, and every conversion reads whichever pair was set last. The
    /// forward UTM and GK methods take degrees; UTMXYToLatLon and GKXYToLatLon return radians,
    /// while GaussGeogr returns degrees.
    /// </summary>
    public class UTMUmrechner
    {
        /// <summary>
        /// Semi-major axis in metres; the constructor leaves the Hayford pair in place.
        /// </summary>
        public double sm_a = 6378388.0;
        public double sm_b = 6356911.9461279465;   // These two values are for Hayford
        public UTMUmrechner()
        {
        }
        public void WGS84()
        {
            sm_a = 6378137.0;
            sm_b = 6356752.314245179;
        }
        public void Hayford()
        {
            sm_a = 6378388.0;
            sm_b = 6356911.9461279465;
        }
        public void Bessel()
        {
            sm_a = 6377397.155;
            sm_b = 6356078.962821751;
        }

        /// <summary>
        /// Central meridian scale used only by the UTM methods; the Gauss-Krüger methods project
        /// with scale 1.
        /// </summary>
        public const double UTMScaleFactor = 0.9996;
        /// <summary>
        /// Degrees per radian, used to divide degrees into radians and to multiply radians back.
        /// </summary>
        const double cRohGrad = (180 / Math.PI);

        private double DegToRad(double deg)
        {
            return (deg / 180.0 * System.Math.PI);
        }

        private double RadToDeg(double Rad)
        {
            return (Rad / System.Math.PI * 180.0);
        }

        /// <summary>
        /// Meridian arc length in metres from the equator to latitude phi in radians, as a series
        /// in n = (a - b) / (a + b) of the current ellipsoid.
        /// </summary>
        private double ArcLengthOfMeridian(double phi)
        {
            {
                double alpha;
                double beta;
                double gamma;
                double delta;
                double epsilon;
                double n;
                double result;


                // Precalculate n
                n = (sm_a - sm_b) / (sm_a + sm_b);

                // Precalculate alpha 
                alpha = ((sm_a + sm_b) / 2.0) * (1.0 + (Math.Pow(n, 2.0) / 4.0) + (Math.Pow(n, 4.0) / 64.0));

                // Precalculate beta 
                beta = (-3.0 * n / 2.0) + (9.0 * Math.Pow(n, 3.0) / 16.0) + (-3.0 * Math.Pow(n, 5.0) / 32.0);

                // Precalculate gamma 
                gamma = (15.0 * Math.Pow(n, 2.0) / 16.0) + (-15.0 * Math.Pow(n, 4.0) / 32.0);

                // Precalculate delta 
                delta = (-35.0 * Math.Pow(n, 3.0) / 48.0) + (105.0 * Math.Pow(n, 5.0) / 256.0);

                // Precalculate epsilon 
                epsilon = (315.0 * Math.Pow(n, 4.0) / 512.0);

                // Now calculate the sum 
                // of the series
                result = alpha * (phi + (beta * Math.Sin(2.0 * phi)) + (gamma * Math.Sin(4.0 * phi)) + (delta * (Math.Sin(6.0 * phi))) + (epsilon * (Math.Sin(8.0 * phi))));

                return result;
            }
        }
        /// <summary>
        /// Zone 32 gives -183 + 192 = 9° and zone 33 gives 15°, returned in radians.
        /// </summary>
        private double UTMCentralMeridian(double zone)
        {
            double cmeridian;

            cmeridian = -183.0 + (zone * 6.0);
            cmeridian = DegToRad(cmeridian);

            return cmeridian;
        }
        /// <summary>
        /// Inverse of ArcLengthOfMeridian: for a northing y in metres returns the latitude in
        /// radians whose meridian arc is y.
        /// </summary>
        private double FootpointLatitude(double y)
        {
            {
                double alpha;
                double beta;
                double gamma;
                double delta;
                double epsilon;
                double n;
                double result;

                // Precalculate n (Eq. 10.18)
                n = (sm_a - sm_b) / (sm_a + sm_b);


                // Precalculate alpha (Eq. 10.22)
                // (Same as alpha in Eq. 10.17)
                alpha = ((sm_a + sm_b) / 2.0) * (1 + (Math.Pow(n, 2.0) / 4) + (Math.Pow(n, 4.0) / 64));

                // Precalculate y (Eq. 10.23)
                double yy = y / alpha;

                // Precalculate beta (Eq. 10.22)
                beta = (3.0 * n / 2.0) + (-27.0 * Math.Pow(n, 3.0) / 32.0) + (269.0 * Math.Pow(n, 5.0) / 512.0);

                // Precalculate gamma (Eq. 10.22)
                gamma = (21.0 * Math.Pow(n, 2.0) / 16.0) + (-55.0 * Math.Pow(n, 4.0) / 32.0);

                // Precalculate delta (Eq. 10.22)
                delta = (151.0 * Math.Pow(n, 3.0) / 96.0) + (-417.0 * Math.Pow(n, 5.0) / 128.0);

                // Precalculate epsilon (Eq. 10.22)
                epsilon = (1097.0 * Math.Pow(n, 4.0) / 512.0);

                // Now calculate the sum of the series (Eq. 10.21)
                result = yy + (beta * Math.Sin(2.0 * yy)) + (gamma * Math.Sin(4.0 * yy)) + (delta * Math.Sin(6.0 * yy)) + (epsilon * Math.Sin(8.0 * yy));
                return result;
            }
        }


        /// <summary>
        /// Projects phi and lambda in radians onto the transverse Mercator plane around lambda0,
        /// with scale 1 and no false easting; the series runs to the 8th power of l, the longitude
        /// difference.
        /// </summary>
        private void MapLatLonToXY(double phi, double lambda, double lambda0, ref double xOut, ref double yout)
        {

            {

                // phi        Latitude of the point, 
                // lambda     Longitude of the point, 
                // lambda0    Longitude of the central meridian
                // xy         ->Output Easting/Northing

                double N, nu2, t, t2, l;
                double l3coef, l4coef, l5coef, l6coef, l7coef, l8coef;
                // Second eccentricity squared, (a^2 - b^2) / b^2.
                double tmp1 = (Math.Pow(sm_a, 2) - Math.Pow(sm_b, 2)) / Math.Pow(sm_b, 2);
                nu2 = tmp1 * Math.Pow(Math.Cos(phi), 2);
                // Radius of curvature in the prime vertical, a^2 / (b * sqrt(1 + nu2)).
                N = (Math.Pow(sm_a, 2)) / (sm_b * Math.Sqrt(1 + nu2));
                double dblTan = Math.Tan(phi);
                t = dblTan * dblTan;
                t2 = t * t;
                l = lambda - lambda0;

                //  Precalculate coefficients for l**n in the equations below
                //      so a normal human being can read the expressions for easting
                //      and northing
                //  -- l**1 and l**2 have coefficients of 1.0
                l3coef = 1.0 - t + nu2;
                l4coef = 5.0 - t + 9 * nu2 + 4.0 * (nu2 * nu2);
                l5coef = 5.0 - 18.0 * t + (t2) + 14.0 * nu2 - 58.0 * t * nu2;
                l6coef = 61.0 - 58.0 * t + (t2) + 270.0 * nu2 - 330.0 * t * nu2;
                l7coef = 61.0 - 479.0 * t + 179.0 * (t2) - (t2 * t);
                l8coef = 1385.0 - 3111.0 * t + 543.0 * (t2) - (t2 * t);

                // Calculate easting (x)
                double xtmp;
                xtmp = N * Math.Cos(phi) * l + ((N / 6.0) * Math.Pow(Math.Cos(phi), 3) * l3coef * Math.Pow(l, 3));
                xtmp += ((N / 120.0) * Math.Pow(Math.Cos(phi), 5) * l5coef * Math.Pow(l, 5)) + ((N / 5040.0) * Math.Pow(Math.Cos(phi), 7) * l7coef * Math.Pow(l, 7));
                xOut = xtmp;

                // Calculate northing (y)

                double ytmp;
                ytmp = ArcLengthOfMeridian(phi) + (dblTan / 2.0) * N * Math.Pow(Math.Cos(phi), 2) * Math.Pow(l, 2);
                ytmp += (dblTan / 24.0) * N * Math.Pow(Math.Cos(phi), 4) * l4coef * Math.Pow(l, 4) + ((dblTan / 720.0) * N * Math.Pow(Math.Cos(phi), 6) * l6coef * Math.Pow(l, 6));
                ytmp += (dblTan / 40320.0) * N * Math.Pow(Math.Cos(phi), 8) * l8coef * Math.Pow(l, 8);
                yout = ytmp;
            }
        }
        /// <summary>
        /// Inverse of MapLatLonToXY: from plane x and y already free of false easting and scale,
        /// returns Lat and Lon in radians, expanding around the footpoint latitude of y.
        /// </summary>
        private void MapXYToLatLon(double x, double y, double lambda0, ref double Lat, ref double Lon)
        {

            {
                // x         Easting of the point, 
                // y         Northing of the point, 
                // lambda0   Longitude of the central meridian to be used
                // philambda ->Output Latitude/Longitude

                double phif, nuf2, ep2, tf, tf2, tf4, cosine, c, cpow;
                double frac1, frac2, frac3, frac4, frac5, frac6, frac7, frac8;
                double poly2, poly3, poly4, poly5, poly6, poly7, poly8;

                //  Get the value of phif, the footpoint latitude.
                phif = FootpointLatitude(y);

                //  Precalculate ep2
                ep2 = (Math.Pow(sm_a, 2) - Math.Pow(sm_b, 2)) / Math.Pow(sm_b, 2);

                //  Precalculate cosine
                cosine = Math.Cos(phif);

                //  Precalculate nuf2
                nuf2 = ep2 * Math.Pow(cosine, 2);

                //  Precalculate Radius on Prime Vertical (c)
                c = (Math.Pow(sm_a, 2)) / (sm_b * Math.Sqrt(1 + nuf2));
                cpow = c;

                //  Precalculate tf
                tf = Math.Tan(phif);
                tf2 = tf * tf;
                tf4 = tf2 * tf2;

                //  Precalculate the fractions for x**n, cpow holds the growing powers of c
                frac1 = 1.0 / (cpow * cosine);
                cpow *= c;
                frac2 = tf / (2.0 * cpow);
                cpow *= c;
                frac3 = 1.0 / (6.0 * cpow * cosine);
                cpow *= c;
                frac4 = tf / (24.0 * cpow);
                cpow *= c;
                frac5 = 1.0 / (120.0 * cpow * cosine);
                cpow *= c;
                frac6 = tf / (720.0 * cpow);
                cpow *= c;
                frac7 = 1.0 / (5040.0 * cpow * cosine);
                cpow *= c;
                frac8 = tf / (40320.0 * cpow);

                //  Precalculate the polynomial coefficients for x**n
                poly2 = -1.0 - nuf2;
                poly3 = -1.0 - 2.0 * tf2 - nuf2;
                poly4 = 5.0 + 3.0 * tf2 + 6.0 * nuf2 - 6.0 * tf2 * nuf2 - 3.0 * (nuf2 * nuf2) - 9.0 * tf2 * (nuf2 * nuf2);
                poly5 = 5.0 + 28.0 * tf2 + 24.0 * tf4 + 6.0 * nuf2 + 8.0 * tf2 * nuf2;
                poly6 = -61.0 - 90.0 * tf2 - 45.0 * tf4 - 107.0 * nuf2 + 162.0 * tf2 * nuf2;
                poly7 = -61.0 - 662.0 * tf2 - 1320.0 * tf4 - 720.0 * (tf4 * tf2);
                poly8 = 1385.0 + 3633.0 * tf2 + 4095.0 * tf4 + 1575.0 * (tf4 * tf2);

                //  Calculate latitude
                Lat = phif + frac2 * poly2 * (x * x) + frac4 * poly4 * Math.Pow(x, 4.0) + frac6 * poly6 * Math.Pow(x, 6.0) + frac8 * poly8 * Math.Pow(x, 8.0);

                //  Calculate longitude
                Lon = lambda0 + frac1 * x + frac3 * poly3 * Math.Pow(x, 3.0) + frac5 * poly5 * Math.Pow(x, 5.0) + frac7 * poly7 * Math.Pow(x, 7.0);
            }
        }
        /// <summary>
        /// Takes latitude and longitude in degrees and returns the easting with 500,000 false
        /// easting and the northing, both scaled by 0.9996; a negative northing gets 10,000,000
        /// added. The easting has no zone prefix.
        /// </summary>
        public void LatLonToUTMXY(double Breite, double Laenge, double zone, ref double xOut, ref double yOut)
        {
            Breite /= cRohGrad;
            Laenge /= cRohGrad;
            
            MapLatLonToXY(Breite, Laenge, UTMCentralMeridian(zone), ref xOut, ref yOut);

            xOut = xOut * UTMScaleFactor + 500000.0;
            yOut = yOut * UTMScaleFactor;
            if (yOut < 0.0)
                yOut = yOut + 10000000;
        }
        /// <summary>
        /// Undoes false easting and scale and returns Lat and Lon in radians. Zone 0 takes the zone
        /// from the easting's millions (32,512,345 gives zone 32), and any easting over 999,999
        /// loses its millions, so prefixed and bare eastings both work.
        /// </summary>
        public void UTMXYToLatLon(double x, double y, int zone, bool southhemi, ref double lat, ref double lon)
        {


            if (zone == 0)
            {
                zone = (int)(x / 1000000.0);
                x %= 1000000.0;
            }
            if (x > 999999)
            {
                x %= 1000000.0;
            }
            x -= 500000.0;
            x /= UTMScaleFactor;

            // 10000000 meter offset for southern hemisphere 
            if (southhemi)
                y -= 10000000.0;
            
            // A northing below 5,000,000 is treated as shortened and gets 5,000,000 added back
            // before the scale is removed.
            if (y < 5000000) 

            {
                y += 5000000;
            }
            y /= UTMScaleFactor;

            
            double cmeridian;
            cmeridian = UTMCentralMeridian(zone);
            MapXYToLatLon(x, y, cmeridian, ref lat, ref lon);
        }

        /// <summary>
        /// Inverse Gauss-Krüger for an easting whose strip prefix is already removed: takes off the
        /// 500,000 false easting and uses 3 times zone degrees as the central meridian, with scale
        /// 1. Returns Lat and Lon in radians.
        /// </summary>
        public void GKXYToLatLon(double x, double y, int zone, bool southhemi, ref double lat, ref double lon)
        {


            // remove 500,000 meter offset for longitude
            x -= 500000.0;

            // 10000000 meter offset for southern hemisphere 
            if (southhemi)
                y -= 10000000.0;
            // Wir benötigen die Haubenzahl * 3 Grad            
            var fMeridianDegrees = DegToRad(3 * zone);
            MapXYToLatLon(x, y, fMeridianDegrees, ref lat, ref lon);
        }



        /// <summary>
        /// Forward Gauss-Krüger from Laenge and Breite in degrees on the current ellipsoid, around
        /// the meridian at 3 times Meridian degrees; Meridian is only read. Rechtswert gets the
        /// strip as millions digit plus 500,000: strip 3 and 12,345 m east give 3,512,345.
        /// </summary>
        public void GeogrGauss(double Laenge, double Breite, ref int Meridian, ref double Rechtswert, ref double Hochwert)
        {
            int Meridian_Grad;
            double dblTmp, l, nu, N;
            double M, B;
            double A0, A1, A2, A3, A4;
            double sm_a = this.sm_a;
            double sm_b = this.sm_b;
            double e2 = ((Math.Pow(sm_a, 2) - Math.Pow(sm_b, 2)) / Math.Pow(sm_b, 2));
            Meridian_Grad = Meridian * 3;
            l = (Laenge - Meridian_Grad) / cRohGrad;
            Breite /= cRohGrad; // bessel phi
            double n = (sm_a - sm_b) / (sm_a + sm_b);
            A0 = ((sm_a + sm_b) / 2) * (1.0 + (1.0 / 4.0) * Math.Pow(n, 2) + (1.0 / 64.0) * Math.Pow(n, 4));
            A1 = (-3.0 / 2.0) * n + (9.0 / 16.0) * Math.Pow(n, 3) - (3.0 / 32.0) * Math.Pow(n, 5);
            A2 = (15.0 / 16.0) * Math.Pow(n, 2) - (15.0 / 32.0) * Math.Pow(n, 4);
            A3 = (-35.0 / 48.0) * Math.Pow(n, 3) + (105.0 / 256.0) * Math.Pow(n, 5);
            A4 = (315.0 / 512.0) * Math.Pow(n, 4);
            M = A0 * (Breite + A1 * Math.Sin(2 * Breite) + A2 * Math.Sin(4 * Breite) + A3 * Math.Sin(6 * Breite) + A4 * Math.Sin(8 * Breite));
            // nu is the square root of e'^2 cos^2, so its square matches nu2 in MapLatLonToXY.
            nu = Math.Sqrt(e2 * Math.Pow(Math.Cos(Breite), 2));
            dblTmp = Math.Tan(Breite);
            N = Math.Pow(sm_a, 2) / (sm_b * Math.Sqrt(1 + Math.Pow(nu, 2)));

            Hochwert = M + (dblTmp / 2.0) * N * Math.Pow(Math.Cos(Breite), 2) * Math.Pow(l, 2)
        + (dblTmp / 24.0) * N * Math.Pow(Math.Cos(Breite), 4) * (5.0 - Math.Pow(dblTmp, 2) + (9.0) * Math.Pow(nu, 2) + 4.0 * Math.Pow(nu, 4)) * Math.Pow(l, 4)
        + (dblTmp / 720.0) * N * Math.Pow(Math.Cos(Breite), 6) * (61.0 - 58.0 * Math.Pow(dblTmp, 2) + Math.Pow(dblTmp, 4) + 270.0 * Math.Pow(nu, 2) - 330.0 * Math.Pow(dblTmp, 2) * Math.Pow(nu, 2)) * Math.Pow(l, 6)
        + (dblTmp / 40320.0) * N * Math.Pow(Math.Cos(Breite), 8) * (1385.0 - 3111.0 * Math.Pow(dblTmp, 2) + 543.0 * Math.Pow(dblTmp, 4) - Math.Pow(dblTmp, 6)) * Math.Pow(l, 8);
            B = N * Math.Cos(Breite) * l + (1.0 / 6.0) * N * Math.Pow(Math.Cos(Breite), 3) * (1.0 - Math.Pow(dblTmp, 2) + (Math.Pow(nu, 2))) * Math.Pow(l, 3)
        + (1 / 120.0) * N * Math.Pow(Math.Cos(Breite), 5) * (5.0 - 18.0 * Math.Pow(dblTmp, 2) + Math.Pow(dblTmp, 4) + 14.0 * Math.Pow(nu, 2) - 58.0 * Math.Pow(dblTmp, 2) * Math.Pow(nu, 2)) * Math.Pow(l, 5)
        + (1.0 / 5040.0) * N * Math.Pow(Math.Cos(Breite), 7) * (61.0 - 479.0 * Math.Pow(dblTmp, 2) + 179.0 * Math.Pow(dblTmp, 4) - Math.Pow(dblTmp, 6)) * Math.Pow(l, 7);
            Rechtswert = B + (Meridian_Grad / 3.0 + 0.5) * 1000000;
        }


        /// <summary>
        /// Inverse Gauss-Krüger returning Laenge and Breite in degrees. Meridian 0 is replaced by
        /// the easting's millions (3,512,345 gives 3) and written back to the caller. A Hochwert
        /// below 1,000,000 gets 5,000,000 added and a Rechtswert below 1,000,000 gets the strip
        /// prefix added, so shortened inputs are accepted.
        /// </summary>
        public void GaussGeogr(double Rechtswert, double Hochwert, ref double Laenge, ref double Breite, ref int Meridian)
        {
            {
                double dblTmp, e_quer2;
                double s1, nu, zone;
                double C0, C1, C2, C3, C4;
                double Meridian_Grad;
                double Rechtswert_tmp;
                double sm_a = this.sm_a;
                double sm_b = this.sm_b;
                e_quer2 = ((Math.Pow(sm_a, 2) - Math.Pow(sm_b, 2)) / Math.Pow(sm_b, 2));
                if (Meridian == 0)
                {
                    Meridian = Convert.ToInt32(Rechtswert) / 1000000;
                }

                Meridian_Grad = Meridian * 3;
                if (Hochwert < 1000000)
                {
                    Hochwert += 5000000;
                }

                if (Rechtswert < 1000000)
                {
                    Rechtswert += Meridian * 1000000;
                }
                // Distance east of the central meridian: 3,512,345 with strip 3 gives 12,345.
                Rechtswert_tmp = Rechtswert - Meridian * 1000000.0 - 500000;
                double dblA = (sm_a - sm_b) / (sm_a + sm_b);
                C1 = (3.0 / 2.0) * (dblA) - (27.0 / 32.0) * (Math.Pow(dblA, 3)) + (269.0 / 512.0) * (Math.Pow(dblA, 5));
                C2 = (21.0 / 16.0) * (Math.Pow(dblA, 2)) - (55.0 / 32.0) * (Math.Pow(dblA, 4));
                C3 = (151.0 / 96.0) * (Math.Pow(dblA, 3)) - (417.0 / 128.0) * (Math.Pow(dblA, 5));
                C4 = (1097.0 / 512.0) * (Math.Pow(dblA, 4));

                C0 = ((sm_a + sm_b) / 2.0) * (1.0 + (1.0 / 4.0) * (Math.Pow(dblA, 2)) + (1.0 / 64.0) * Math.Pow(dblA, 4));
                // Rectifying latitude in radians; the C series below turns it into the footpoint
                // latitude s1.
                double sigma = Hochwert / C0;

                s1 = C1 * Math.Sin(2.0 * sigma) + C2 * Math.Sin(4.0 * sigma) + C3 * Math.Sin(6.0 * sigma) + C4 * Math.Sin(8.0 * sigma);
                s1 = Math.Abs(sigma + s1);
                nu = Math.Sqrt(e_quer2 * Math.Pow(Math.Cos(s1), 2));

                dblTmp = Math.Pow(sm_a, 2) / (sm_b * Math.Sqrt(1 + Math.Pow(nu, 2)));
                // zone holds tan(s1) and feeds the series of both results.
                zone = Math.Tan(s1);
                double dblzone = zone;
                Breite = (s1 + ((dblzone / (2.0 * Math.Pow(dblTmp, 2)))) * (-1.0 - Math.Pow(nu, 2)) * Math.Pow(Rechtswert_tmp, 2)
            + ((dblzone / (24.0 * Math.Pow(dblTmp, 4)))) * (5.0 + 3.0 * Math.Pow(dblzone, 2) + 6.0 * Math.Pow(nu, 2) - 6.0 * Math.Pow(dblzone, 2) * Math.Pow(nu, 2) - 3.0 * Math.Pow(nu, 4) - 9.0 * Math.Pow(dblzone, 2) * Math.Pow(nu, 4)) * Math.Pow(Rechtswert_tmp, 4)
            + (dblzone / (720.0 * Math.Pow(dblTmp, 6))) * (-61.0 - 90.0 * Math.Pow(dblzone, 2) - 45.0 * Math.Pow(dblzone, 4) - 107.0 * Math.Pow(nu, 2) + 162.0 * Math.Pow(dblzone, 2) * Math.Pow(nu, 2) + 45.0 * Math.Pow(dblzone, 4) * Math.Pow(nu, 2)) * Math.Pow(Rechtswert_tmp, 6)
            + (dblzone / (40320.0 * Math.Pow(dblTmp, 8))) * (1385.0 + 3633.0 * Math.Pow(dblzone, 2) + 4095.0 * Math.Pow(dblzone, 4) + 1575 * Math.Pow(dblzone, 6)) * Math.Pow(Rechtswert_tmp, 8)) * cRohGrad;
                Laenge = Meridian_Grad + (1.0 / (dblTmp * Math.Cos(s1)) * Rechtswert_tmp + (1.0 / (6.0 * Math.Pow(dblTmp, 3) * Math.Cos(s1))) * (-1.0 - 2.0 * Math.Pow(zone, 2) - Math.Pow(nu, 2)) * Math.Pow(Rechtswert_tmp, 3)
            + (1.0 / (120.0 * Math.Pow(dblTmp, 5) * Math.Cos(s1))) * (5.0 + 28.0 * Math.Pow(zone, 2) + 24.0 * Math.Pow(zone, 4) + 6.0 * Math.Pow(nu, 2) + 8.0 * Math.Pow(zone, 2) * Math.Pow(nu, 2)) * Math.Pow(Rechtswert_tmp, 5)
            + (1.0 / (5040.0 * Math.Pow(dblTmp, 7) * Math.Cos(s1))) * (-61.0 - 662.0 * Math.Pow(zone, 2) - 1320.0 * Math.Pow(zone, 4) - 720.0 * Math.Pow(zone, 6)) * Math.Pow(Rechtswert_tmp, 7)) * cRohGrad;

            }
        }



    }




}
