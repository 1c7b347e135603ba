/*
 * Defines the program parameters as serializable data objects: order types with colours and field
 * labels, users, and the TIM settings with activities, vehicles, materials, staff templates and
 * pseudo order numbers. Records that implement iDORRENIXPrimärschlüssel expose a string key taken
 * from one of their own fields. The static LoadByPrimärschlüssel methods search the lists under
 * DATEN.Programmparameter for that key. Staff templates store only keys and resolve users and
 * vehicles through those lookups on every read, so the global parameter lists must be loaded
 * before those properties are read. Colours are kept as an #AARRGGBB hex string and turned into
 * System.Drawing.Color on demand.
 */
using IXRITRA.Funktionen;
using IXRITRA.Funktionen.MVVM;
using JallaTia.Data.Datenhaltung.JsonDB;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter
{
    #region DORRENIX_Programmparameter_Grundeinstellungen

    /// <summary>
    /// Basic settings. When built through the constructor, the order type list and the numbering
    /// object already exist, so callers can add to them without a null check.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_Grundeinstellungen
    {
        [System.Runtime.Serialization.DataMember]
        public List<DORRENIX_Programmparameter_Auftragsart> Auftragsarten { get; set; } = new List<DORRENIX_Programmparameter_Auftragsart>();

        [System.Runtime.Serialization.DataMember]
        public DORRENIX_Programmparameter_Grundeinstellungen_Auftragsnummerierung Auftragsnummerierung { get; set; } = new DORRENIX_Programmparameter_Grundeinstellungen_Auftragsnummerierung();

        /// <summary>
        /// Has no initializer, so it stays null until a coordinate is assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Koordinate Bürokoordinate { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string BüroKoordinateSuchbegriff { get; set; }
    }

    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_Grundeinstellungen_Auftragsnummerierung
    {
        /// <summary>
        /// Of the two year-length properties, only this one carries DataMember, so DataContract
        /// serialization writes and reads only this spelling.
        /// </summary>
        [Obsolete]
        [System.Runtime.Serialization.DataMember]
        public int AuftragsnummernJahrLänge { get; set; }

        public int AuftragsnummernJahrLaenge { get; set; }
    }

    /// <summary>
    /// Debug switches. This class has no DataContract attributes, unlike the other parameter
    /// classes here.
    /// </summary>
    public class DORRENIX_DEBUG_Parameter
    {
        /// <summary>
        /// Nullable, so that "not set" stays distinct from an explicit true or false.
        /// </summary>
        private bool? _DebugForceJallaTiaServerExtern = null;

        public bool? DebugForceJallaTiaServerExtern { get => _DebugForceJallaTiaServerExtern ; set => _DebugForceJallaTiaServerExtern = value ; }

        private bool _DebugAuftragsKoordinatenVorExportLeeren = false;

        public bool DebugForceAuftragsKoordinateNachladen
        {
            get {
                // Outside an attached debugger the getter reports false whatever was stored, so a
                // flag left on cannot take effect in a normal run.
                if (System.Diagnostics.Debugger.IsAttached)
                    return _DebugAuftragsKoordinatenVorExportLeeren ; 
                else
                    return false;
            }
            // The setter stores the value even without a debugger, so it takes effect as soon as a
            // debugger attaches.
            set {
                _DebugAuftragsKoordinatenVorExportLeeren = value ; 
            } 
        }
    }


    #endregion DORRENIX_Programmparameter_Grundeinstellungen

    #region DORRENIX_Programmparameter_Auftragsart
    /// <summary>
    /// An order type identified by its Bezeichnung, with a display colour and up to two field
    /// labels that are read by position.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_Auftragsart : iDORRENIXPrimärschlüssel
    {
        /// <summary>
        /// Turns HexColor into a Color. Eight hex digits are read as AARRGGBB and six digits as
        /// RRGGBB with full opacity.
        /// </summary>
        public System.Drawing.Color GetColor()
        {
            // -1 marks a component that could not be parsed.
            int[] ia = new[] { -1, -1, -1, -1 };
            string strHex = HexColor;
            // The leading '#' is optional; "#FF8800" and "FF8800" parse the same way.
            if (strHex.StartsWith("#"))
                strHex = strHex.Remove(0, 1);

            // Parsing stops at the first pair that fails, because Substring or Convert throws.
            // Pairs parsed before that keep their values, and the catch leaves the rest at -1.
            try
            {
                ia[0] = Convert.ToInt32(strHex.Substring(0, 2), 16);
                ia[1] = Convert.ToInt32(strHex.Substring(2, 2), 16);
                ia[2] = Convert.ToInt32(strHex.Substring(4, 2), 16);
                ia[3] = Convert.ToInt32(strHex.Substring(6, 2), 16);
            }
            catch(Exception) { }

            // If only the alpha slot is missing, the string is taken as RRGGBB and shifted right
            // with alpha 255. For example, "#FF8800" gives ia = {255,136,0,-1}, which becomes
            // A=255, R=255, G=136, B=0.
            if (ia[3] == -1)
            {
                ia[3] = ia[2];
                ia[2] = ia[1];
                ia[1] = ia[0];
                ia[0] = 255;
            }

            // If a component is still -1 here, FromArgb throws ArgumentException. For example,
            // "#FF" leaves {255,-1,-1,-1}, which the shift turns into (255,255,-1,-1). A null
            // HexColor already throws at StartsWith.
            return System.Drawing.Color.FromArgb(ia[0], ia[1], ia[2], ia[3]);
        }

        /// <summary>
        /// Writes the colour as "#" plus two uppercase hex digits each for A, R, G and B. Color.Red
        /// gives "#FFFF0000", which GetColor reads back unchanged.
        /// </summary>
        public void SetColor(System.Drawing.Color color) => HexColor = "#" + color.A.ToString("X2") + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");


        [DataMember]
        public string Bezeichnung { get; set; } = "";

        /// <summary>
        /// The default "#00000000" parses to alpha 0, which is fully transparent black.
        /// </summary>
        [DataMember]
        public string HexColor { get; set; } = "#00000000";

        /// <summary>
        /// Parses HexColor again on every read. Nothing is cached, so changes to HexColor show at
        /// once.
        /// </summary>
        public System.Drawing.Color Farbe => GetColor();

        /// <summary>
        /// Keeps the parsed RGB but forces alpha to 175 of 255, about 69 % opacity, whatever alpha
        /// is stored.
        /// </summary>
        public System.Drawing.Color FarbeMitAlphaAnpassung
        {
            get
            {
                var col = GetColor();
                return System.Drawing.Color.FromArgb(175 , col.R , col.G , col.B);
            }
        }

        /// <summary>
        /// Position matters: index 0 backs Feldbeschriftung1 and index 1 backs Feldbeschriftung2.
        /// </summary>
        [DataMember]
        public List<DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung> Feldbeschriftungen { get; set; } = new List<DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung>();

        public DORRENIX_Programmparameter_Auftragsart() { }

        /// <summary>
        /// Gives the same result as FarbeMitAlphaAnpassung: the parsed RGB with alpha 175.
        /// </summary>
        public System.Drawing.Color WPFFarbe
        {
            get {
                var col = Farbe;
                return System.Drawing.Color.FromArgb(175, col.R, col.G, col.B);
            }
        }

        /// <summary>
        /// The colour comes from a known colour name via Color.FromName. A name that is not a known
        /// colour yields all ARGB components zero, which is stored as "#00000000".
        /// </summary>
        public DORRENIX_Programmparameter_Auftragsart(string Bez , string Farbe)
        {
            this.Bezeichnung = Bez ;
            SetColor(System.Drawing.Color.FromName(Farbe));
        }

        public DORRENIX_Programmparameter_Auftragsart(string Bez , System.Drawing.Color Farbe)
        {
            this.Bezeichnung = Bez;
            SetColor(Farbe);
        }

        /// <summary>
        /// HexColor keeps its default transparent value.
        /// </summary>
        public DORRENIX_Programmparameter_Auftragsart(string Bez)
        {
            this.Bezeichnung = Bez ;
        }


        public override string ToString()
        {
            return Bezeichnung;
        }

        /// <summary>
        /// With an empty list this returns a fresh blank label that is not added to
        /// Feldbeschriftungen, so edits made to it are not kept.
        /// </summary>
        public DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung Feldbeschriftung1
        {
            get
            {
                if (Feldbeschriftungen.Any())
                {
                    return Feldbeschriftungen[0];
                }
                else
                {
                    return new DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung();
                }
            }
        }


        /// <summary>
        /// Needs at least two entries. Otherwise it returns a fresh detached blank label, as
        /// Feldbeschriftung1 does.
        /// </summary>
        public DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung Feldbeschriftung2
        {
            get
            {
                if (Feldbeschriftungen.Count > 1)
                {
                    return Feldbeschriftungen[1];
                }
                else
                {
                    return new DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung();
                }
            }
        }

        /// <summary>
        /// The key is the display name. Lookups compare against it, so two order types with the
        /// same Bezeichnung cannot be told apart by key.
        /// </summary>
        public string Primärschlüssel => Bezeichnung;
    }
    #endregion

    #region DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung
    /// <summary>
    /// A field label for an order type, with an optional list of drop-down choices and a visibility
    /// flag.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung : gsBindableBase
    {
        #region Eigenschaften 

        private string _Bezeichnung;

        [System.Runtime.Serialization.DataMember]
        public string Bezeichnung
        {
            get
            {
                return _Bezeichnung;
            }

            set
            {
                // The write goes through the base class SetProperty with the property name, unlike
                // the plain auto-properties in this class.
                SetProperty(ref _Bezeichnung , value , "Bezeichnung");
            }
        }


        [System.Runtime.Serialization.DataMember]
        public List<string> DropDownFelder { get; set; } = new List<string>();

        /// <summary>
        /// Labels start visible, both through this initializer and in each constructor.
        /// </summary>
        [DataMember]
        public bool Visible { get; set; } = true;

        #endregion Eigenschaften 

        #region Konstruktoren

        /// <summary>
        /// Sets Bezeichnung to an empty string rather than null, so display code reading it gets ""
        /// when nothing was set.
        /// </summary>
        public DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung()
        {
            Visible = true;
            Bezeichnung = string.Empty;
        }

        public DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung(string Bezeichnung , string Auswahl)
        {
            this.Bezeichnung = Bezeichnung;
            // Choices are separated by '|' and empty pieces are dropped. For example, "A||B|" adds
            // ["A","B"] and "" adds nothing. A null Auswahl throws on Split.
            this.DropDownFelder.AddRange(Auswahl.Split(new char[] { '|' } , StringSplitOptions.RemoveEmptyEntries).ToList());
            Visible = true;
        }

        /// <summary>
        /// Chains to the two-argument constructor with an empty choice string, so DropDownFelder
        /// stays empty.
        /// </summary>
        public DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung(string Bezeichnung)
            : this(Bezeichnung , "")
        {
        }

        #endregion Konstruktoren
    }
    #endregion

    #region DORRENIX_Programmparameter_Benutzer

    /// <summary>
    /// A user entry. Its key is Login, and the ID gives a second, integer lookup.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_PRIRILOR_Benutzer : iDORRENIXPrimärschlüssel
    {

        [System.Runtime.Serialization.DataMember]
        public string Login { get; set; }

        [DataMember]
        public bool Administrator { get; set; } = false;               //Berechtigung zum Zugriff auf die Adminoberfläche

        [System.Runtime.Serialization.DataMember]
        public string Echtername { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int ID { get; set; }


        public DORRENIX_Programmparameter_PRIRILOR_Benutzer()
        { }

        /// <summary>
        /// Gibt TRUE zurück , falls der Benutzer das Login Chef hat oder Admin ist
        /// </summary>
        /// <returns></returns>
        public bool IstChefOrAdmin() => Login == "Chef" || Administrator;

        /// <summary>
        /// Finds the user whose Login equals the key, with null on either side treated as "". A
        /// null key therefore matches a user whose Login is null or empty. Throws
        /// KeyNotFoundException when nothing matches; the first match wins on duplicates.
        /// </summary>
        public static DORRENIX_Programmparameter_PRIRILOR_Benutzer LoadByPrimärschlüssel(string Schlüssel)
        {
            var theItem = DATEN.Programmparameter.PRIRILORBenutzer.Where(x => (x.Primärschlüssel ?? "") == (Schlüssel ?? "")).FirstOrDefault();
            if (theItem == null)
            {
                throw new KeyNotFoundException($"Es wurde kein Benutzer mit dem Schlüssel {Schlüssel} gefunden");
            }
            return theItem;
        }

        /// <summary>
        /// Unlike the string overload, this one returns null when no user has the ID instead of
        /// throwing. Callers must check the result.
        /// </summary>
        public static DORRENIX_Programmparameter_PRIRILOR_Benutzer LoadByPrimärschlüssel(int ID)
        {
            var theItem = DATEN.Programmparameter.PRIRILORBenutzer.Where(x => x.ID == ID).FirstOrDefault();
            if (theItem == null)
            {
                return null;
            }
            return theItem;
        }

        /// <summary>
        /// Gibt den Benutzernamen für die Anzeige in ToString zurück
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the real name; this is null if Echtername was never set.
            return Echtername;
        }

        /// <summary>
        /// Login is the key, so it also feeds IstChefOrAdmin and the staff template slots.
        /// </summary>
        public string Primärschlüssel { get => Login; }
    }

    #endregion

    #region DORRENIX_Programmparameter_TIM_Einstellungen

    /// <summary>
    /// TIM settings. Activities are held in one list and split by their Art code through computed
    /// views.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen
    {
        #region Eigenschaften 

        [DataMember]
        public List<DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit> TIMTätigkeiten { get; set; } = new List<DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit>();

        /// <summary>
        /// The three views filter by Art "A", "I" or "O". An activity with null or any other Art
        /// shows in none of them. Each read builds a new list, so adding to a view leaves
        /// TIMTätigkeiten unchanged.
        /// </summary>
        public List<DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit> TIM_AußendienstTätigkeiten { get => TIMTätigkeiten.Where(x => (x.Art ?? "") == "A").ToList(); }

        public List<DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit> TIM_InnendienstTätigkeiten { get => TIMTätigkeiten.Where(x => (x.Art ?? "") == "I").ToList(); }

        public List<DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit> TIM_OrganisationsTätigkeiten { get => TIMTätigkeiten.Where(x => (x.Art ?? "") == "O").ToList(); }


        [DataMember]
        public DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNr TIM_Pseudoaufträge { get; set; } = new DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNr();

        [DataMember]
        public List<DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug> TIM_Fahrzeuge { get; set; } = new List<DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug>();

        [DataMember]
        public List<DORRENIX_Programmparameter_TIM_Einstellungen_MitarbeiterSchablonen> TIM_Mitarbeiter_Schablonen { get; set; } = new List<DORRENIX_Programmparameter_TIM_Einstellungen_MitarbeiterSchablonen>();

        [DataMember]
        public List<DORRENIX_Programmparameter_TIM_Einstellungen_Material> TIM_Materialien { get; set; } = new List<DORRENIX_Programmparameter_TIM_Einstellungen_Material>();
        #endregion Eigenschaften 

        #region Konstruktoren

        public DORRENIX_Programmparameter_TIM_Einstellungen()
        {

        }

        #endregion Konstruktoren

        /// <summary>
        /// Collects the names of activities from the chosen categories in a fixed order: field
        /// service, then office, then organisation. With all three flags false it returns an empty
        /// list.
        /// </summary>
        public List<string> GetTimTätigkeiten(bool Außendienst , bool Innendienst , bool Organisation)
        {
            var Liste = new List<DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit>();

            if (Außendienst)
            {
                Liste.AddRange(TIM_AußendienstTätigkeiten);
            }
            if (Innendienst)
            {
                Liste.AddRange(TIM_InnendienstTätigkeiten);
            }
            if (Organisation)
            {
                Liste.AddRange(TIM_OrganisationsTätigkeiten);
            }
            return Liste.Select(x => x.Bezeichnung).Distinct().ToList();
        }         // Gibt ie Tätigkeiten zurück in den gewünshcten Kategorien
    }
    #endregion DORRENIX_Programmparameter_TIM_Einstellungen

    #region DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug

    /// <summary>
    /// A vehicle whose key is its licence plate (Kennzeichen).
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug : iDORRENIXPrimärschlüssel
    {
        [System.Runtime.Serialization.DataMember]
        public string Bemerkung { get; set; }

        /// <summary>
        /// -1 marks a vehicle with no sort position assigned yet.
        /// </summary>
        [DataMember]
        public int Sortierung { get; set; } = -1;

        [System.Runtime.Serialization.DataMember]
        public string Kennzeichen { get; set; }

        public DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug()
        {
        }

        /// <summary>
        /// Searches the TIM vehicle list by plate, with null treated as "". Throws
        /// KeyNotFoundException when no vehicle matches.
        /// </summary>
        public static DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug LoadByPrimärschlüssel(string Schlüssel)
        {
            var theItem = DATEN.Programmparameter.TIM.TIM_Fahrzeuge.Where(x => (x.Primärschlüssel ?? "") == (Schlüssel ?? "")).FirstOrDefault();
            if (theItem == null)
            {
                throw new KeyNotFoundException($"Es wurde kein Fahrzeug mit dem Schlüssel {Schlüssel} gefunden");
            }
            return theItem;
        }

        /// <summary>
        /// Falls back from plate to remark to "unbekannt", so the display never shows an empty or
        /// whitespace text.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(Kennzeichen))
            {
                return Kennzeichen;
            }
            else if (!string.IsNullOrWhiteSpace(Bemerkung))
            {
                return Bemerkung;
            }
            else
            {
                return "unbekannt";
            }
        }

        /// <summary>
        /// A vehicle with no plate has a null key, which LoadByPrimärschlüssel matches as "".
        /// </summary>
        public string Primärschlüssel => Kennzeichen;
    }

    #endregion DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug

    #region DORRENIX_Programmparameter_TIM_Einstellungen_Material

    /// <summary>
    /// A material keyed by its singular name. The plural name is carried only for display.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen_Material : iDORRENIXPrimärschlüssel
    {
        #region Eigenschaften 

        [System.Runtime.Serialization.DataMember]
        public string BezeichnungSingular { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string BezeichnungPlural { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int Sortierung { get; set; }

        #endregion Eigenschaften 

        #region Konstruktoren

        public DORRENIX_Programmparameter_TIM_Einstellungen_Material()
        {
        }

        #endregion Konstruktoren

        public override string ToString()
        {
            return BezeichnungSingular;
        }

        public string Primärschlüssel => BezeichnungSingular;

        /// <summary>
        /// Same lookup rules as the vehicle lookup: null keys compare as "", the first match wins,
        /// and a miss throws KeyNotFoundException.
        /// </summary>
        public static DORRENIX_Programmparameter_TIM_Einstellungen_Material LoadByPrimärschlüssel(string Schlüssel)
        {
            var theItem = DATEN.Programmparameter.TIM.TIM_Materialien.Where(x => (x.Primärschlüssel ?? "") == (Schlüssel ?? "")).FirstOrDefault();
            if (theItem == null)
            {
                throw new KeyNotFoundException($"Es konnte kein Material mit dem Schlüssel {Schlüssel} gefunden werden");
            }
            return theItem;
        }
    }
    #endregion DORRENIX_Programmparameter_TIM_Einstellungen_Material

    #region DORRENIX_Programmparameter_TIM_Einstellungen_MitarbeiterSchablonen

    /// <summary>
    /// A staff template holding up to five users and a vehicle. It serializes only key strings and
    /// resolves the objects on every read.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen_MitarbeiterSchablonen : iDORRENIXPrimärschlüssel
    {
        [System.Runtime.Serialization.DataMember]
        public string Bezeichnung { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string MitarbeiterSchlüssel1 { get; set; }

        /// <summary>
        /// JsonIgnore keeps System.Text.Json from writing the resolved object, and the missing
        /// DataMember keeps DataContract serialization from writing it. Only the key strings are
        /// stored.
        /// </summary>
        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer Mitarbeiter1
        {
            get
            {
                // A null, empty or whitespace key means an empty slot and yields null. A non-empty
                // key of a user that no longer exists makes the lookup throw KeyNotFoundException
                // instead.
                if (!string.IsNullOrWhiteSpace(MitarbeiterSchlüssel1))
                {
                    return DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(MitarbeiterSchlüssel1);
                }
                return null;
            }
            // Stores only the user's Login, and null clears the slot. A later change to that
            // user's Login detaches the template.
            set
            {
                if (value != null)
                {
                    MitarbeiterSchlüssel1 = value.Primärschlüssel;
                }
                else
                {
                    MitarbeiterSchlüssel1 = null;
                }
            }
        }

        /// <summary>
        /// Slots 2 to 5 follow the same pattern as slot 1: a serialized key string plus an ignored
        /// property that resolves it against the user list.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string MitarbeiterSchlüssel2 { get; set; }

        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer Mitarbeiter2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(MitarbeiterSchlüssel2))
                {
                    return DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(MitarbeiterSchlüssel2);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    MitarbeiterSchlüssel2 = value.Primärschlüssel;
                }
                else
                {
                    MitarbeiterSchlüssel2 = null;
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string MitarbeiterSchlüssel3 { get; set; }

        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer Mitarbeiter3
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(MitarbeiterSchlüssel3))
                {
                    return DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(MitarbeiterSchlüssel3);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    MitarbeiterSchlüssel3 = value.Primärschlüssel;
                }
                else
                {
                    MitarbeiterSchlüssel3 = null;
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string MitarbeiterSchlüssel4 { get; set; }

        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer Mitarbeiter4
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(MitarbeiterSchlüssel4))
                {
                    return DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(MitarbeiterSchlüssel4);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    MitarbeiterSchlüssel4 = value.Primärschlüssel;
                }
                else
                {
                    MitarbeiterSchlüssel4 = null;
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string MitarbeiterSchlüssel5 { get; set; }

        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer Mitarbeiter5
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(MitarbeiterSchlüssel5))
                {
                    return DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(MitarbeiterSchlüssel5);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    MitarbeiterSchlüssel5 = value.Primärschlüssel;
                }
                else
                {
                    MitarbeiterSchlüssel5 = null;
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string BüroFahrzeugSchlüssel { get; set; }

        /// <summary>
        /// Resolves the stored plate against the TIM vehicle list. A plate with no matching vehicle
        /// throws KeyNotFoundException from the getter.
        /// </summary>
        [JsonIgnore]
        public DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug BüroFahrzeug
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(BüroFahrzeugSchlüssel))
                {
                    return DORRENIX_Programmparameter_TIM_Einstellungen_Fahrzeug.LoadByPrimärschlüssel(BüroFahrzeugSchlüssel);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    BüroFahrzeugSchlüssel = value.Primärschlüssel;
                }
                else
                {
                    BüroFahrzeugSchlüssel = null;
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string privatFahrzeugSchlüssel { get; set; }

        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer privatFahrzeug
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(privatFahrzeugSchlüssel))
                {
                    return DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(privatFahrzeugSchlüssel);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    privatFahrzeugSchlüssel = value.Primärschlüssel;
                }
                else
                {
                    privatFahrzeugSchlüssel = null;
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int Sortierung { get; set; }

        public DORRENIX_Programmparameter_TIM_Einstellungen_MitarbeiterSchablonen()
        {
        }

        public override string ToString()
        {
            return Bezeichnung;
        }

        /// <summary>
        /// The key is the template's Bezeichnung.
        /// </summary>
        [JsonIgnore]
        public string Primärschlüssel => Bezeichnung;
    }
    #endregion DORRENIX_Programmparameter_TIM_Einstellungen_MitarbeiterSchablonen

    #region DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNr

    /// <summary>
    /// Holds the configurable pseudo order numbers, each of which can be switched active or
    /// inactive.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNr : gsBindableBase
    {
        #region Eigenschaften 

        [System.Runtime.Serialization.DataMember]
        public List<DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNrItm> PseudoAuftragsNrListe { get; set; } = new List<DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNrItm>();

        #endregion Eigenschaften 

        #region Konstruktoren

        public DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNr()
        {

        }

        #endregion Konstruktoren

        /// <summary>
        /// Returns the active numbers that are valid now, sorted ascending. A number counts as
        /// current if it starts or ends with the last two digits of the current year, or starts or
        /// ends with "??", which marks it as valid in any year.
        /// </summary>
        public List<string> GetAktivePseudonummern()
        {
            var retList = new List<string>();
            // Taking the substring from index 2 of a four-digit year leaves its last two digits.
            var aktJahr2 = DateTime.Now.Year.ToString().Substring(2);
            foreach (var item in (from x in PseudoAuftragsNrListe where x.PseudoAuftragAktiv == true select x))
            {
                // The non-short-circuit | evaluates all four tests. An active item with a null
                // number therefore throws NullReferenceException. For example, "??100" always
                // qualifies, while a number with another year prefix is left out.
                if (item.PseudoAuftragNummer.StartsWith(aktJahr2) | item.PseudoAuftragNummer.EndsWith(aktJahr2) | item.PseudoAuftragNummer.StartsWith("??") | item.PseudoAuftragNummer.EndsWith("??"))
                {
                    retList.Add(item.PseudoAuftragNummer);
                }
            }
            // orderby on strings uses the default culture-sensitive string comparison, not a
            // numeric one, so "100" sorts before "99".
            var returnList = (from x in retList orderby x ascending select x).ToList();
            return returnList;
        }
    }

    #endregion DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNr

    #region DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNrItm

    /// <summary>
    /// One pseudo order number with its active flag and a remark. Each property is written through
    /// SetProperty with its name.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNrItm : gsBindableBase
    {
        #region Felder 

        /// <summary>
        /// New items start active with an empty number and remark.
        /// </summary>
        private bool _PseudoAuftragAktiv = true;

        private string _PseudoAuftragNummer = "";

        private string _PseudoAuftragBemerkung = "";
        #endregion Felder 

        #region Eigenschaften 

        [System.Runtime.Serialization.DataMember]
        public bool PseudoAuftragAktiv
        {
            get
            {
                return _PseudoAuftragAktiv;
            }

            set
            {
                SetProperty(ref _PseudoAuftragAktiv , value , "PseudoAuftragAktiv");
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string PseudoAuftragNummer
        {
            get
            {

                return _PseudoAuftragNummer;
            }

            set
            {
                SetProperty(ref _PseudoAuftragNummer , value , "PseudoAuftragNummer");
            }
        }



        /// <summary>
        /// Display form of the number with the "??" marker removed from either end. For example,
        /// "??123" and "123??" both show "123". A null number shows as "".
        /// </summary>
        public string Auftragsnummer_für_Anzeige
        {
            get
            {
                if (PseudoAuftragNummer != null)
                {
                    // Numbers of two characters or fewer are shown unchanged, so a bare "??" is
                    // not reduced to an empty text.
                    if (PseudoAuftragNummer.Length > 2)
                    {
                        if (PseudoAuftragNummer.StartsWith("??"))
                        {
                            return PseudoAuftragNummer.Substring(2);
                        }
                        else if (PseudoAuftragNummer.EndsWith("??"))
                        {
                            return PseudoAuftragNummer.Substring(0, PseudoAuftragNummer.Length - 2);
                        }
                    }
                    // Only one end is trimmed: the start is checked first, so "??12??" shows
                    // "12??".
                    return PseudoAuftragNummer;
                }
                return "";
            }
        }


        [System.Runtime.Serialization.DataMember]
        public string PseudoAuftragBemerkung
        {
            get
            {

                return _PseudoAuftragBemerkung;
            }

            set
            {
                SetProperty(ref _PseudoAuftragBemerkung , value , "PseudoAuftragBemerkung");
            }
        }

        #endregion Eigenschaften 

        #region Konstruktoren

        public DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNrItm()
        {

        }

        #endregion Konstruktoren
    }

    #endregion DORRENIX_Programmparameter_TIM_Einstellungen_PseudoAuftragsNrItm


    #region DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit

    /// <summary>
    /// An activity keyed by its name. Art decides which category view lists it.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit : iDORRENIXPrimärschlüssel
    {
        #region Eigenschaften 

        [System.Runtime.Serialization.DataMember]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Expected values are "A", "I" and "O". Other values keep the activity out of every view
        /// and out of GetTimTätigkeiten.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Art { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int Sortierung { get; set; }
        #endregion Eigenschaften 

        #region Konstruktoren

        public DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit()
        {
        }
        #endregion Konstruktoren

        public override string ToString()
        {
            return Bezeichnung;
        }

        [JsonIgnore]
        public string Primärschlüssel => Bezeichnung;
    }
    #endregion DORRENIX_Programmparameter_TIM_Einstellungen_Tätigkeit

    #region DORRENIX_Programmparameter_Vermessungsstelle

    /// <summary>
    /// A surveying office entry. Its name is both its display text and its key, and it starts as ""
    /// rather than null.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class DORRENIX_Programmparameter_Vermessungsstelle : iDORRENIXPrimärschlüssel
    {
        #region Eigenschaften 

        [System.Runtime.Serialization.DataMember]
        public string Bezeichnung { get; set; } = "";
        #endregion Eigenschaften 

        #region Konstruktoren

        public DORRENIX_Programmparameter_Vermessungsstelle()
        {
        }
        #endregion Konstruktoren

        public override string ToString()
        {
            return Bezeichnung;
        }

        [JsonIgnore]
        public string Primärschlüssel => Bezeichnung;
    }
    #endregion DORRENIX_Programmparameter_Vermessungsstelle

}
