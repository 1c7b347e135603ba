/*
 * Holds a planar or geographic coordinate pair with its reference system and checks X and Y
 * against a digit pattern for each system. It can detect the system from the digits, converts
 * between ETRS, Gauß-Krüger and geographic values through the NTv2 grid transformation, and
 * formats values for display. The X and Y properties clamp non-positive values to 0, while istOK,
 * getKoordinatenSystem_byKoordinaten and the Kilometerquadrat methods read the raw backing fields.
 * ConvertKoordinate feeds GetEntfernungInMeter and GeoGrafischeSchreibweise, and most display
 * members first require istOKUndKoordinateVorhanden. AlsText and the string constructor form a
 * round trip in the form x;y;system.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

using Serilog;




namespace JallaTia.Data.Datenhaltung
{
    /// <summary>
    /// Koordinatenklasse, bzw. alles was damit zu tun hat
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class Koordinate
    {
        #region Deklarationen ...

        /// <summary>
        /// Koordinatentrafo ausschließlich zum "Internetkonvertieren" !!!!!!!!!!!!
        /// </summary>
        private static NTv2Trafo _Trafo;

        /// <summary>
        /// Every read builds a fresh NTv2Trafo with the German grid table and stores it in _Trafo,
        /// replacing the earlier instance. ConvertKoordinate reads this property once per
        /// transformation call, so the GaußKrüger to geographic path creates two instances.
        /// </summary>
        public static NTv2Trafo KoordinatenTrafo
        {
            get
            {
                _Trafo = new NTv2Trafo("");
                _Trafo.GitterTabelle = NTv2Trafo.UnterstuetzteGitterTabellen.Deutschland;


                return _Trafo;
            }
        }


        /// <summary>
        /// Koordinatensystem
        /// </summary>
        public enum KoordSystem
        {
            /// <summary>
            /// The numbers are explicit, so a cast or a numeric string such as "3" maps to these
            /// members. AlsText writes the name, not the number.
            /// </summary>
            None = 0,
            GaußKrüger = 2,
            Geogr = 6,
            ETRS = 3,
        }

        /// <summary>
        /// Kennung des Bezugssystems zum Koordinatensystem
        /// </summary>
        public short Bezugssystem
        {
            get
            {

                // None and any undefined enum value fall to the default case and get the same code
                // as ETRS, 4.
                switch (Koordinatensystem)
                {
                    case KoordSystem.GaußKrüger:
                        return 1;

                    case KoordSystem.Geogr:
                        return 10;
                    case KoordSystem.ETRS:
                        return 4;

                    default:
                        return 4;
                }
            }

        }

        /// <summary>
        /// Ergebnis der Koordinatenprüfung
        /// </summary>
        public enum OK
        {
            /// <summary>
            /// The values work as flags: X_Nicht_OK (1) and Y_Nicht_OK (2) together give
            /// Beide_Nicht_OK (3), which is how istOK combines its two checks.
            /// </summary>
            Beide_OK = 0,
            X_Nicht_OK = 1,
            Y_Nicht_OK = 2,
            Beide_Nicht_OK = 3
        }

        // Für Prüfung der Koordinatensysteme
        /// <summary>
        /// 7 stellige Zahl beginnend mit 4, 5 oder 6, optional mit Nachkommastellen
        /// </summary>
        private const string RegExPattern_ETRS_X = @"^[4-6]{1}\d{6}(,\d+)?$";

        /// <summary>
        /// 8 stellige Zahl, deren erste zwei Ziffern aus 1 bis 3 bestehen, optional mit Nachkommastellen
        /// </summary>
        private const string RegExPattern_ETRS_Y = @"^[31-33]{2}\d{6}(,\d+)?$";

        /// <summary>
        /// 7 stellige Zahl beginnend mit 5, optional mit Nachkommastellen
        /// </summary>
        private const string RegExPattern_GK_X = @"^[5]{1}\d{6}(,\d+)?$";

        /// <summary>
        /// 7 stellige Zahl beginnend mit 2, 3 oder 4, optional mit Nachkommastellen
        /// </summary>
        private const string RegExPattern_GK_Y = @"^[2-4]{1}\d{6}(,\d+)?$";


        #endregion

        #region Propertys ...



        #region HäufigeAusgabeTexte

        /// <summary>
        /// XY-Anzeige für Standardanzeigen
        /// </summary>
        /// <returns></returns>
        public string XY_Anzeige
        {
            get
            {
                // Returns an empty string for a zero, negative or pattern-failing coordinate.
                if (istOKUndKoordinateVorhanden())
                {
                    return this.Y_Anzeige + "     " + this.X_Anzeige;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// x-Wert der Koordinate in Anzeigesprache
        /// </summary>
        /// <returns></returns>
        public string X_Anzeige
        {
            get
            {
                // Convert.ToInt32 rounds to the nearest integer (halves to even) and throws
                // OverflowException beyond the int range. Since the result has no fraction, the
                // optional decimals print nothing, so 5432100.6 becomes "54 32 101 m".
                return Convert.ToInt32(this.X).ToString("0# ## ###.### m");
            }
        }


        /// <summary>
        /// y-Wert der Koordinate in Anzeigesprache
        /// </summary>
        /// <returns></returns>
        public string Y_Anzeige
        {
            get
            {
                // Uses the same rounding as X_Anzeige but has one more leading digit slot, so an
                // eight-digit value such as 32543210 prints as "325 43 210 m".
                return Convert.ToInt32(this.Y).ToString("0## ## ###.### m");
            }
        }

        /// <summary>
        /// Schreibt die Koordinate im Format x;y
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Unlike AlsText, this omits the system, so the string constructor, which needs a
            // third part, cannot read it back.
            return this.X.ToString() + ";" + this.Y.ToString();
        }

        #endregion


        /// <summary>
        /// Für Anzeige mit Subkoordinaten in geografischen Format. Nur für Anzeige nutzen. 
        /// Ansonsten: BuildGradMinuteSekundeX.BuildGradMinuteSekundeY
        /// </summary>
        public string GeoGrafischeSchreibweise
        {
            get
            {
                if (istOKUndKoordinateVorhanden())
                {
                    // The result is a new object unless the coordinate is already geographic; in
                    // that case this instance itself is formatted.
                    Koordinate ww = this.ConvertKoordinate(Koordinate.KoordSystem.Geogr);
                    return (ww.BuildGradMinuteSekundeX() + ",   " + ww.BuildGradMinuteSekundeY());
                }
                else
                {
                    return ("keine Koordinaten");
                }
            }
        }



        #endregion

        #region Methoden unabhängig von Konstruktoren ...

        /// <summary>
        /// Bestimmung, welches Koordinatensystem vorliegt
        /// </summary>
        /// <param name="X">x-Wert zu prüfen</param>
        /// <param name="Y">y-Wert zu prüfen</param>
        /// <returns></returns>
        public static Koordinate.KoordSystem getKoordinatenSystem(double X, double Y)
        {
            // Both regexes run because & does not short-circuit, and ETRS is tried first. The two
            // systems cannot both match, since the ETRS Y pattern needs eight digits and the GK
            // one seven. For example, 5432100/32543210 gives ETRS, 5432100/3543210 gives
            // GaußKrüger, and degrees such as 50.1/8.6 give None. Fractional values match only
            // where the current culture writes a comma as decimal separator.
            if ((Regex.IsMatch(X.ToString(), RegExPattern_ETRS_X)) &
                    (Regex.IsMatch(Y.ToString(), RegExPattern_ETRS_Y)))
            {
                return Koordinate.KoordSystem.ETRS;
            }
            else if ((Regex.IsMatch(X.ToString(), RegExPattern_GK_X)) &
                     (Regex.IsMatch(Y.ToString(), RegExPattern_GK_Y)))
            {
                return Koordinate.KoordSystem.GaußKrüger; // Variable GK
            }
            else
            {
                return Koordinate.KoordSystem.None;
            }
        }



        /// <summary>
        /// Erzeugt eine Kopie der Koordinate, deren X- und Y-Wert jeweils um zufällig 1 bis 4 verschoben sind.
        /// </summary>
        /// <returns></returns>
        public Koordinate alsZufallsVersatz()
        {
            // rnd is static and shared by all instances, and it is seeded once, on first use.
            if (rnd == null)
            {
                // Instanz der Zufallsklasse erzeugen
                // GUID verwenden statt Date/Time
                rnd = new Random(System.Guid.NewGuid().GetHashCode());
            }
            // MemberwiseClone copies the raw fields and Koordinatensystem, so the copy keeps the
            // system and the original stays unchanged.
            Koordinate ret = this.MemberwiseClone() as Koordinate;
            // Zufallsversatz erzeugen
            int x = rnd.Next(1, 5);
            int y = rnd.Next(1, 5);

            // The += reads through the clamping getter, so a non-positive value restarts from 0. A
            // raw X of -3 plus an offset of 2 becomes 2, while 5432100 plus 2 becomes 5432102.
            ret.X += x;
            ret.Y += y;
            return ret;
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Standardkonstruktor, X und Y sind 0, das Koordinatensystem ist nicht gesetzt
        /// </summary>
        public Koordinate()
        {
        }

        /// <summary>
        /// Überladung des Konstruktors: liest Koordinate und Koordinatensystem aus dem Text
        /// </summary>
        /// <param name="Text">Text x;y;KOORDSYSTEM</param>
        public Koordinate(string Text)
        {
            // Text needs at least three ';'-separated parts in the order x;y;system, for example
            // "5432100;32543210;ETRS". Fewer parts throw IndexOutOfRangeException.
            string[] ab = Text.Split(';');
            // Enum.Parse is case-sensitive here and also accepts numeric strings such as "3". An
            // unknown name throws ArgumentException.
            this.Koordinatensystem = (Koordinate.KoordSystem)Enum.Parse(typeof(Koordinate.KoordSystem), ab[2]);
            // AlsText and this parser both use the current culture, so the round trip holds only
            // when the writer and the reader use the same decimal separator.
            this.X = Convert.ToDouble(ab[0]);
            this.Y = Convert.ToDouble(ab[1]);
        }

        /// <summary>
        /// Konvertiert die Koordinate zum Austausch als Text
        /// </summary>
        /// <returns></returns>
        public string AlsText()
        {
            // Writes the enum name, as in 5432100;32543210;ETRS. Because it reads X and Y,
            // negative raw values are written as 0.
            return this.X.ToString() + ";" + this.Y.ToString() + ";" + Koordinatensystem.ToString();
        }



        /// <summary>
        /// Überladung des Konstruktors: Anwender gibt Koordinatensystem vor
        /// </summary>
        /// <param name="KoordSystem">Koordinatensystem KoordSystem.GaußKrüger oder KoordSystem.ETRS</param>
        public Koordinate(Koordinate.KoordSystem KoordSystem)
        {
            // Only the system is set and X and Y stay 0. ConvertKoordinate returns such a 0/0
            // coordinate for targets it cannot reach.
            this.Koordinatensystem = KoordSystem;
        }



        /// <summary>
        /// Überladung des Konstruktors: Anwender gibt Koordinatensystem und Koordinaten vor
        /// </summary>
        /// <param name="KoordSystem">Koordinatensystem KoordSystem.GaußKrüger oder KoordSystem.ETRS</param>
        /// <param name="X">x-Anteil der Koordinate</param>
        /// <param name="Y">y-Anteil der Koordiante</param>
        public Koordinate(Koordinate.KoordSystem KoordSystem, double X, double Y)
        {
            this.Koordinatensystem = KoordSystem;
            this.Y = Y;
            this.X = X;

        }

        #endregion

        [DataMember]
        public double X
        {
            // Non-positive raw values read as 0 while _x keeps them. Members that read _x directly
            // still see the negative value.
            get { if (_x > 0) { return _x; } else return 0; }
            set { _x = value; }
        }

        private double _x;

        [DataMember]
        public double Y
        {
            // Clamps like X, so a raw _y of -4 reads as 0 here.
            get { if (_y > 0) { return _y; } else return 0; }
            set { _y = value; }
        }

        private double _y;


        private int getDigitRound()
        {
            // Gives 6 for geographic coordinates and 2 for every other system, None included.
            switch (this.Koordinatensystem)
            {
                case Koordinate.KoordSystem.ETRS:
                    return 2;
                case Koordinate.KoordSystem.GaußKrüger:
                    return 2;
                case Koordinate.KoordSystem.Geogr:
                    return 6;
                default:
                    return 2;
            }
        }

        [DataMember]
        public Koordinate.KoordSystem Koordinatensystem { get; set; }


        #region Koordinatentrafo via GITTER und NTv2  -- -  -- - > > >
        /// <summary>
        /// Wandlung zwischen ETRS und GK via Koordinatengitter
        /// </summary>
        /// <param name="Ziel">Zielkoordinatensystem</param>
        /// <returns></returns>
        public JallaTia.Data.Datenhaltung.Koordinate ConvertKoordinate(Koordinate.KoordSystem Ziel)
        {
            // When the target equals the current system, this very instance is returned, not a
            // copy, so changing the result also changes the original.
            if (Ziel != this.Koordinatensystem)
            {
                // Neue Koordinate.
                JallaTia.Data.Datenhaltung.Koordinate neuekoord = new Koordinate(Ziel);

                // A zero or negative X or Y skips every transformation and returns 0/0 in the
                // target system. So does any source/target pair without a branch, such as a source
                // or target of None.
                if ((Y > 0) & (X > 0))
                {
                    switch (this.Koordinatensystem)
                    {
                        case Koordinate.KoordSystem.ETRS:
                            switch (Ziel)
                            {
                                case Koordinate.KoordSystem.GaußKrüger:
                                    // Each transform call takes Y before X and returns its results
                                    // through ref in the same order, Y first. The ref variables
                                    // start from the new coordinate's zeros.
                                    double ryg = neuekoord.Y;
                                    double rxg = neuekoord.X;
                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(Y, X, NTv2Trafo.Koordinatensystem.ETRS, NTv2Trafo.Koordinatensystem.GaußKrüger, ref ryg, ref rxg);
                                    neuekoord.X = rxg;
                                    neuekoord.Y = ryg;
                                    break;

                                case Koordinate.KoordSystem.Geogr:
                                    double ry = neuekoord.Y;
                                    double rx = neuekoord.X;
                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(Y, X, NTv2Trafo.Koordinatensystem.ETRS, NTv2Trafo.Koordinatensystem.Geogr, ref ry, ref rx);
                                    neuekoord.X = rx;
                                    neuekoord.Y = ry;
                                    break;
                            }
                            break;

                        case Koordinate.KoordSystem.GaußKrüger:
                            switch (Ziel)
                            {
                                case Koordinate.KoordSystem.ETRS:
                                    double ae = neuekoord.Y;
                                    double se = neuekoord.X;

                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(Y, X, NTv2Trafo.Koordinatensystem.GaußKrüger, NTv2Trafo.Koordinatensystem.ETRS, ref ae, ref se);
                                    neuekoord.X = se;
                                    neuekoord.Y = ae;
                                    break;

                                case Koordinate.KoordSystem.Geogr:
                                    // neuekoord briefly holds the ETRS intermediate values even
                                    // though its system is already Geogr. The second call reads
                                    // them back through the clamping getters.
                                    double xb = neuekoord.Y;
                                    double xa = neuekoord.X;
                                    // über ETRS wandeln
                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(Y, X, NTv2Trafo.Koordinatensystem.GaußKrüger, NTv2Trafo.Koordinatensystem.ETRS, ref xb, ref xa);
                                    // Etrs > Geogr
                                    neuekoord.Y = xb;
                                    neuekoord.X = xa;
                                    double yb = neuekoord.Y;
                                    double ya = neuekoord.X;
                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(neuekoord.Y, neuekoord.X, NTv2Trafo.Koordinatensystem.ETRS, NTv2Trafo.Koordinatensystem.Geogr, ref yb, ref ya);
                                    neuekoord.Y = yb;
                                    neuekoord.X = ya;
                                    break;
                            }
                            break;

                        case Koordinate.KoordSystem.Geogr:
                            switch (Ziel)
                            {
                                case Koordinate.KoordSystem.ETRS:
                                    double NT1 = neuekoord.Y;
                                    double NT2 = neuekoord.X;
                                    // In this branch the first ref result goes to Y and the second
                                    // to X.
                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(Y, X, NTv2Trafo.Koordinatensystem.Geogr, NTv2Trafo.Koordinatensystem.ETRS, ref NT1, ref NT2);
                                    neuekoord.X = NT2;
                                    neuekoord.Y = NT1;
                                    break;

                                case Koordinate.KoordSystem.GaußKrüger:
                                    double NTQ2 = neuekoord.Y;
                                    double NTQ1 = neuekoord.X;
                                    // Geographic to GaußKrüger is a single call, unlike the
                                    // two-step path in the other direction.
                                    JallaTia.Data.Datenhaltung.Koordinate.KoordinatenTrafo.KoorTrafoPririlorNet(Y, X, NTv2Trafo.Koordinatensystem.Geogr, NTv2Trafo.Koordinatensystem.GaußKrüger, ref NTQ2, ref NTQ1);
                                    neuekoord.Y = NTQ2;
                                    neuekoord.X = NTQ1;
                                    break;
                            }
                            break;
                    }
                }
                return neuekoord;
            }
            else
            {
                return this;
            }
        }
        #endregion

        #region GKs: xy

        public KoordSystem getKoordinatenSystem_byKoordinaten()
        {
            // Works on the raw fields and stores the detected system, overwriting any earlier one,
            // even with None. A geographic value such as 50.1/8.6 therefore resets the system to
            // None.
            string stringx = Convert.ToString(this._x);
            string stringy = Convert.ToString(this._y);

            if ((Regex.IsMatch(stringx, RegExPattern_ETRS_X)) &
                (Regex.IsMatch(stringy, RegExPattern_ETRS_Y)))
            {
                this.Koordinatensystem = KoordSystem.ETRS;
                return KoordSystem.ETRS;
            }
            else if ((Regex.IsMatch(stringx, RegExPattern_GK_X)) &
                     (Regex.IsMatch(stringy, RegExPattern_GK_Y)))
            {
                this.Koordinatensystem = KoordSystem.GaußKrüger;
                return KoordSystem.GaußKrüger; // Variable GK
            }
            else
            {
                this.Koordinatensystem = KoordSystem.None;
                return KoordSystem.None;
            }


        }

        /// <summary>
        /// Shared random source for alsZufallsVersatz, created lazily on first use and never
        /// replaced afterwards.
        /// </summary>
        private static System.Random rnd;
        /// <summary>
        /// erweiterte ok-Prüfung: wenn Koordinate 0 ist, dann gilt das Object als nicht gesetzt
        /// </summary>
        /// <returns></returns>
        public bool istOKUndKoordinateVorhanden()
        {
            // istOK treats a zero axis as valid, so the extra > 0 checks are what reject a missing
            // coordinate. For example, ETRS 5432100/0 passes istOK but fails here. For Geogr and
            // None only the positivity checks remain.
            return (this.istOK() == OK.Beide_OK) & (Y > 0) & (X > 0);
        }


        /// <summary>
        /// überprüft die Koordinate gegen das gesetzte Koordinatensystem
        /// </summary>
        /// <returns></returns>
        public OK istOK()
        {
            // Starts from Beide_OK, and a zero raw value skips its regex, so it never marks its
            // axis as wrong. None matches no case and also returns Beide_OK.
            OK xxx = OK.Beide_OK;
            switch (this.Koordinatensystem)
            {
                case Koordinate.KoordSystem.ETRS:
                    // The regex sees the culture-formatted raw value, so a negative _x such as -5
                    // is checked and fails even though X reads 0.
                    string z = Convert.ToString(this._x);
                    string y = Convert.ToString(this._y);
                    if (this._x != 0)
                    {
                        if ((Regex.IsMatch(z, RegExPattern_ETRS_X)) == false)
                        {
                            xxx = OK.X_Nicht_OK;
                        }
                    }

                    if (this._y != 0)
                    {
                        if ((Regex.IsMatch(y, RegExPattern_ETRS_Y)) == false)
                        {
                            // An earlier X failure turns into Beide_Nicht_OK. For example, ETRS _x
                            // 123 and _y 456 both fail, giving 1 and then 3.
                            if (xxx == OK.X_Nicht_OK)
                            {
                                xxx = OK.Beide_Nicht_OK;
                            }
                            else
                            {
                                xxx = OK.Y_Nicht_OK;
                            }
                        }
                    }
                    return xxx;

                case Koordinate.KoordSystem.GaußKrüger: //Variable GK  OK
                    string z2 = Convert.ToString(this._x);
                    string y2 = Convert.ToString(this._y);
                    if (this._x != 0)
                    {
                        if ((Regex.IsMatch(z2, RegExPattern_GK_X)) == false)
                        {
                            xxx = OK.X_Nicht_OK;
                        }
                    }

                    if (this._y != 0)
                    {
                        if ((Regex.IsMatch(y2, RegExPattern_GK_Y)) == false)
                        {
                            if (xxx == OK.X_Nicht_OK)
                            {
                                xxx = OK.Beide_Nicht_OK;
                            }
                            else
                            {
                                xxx = OK.Y_Nicht_OK;
                            }
                        }
                    }
                    return xxx;

                case Koordinate.KoordSystem.Geogr:
                    // Alles OK im Sinne des Projektes
                    xxx = OK.Beide_OK;
                    break;
            }
            return xxx;

        }
        #endregion
        #region Entfernung

        /// <summary>
        /// Wenn es kein gültiges "X" und "Y"steht in _Koordinate, dann wird "double.MinValue"
        /// zurück gegeben
        /// </summary>
        /// <param name="Koordinate"></param>
        /// <returns></returns>
        public double GetEntfernungInMeter(JallaTia.Data.Datenhaltung.Koordinate Koordinate)
        {
            // Alles IMMER in ETRS vollziehen
            JallaTia.Data.Datenhaltung.Koordinate Ko1 = ConvertKoordinate(JallaTia.Data.Datenhaltung.Koordinate.KoordSystem.ETRS);
            // A null argument throws here. A side that is already ETRS is used as it is, and a
            // side that cannot be converted comes back as 0/0 and fails the check below.
            JallaTia.Data.Datenhaltung.Koordinate Ko2 = Koordinate.ConvertKoordinate(JallaTia.Data.Datenhaltung.Koordinate.KoordSystem.ETRS);

            if (Ko1.istOKUndKoordinateVorhanden() && Ko2.istOKUndKoordinateVorhanden())
            {
                // Plain Euclidean distance on the planar ETRS values. 5432100/32543210 to
                // 5432400/32543610 gives sqrt(300² + 400²) = 500.
                return Math.Sqrt(Math.Pow(Ko2.X - Ko1.X, 2) +
                                 Math.Pow(Ko2.Y - Ko1.Y, 2));
            }
            else
            {
                // double.MinValue is the negative sentinel for "no distance", so callers must test
                // for it before using the result as a length.
                return double.MinValue;
            }
        }

        #endregion

        #region Menschliche GPS-Anzeige ändern "deg":

        /// <summary>
        /// Kodierungsänderung für UI-Anzeige und andere Anwendungsfälle, wenn Geogr-Koordinaten gewünscht sind
        /// </summary>
        /// <returns></returns>
        public string BuildGradMinuteSekundeX()
        {
            // Splits decimal degrees into degrees, minutes and seconds. For 50.5125 that is 50
            // degrees, 30 minutes (0.5125·60 = 30.75) and 45 seconds (0.75·60). X is never
            // negative here because of the clamping getter.
            int nGrad = Convert.ToInt32(Math.Truncate(X));
            int nMinute = Convert.ToInt32(Math.Truncate((X - nGrad) * 60));
            double dSekunde = ((X - nGrad) * 60 - nMinute) * 60;
            // "#.##" rounds the seconds to two decimals and prints nothing for exactly 0, so 50.5
            // gives "50° 30' \"". The decimal separator follows the current culture.
            return nGrad.ToString() + "° " + nMinute.ToString() + "' " + dSekunde.ToString("#.##") + "\"";
        }

        /// <summary>
        /// Kodierungsänderung für UI-Anzeige und andere Anwendungsfälle
        /// </summary>
        /// <returns></returns>
        public string BuildGradMinuteSekundeY()
        {
            int nGrad = Convert.ToInt32(Math.Truncate(Y));
            int nMinute = Convert.ToInt32(Math.Truncate((Y - nGrad) * 60));
            double dSekunde = ((Y - nGrad) * 60 - nMinute) * 60;
            return nGrad.ToString() + "° " + nMinute.ToString() + "' " + dSekunde.ToString("#.##") + "\"";
        }


        #endregion

        #region Kilometerquadrat anordnen: 4 verschiedene Methoden

        /// <summary>
        /// Kilometerquadrat aus X im ETRS oder GK: die ersten vier Stellen des X-Wertes.
        /// Wenn geographische Koordinaten vorliegen, dann wird String.Empty zurück gegeben.
        /// </summary>
        /// <returns></returns>
        public string GetKilometerQuadrat_X()
        {
            string strKodi = string.Empty;

            // None matches neither branch and also returns an empty string.
            if (this.Koordinatensystem == KoordSystem.GaußKrüger || this.Koordinatensystem == KoordSystem.ETRS)
            {
                if (_x > 0)
                {
                    // The raw value is formatted with the current culture, so 5432100.5 gives
                    // "5432". A value of four or fewer characters gives an empty result.
                    string stri = _x.ToString().Trim();
                    if (stri.Length > 4) strKodi = stri.Substring(0, 4);
                }
            }
            else if (this.Koordinatensystem == KoordSystem.Geogr)
            {
                strKodi = string.Empty;
            }
            return strKodi;
        }

        /// <summary>
        /// Kilometerquadrat aus Y: im GK die ersten vier, im ETRS die ersten fünf Stellen des Y-Wertes.
        /// Wenn geographische Koordinaten vorliegen, dann wird String.Empty zurück gegeben.
        /// </summary>
        /// <returns></returns>
        public string GetKilometerQuadrat_Y()
        {
            string strKodi = string.Empty;

            if (this.Koordinatensystem == KoordSystem.GaußKrüger)
            {
                if (_y > 0)
                {
                    string stry = _y.ToString().Trim();
                    // GK keeps four leading characters, so 3543210 gives "3543".
                    if (stry.Length > 4) strKodi = stry.Substring(0, 4);
                }
            }
            else if (this.Koordinatensystem == KoordSystem.ETRS)
            {
                // Unlike the GK branch, this has no > 0 check and keeps five characters, so
                // 32543210 gives "32543". A zero _y formats as "0", which is too short and gives
                // an empty result.
                string stry = _y.ToString().Trim();
                if (stry.Length > 5) strKodi = stry.Substring(0, 5);
            }
            else if (this.Koordinatensystem == KoordSystem.Geogr)
            {
                strKodi = string.Empty;
            }
            return strKodi;
        }

        #endregion
    }
}
