using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using JallaTia.Data.Datenhaltung.DORRENIX_Adresse;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Ablaufdaten;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Auftrag_Beteiligter;
using JallaTia.Data.Datenhaltung.DORRENIX_DokEx;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
using JallaTia.Data.Datenhaltung.DORRENIX_TIM_Stundenzettel;
using JallaTia.Data.Datenhaltung.JsonDB;
using Serilog;
using System.Runtime.Serialization.Json;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag {
    /// <summary>
    /// Die DORRENIX_Auftrag Klasse repräsentiert einen PRIRILOR2go Auftrag mit allen seinen Eigenschaften.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag : JsonDB.JsonDatenSpeicherung, After_Json_DeserializeObject, Before_Json_SerializeObject {

        [NonSerialized()]
        internal static readonly ILogger log = Serilog.Log.ForContext<DORRENIX_Auftrag>();

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref=" DORRENIX_Auftrag "/> Klasse.
        /// </summary>
        public DORRENIX_Auftrag() {
        }

        #region Properties

        [JsonIgnore()]
        public bool IstVorschau { get; set; } = false;

        [JsonIgnore()]
        public bool Vollständig { get; set; } = false;

        [DataMember()]
        public List<DORRENIX_DokEx.DORRENIX_DokEx> RemoteDokEx { get; set; } = new List<DORRENIX_DokEx.DORRENIX_DokEx>();
        [DataMember()]
        public JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Auftrag_Metadaten Metadaten { get; set; } = new JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Auftrag_Metadaten();

        /// <summary>
        /// Default Koordinaten / Koordinatensystem des Objektes (Objektpunkt)
        /// ab PRIRILOR3: sollte dies die Grundlage für die Weiterverarbeitung des Auftrags sein und Teil der Auftragsdaten sein
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [DataMember()]
        public Koordinate Koordinate { get; set; } = new Koordinate(global::JallaTia.Data.Datenhaltung.Koordinate.KoordSystem.ETRS);


        /// <summary>
        /// Vermessungsstelle welchem dieser Auftrag zugewiesen ist.
        /// </summary>
        [DataMember()]
        public DORRENIX_Programmparameter_Vermessungsstelle Vermessungstelle { get; set; } = new DORRENIX_Programmparameter_Vermessungsstelle();

        /// <summary>
        /// Auftragsarten
        /// </summary>
        [DataMember()]
        public List<DORRENIX_Auftrag_Auftragsart> Auftragsarten { get; set; } = new List<DORRENIX_Auftrag_Auftragsart>();

        /// <summary>
        /// Flurstücke
        /// </summary>
        [DataMember()]
        public List<DORRENIX_Auftrag_Flurstueck> Flurstücke { get; set; } = new List<DORRENIX_Auftrag_Flurstueck>();


        private string _AuftragsnummerIntern = "";

        /// <summary>
        /// Gibt an, das die letzten beiden Stellen der Auftragsnummer den
        /// letzten beiden Jahresziffern der Auftragsnummer entspricht
        /// </summary>
        /// <returns></returns>
        [DataMember()]
        public int LaufendeNrDerAuftragsnummer { get; set; } = -1;



        /// <summary>
        /// Stammdatenfelder
        /// </summary>
        [DataMember()]
        public List<DORRENIX_Auftrag_Stammdaten_Feld> Stammdatenfelder { get; set; } = new List<DORRENIX_Auftrag_Stammdaten_Feld>();

        /// <summary>
        /// Auftragsinfo 1 (z.B. für Baumauftrag: Baumnummer)
        /// </summary>
        [DataMember()]
        public DORRENIX_Auftrag_Stammdaten_Feld AuftragInfo1 { get; set; } = new DORRENIX_Auftrag_Stammdaten_Feld();

        /// <summary>
        /// Auftragsinfo 2 (z.B. für Baumauftrag: Strasse)
        /// </summary>
        [DataMember()]
        public DORRENIX_Auftrag_Stammdaten_Feld AuftragInfo2 { get; set; } = new DORRENIX_Auftrag_Stammdaten_Feld();


        /// <summary>
        /// Liste der Auftragsbeteiligten
        /// </summary>
        [DataMember()]
        public List<DORRENIX_Auftrag_Beteiligter.DORRENIX_Auftrag_Beteiligter> Auftragsbeteiligte { get; set; } = new List<DORRENIX_Auftrag_Beteiligter.DORRENIX_Auftrag_Beteiligter>();

        [DataMember()]
        public List<DORRENIX_Ablaufdaten_Seite> Ablaufdaten { get; set; } = new List<DORRENIX_Ablaufdaten_Seite>();

        [DataMember()]
        public string PostIt { get; set; } = string.Empty;

        [DataMember()]
        public List<DORRENIX_Auftrag_Rechnung> Rechnungen { get; set; } = new List<DORRENIX_Auftrag_Rechnung>();

        #endregion Properties


        private bool _PseudoAuftrag = false;
        private List<DORRENIX_Auftrags_Foto> _Auftragfotos;
        private DORRENIX_TIM_Stundenzettel.DORRENIX_TIM_Stundenzettel _stundenzettel;
        private string _Notizen;
        private Timer _timerSpeicher;

        [JsonIgnore()]
        public bool AutomatischesSpeichernErlauben { get; set; } = false;



        /// <summary>
        /// Gibt an, wer den Auftrag erstellt hat.
        /// </summary>
        /// <returns></returns>
        [DataMember()]
        public ErstellerBearbeiter Erstellt { get; set; } = new ErstellerBearbeiter();

        /// <summary>
        /// Gibt an, wer den Auftrag bearbeitet hat.
        /// </summary>
        /// <returns></returns>
        [DataMember()]
        public ErstellerBearbeiter Bearbeitet { get; set; } = new ErstellerBearbeiter();

        [JsonIgnore()]
        public bool FürDORRENIXVollständig {
            get {
                // Wenn der Auftrag vollständig ist, enthält er alle Daten, die für DORRENIX
                // nutz- bzw. weiterverarbeitbar sind.

                // Der Auftrag kann aber auch unvollständig sein!
                // z.B. wenn aus einem Partnerprogramm ein Auftrag angelegt wird,
                // um die Auftragsbearbeitung zu Starten
                // es aber nicht gemacht wird.
                // In Diesem Fall fehlt aber etwas. Das ganze Zeug wird beim synchronisieren
                // auf keinen Fall vom PC (DORRENIX) überschrieben.
                // Wenn die Nummer nicht und keine Auftragsart angegeben sind,
                // dann werden die Informationen NICHT nach DORRENIX
                // synchronisiert oder versendet

                // Vollständiger Auftrag
                if (Vollständig) {
                    return true;
                }

                // Nummer angegeben und mindestens eine Auftragsart

                else if (!string.IsNullOrWhiteSpace(Auftragsnummer) && Auftragsarten != null && Auftragsarten.Any()) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// internes Hilfsmarkerfeld synchronizer 3
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? wg = null;

        /// <summary>
        /// Initialisiert die Instanz der <see cref="DORRENIX_Auftrag"/> Klasse.
        /// </summary>
        /// <param name="Pseudoauftrag"></param>
        /// <param name="Nr"></param>
        /// <param name="PrimärAuftragsart"></param>
        public DORRENIX_Auftrag(bool Pseudoauftrag, string Nr, DORRENIX_Programmparameter_Auftragsart PrimärAuftragsart) {
            Start(Pseudoauftrag, Nr, PrimärAuftragsart);
        }


        /// <summary>
        /// Initialisiert die Instanz der <see cref="DORRENIX_Auftrag"/> Klasse.
        /// </summary>
        /// <param name="Nr"></param>
        /// <param name="PrimärAuftragsart"></param>
        public DORRENIX_Auftrag(string Nr, DORRENIX_Programmparameter_Auftragsart PrimärAuftragsart) {
            Start(false, Nr, PrimärAuftragsart);
        }


        /// <summary>
        /// Initialisiert die Instanz der <see cref="DORRENIX_Auftrag"/> Klasse.
        /// </summary>
        /// <param name="Pseudoauftrag"></param>
        /// <param name="Nr"></param>
        /// <param name="PrimärAuftragsart"></param>
        private void Start(bool Pseudoauftrag, string Nr, DORRENIX_Programmparameter_Auftragsart PrimärAuftragsart) {

            // Start runs from both parameterised constructors. It creates the order folder under
            // DATEN.Datenpfad and writes the initial .dorrenix file there, so constructing an order
            // always touches the file system.
            PseudoAuftrag = Pseudoauftrag; // Dieser Auftrag kann (auch) aus dem G2Go-Planner demonstriert werden, daher PseudoAuftrag
            // Nr must not be null, because Trim is called on it. The trimmed value becomes both
            // the folder name and the .dorrenix file name.
            Nr = Nr.Trim();

            // Basisdaten setzen
            istInPririlor2GoAngelegt = true;
            // PseudoAuftrag is assigned before this, and the order matters. The setter of
            // AuftragsnummerIntern reads PseudoAuftrag to pick LaufendeNrDerAuftragsnummer: -3 for
            // a pseudo order, -2 for a number starting with "1900", 0 otherwise.
            AuftragsnummerIntern = Nr;

            // Felder wegen Neukontrolle anlegen
            Stammdatenfelder = new List<DORRENIX_Auftrag_Stammdaten_Feld>();
            // Exactly twelve master data fields are created. After_DeserializeObject labels field
            // i with Feldbeschriftungen[i + 2], StammdatenfelderResetten writes indexes 0 to 4,
            // and GetQrCodeAustausch reads indexes 0 to 4. Fewer than five fields makes those
            // calls throw.
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Stammdatenfelder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());

            // Ordner anlegen
            string Ziel = Path.Combine(DATEN.Datenpfad, AuftragsnummerIntern);
            // CreateDirectory also creates missing parent directories. The check only skips the
            // call when the folder already exists.
            if (!Directory.Exists(Ziel)) { Directory.CreateDirectory(Ziel); }

            // Auftraggeber anlegen
            DORRENIX_Auftrag_Beteiligter.DORRENIX_Auftrag_Beteiligter Auftraggeber = new DORRENIX_Auftrag_Beteiligter.DORRENIX_Auftrag_Beteiligter();

            // Four participant fields are created because After_DeserializeObject labels Felder[0]
            // to Felder[3] of every participant. A participant with fewer fields would throw
            // there.
            Auftraggeber.Felder = new List<DORRENIX_Auftrag_Stammdaten_Feld>();
            Auftraggeber.Felder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Auftraggeber.Felder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Auftraggeber.Felder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Auftraggeber.Felder.Add(new DORRENIX_Auftrag_Stammdaten_Feld());
            Auftraggeber.Adresse = new DORRENIX_Adresse.DORRENIX_Adresse();
            Auftraggeber.Adresse.AdressArt = DORRENIX_Adresse.DORRENIX_Adresse.eAdressArt.juristischePerson;
            Auftraggeber.Adresse.JuristischePerson.Bezeichnung1 = "PRIRILOR2Go Auftrag";
            Auftragsbeteiligte.Add(Auftraggeber);
            // This runs before the initial save below, so the written file already holds exactly
            // one order type and FürDORRENIXVollständig can be true as soon as the number is not blank.
            AddPrimärauftragsart(new DORRENIX_Auftrag_Auftragsart(PrimärAuftragsart));

            // Initialspeicherung
            File.WriteAllBytes(DORRENIXPfad, this.AsByte());
        }

        //optional falls besondere Serilaisierung notwendig
        new public byte[] AsByte()
            {
                // This hides the base AsByte with new, so the generic serializer is called with
                // DORRENIX_Auftrag as the type argument.
                return JsonDatenSpeicherung.AsByte<DORRENIX_Auftrag>(this);
            }

        #region Fotos



        [DataMember()]
        public List<DORRENIX_Auftrags_Foto> Auftragfotos
        {
            get
            {
                // Lazy creation means Auftragfotos never returns null, even after null is assigned
                // or deserialized.
                if (_Auftragfotos == null)
                {
                    _Auftragfotos = new List<DORRENIX_Auftrags_Foto>();
                }

                return _Auftragfotos;
            }
            set
            {
                _Auftragfotos = value;
            }
        }
        #endregion Fotos

        #region Stundenzettel


        /// <summary>
        /// Grunddaten des Stundezettels
        /// </summary>
        [DataMember()]
        public DORRENIX_TIM_Stundenzettel.DORRENIX_TIM_Stundenzettel TIM_Stundenzettel
        {
            get
            {
                // The time sheet is created on first access with a reference to this order. Merely
                // reading TIM_Stundenzettel therefore never yields null, and the null checks in
                // After_DeserializeObject and Before_SerializeObject always pass.
                if (_stundenzettel == null)
                {
                    DORRENIX_Auftrag auftrag = this;
                    _stundenzettel = new DORRENIX_TIM_Stundenzettel.DORRENIX_TIM_Stundenzettel(ref auftrag);
                }

                return _stundenzettel;
            }
            set
            {
                _stundenzettel = value;
            }
        }
        #endregion Stundenzettel

        /// <summary>
        /// Gibt an, ob der Auftrag durch eine Anwendung aus dem Hause Pririlor angelegt
        /// und somit alle notwendigen Daten enthält
        /// </summary>
        /// <returns></returns>
        [DataMember()]
        public bool istInPririlor2GoAngelegt { get; set; }


        /// <summary>
        /// Pfad der .dorrenix-Datei dieses Auftrags
        /// </summary>
        [JsonIgnore()]
        public string DORRENIXPfad => System.IO.Path.Combine(DATEN.Datenpfad, this.AuftragsnummerIntern, AuftragsnummerIntern + ".dorrenix");

        /// <summary>
        /// Auftrag vom Ordner VorOrt nach Papierkorb verschieben
        /// </summary>
        /// <returns></returns>
        public string PapierkorbVerschieben()
        {
            log.Debug("Begin");

            // DORRENIXPfad lies directly inside the order folder, so its directory is the whole order
            // folder: DATEN.Datenpfad\<AuftragsnummerIntern>.
            string pfad_auftragsdaten = System.IO.Path.GetDirectoryName(DORRENIXPfad); // Pfad der Auftragsdaten z.B: ..\Aufträge\XYZ\
            log.Debug("PapierkorbVerschieben {DORRENIXPfad}", DORRENIXPfad);

            // Erst den Ordner löschen. Danach evtl. nicht mehr vorhandene Dateien wegsynchronisieren
            if (System.IO.Directory.Exists(pfad_auftragsdaten)) // Ordner ist vorhanden in VorOrt, ansonsten m**s nix mehr machen
            {
                try
                {

                    // Bekommt man nur über Destillierung des Pfad der Auftragsdaten heraus, damit ggf auch, wenn g2go installiert noch der Alternativpfad angepasst wird
                    string pfad_papierkorb = System.IO.Path.Combine(DATEN.Datenpfad, @"Papierkorb");


                    if (!System.IO.Directory.Exists(pfad_papierkorb))
                    {
                        log.Information("Papierkorb wird angelegt {PapiekorbPfad}", pfad_papierkorb);
                        System.IO.Directory.CreateDirectory(pfad_papierkorb);
                    }

                    string Ziel = System.IO.Path.Combine(pfad_papierkorb, AuftragsnummerIntern);

                    // Name collisions in the recycle bin get a numeric suffix. The first order
                    // keeps the plain number, and the second order with the same number becomes
                    // "<Nr>-2", then "<Nr>-3", and so on.
                    int auftragskollision = 1;

                    while (System.IO.Directory.Exists(Ziel))
                    {
                        auftragskollision++;

                        Ziel = System.IO.Path.Combine(pfad_papierkorb, AuftragsnummerIntern  + "-" + auftragskollision.ToString());
                    }

                    log.Debug("Auftrag {aufnr} im Ordner {Basis} wir nach  {Ziel} verschoben", AuftragsnummerIntern, pfad_auftragsdaten, Ziel);
                    // Directory.Move needs the source and target on the same volume. Both paths
                    // are built from DATEN.Datenpfad.
                    System.IO.Directory.Move(pfad_auftragsdaten, Ziel); // hoffentlich entleerter Auftragspfad wird nach Papierkorb verschoben

                    log.Debug("End");
                    return Ziel;
                }
                catch (Exception ex)
                {
                    // On any failure the error is logged and an empty string is returned. Callers
                    // distinguish failure by the empty result.
                    log.Error(ex.ToString(), String.Empty);
                    log.Debug("End");
                    return "";
                }
            }
            else // Ordner nicht vorhanden, erfolgreich
            {
                log.Debug("End");
                // A folder that does not exist counts as success, but the return value is then the
                // text "True", not a path.
                return true.ToString();
            }

        }


        /// <summary>
        /// Auftrag löschen
        /// </summary>
        public Boolean Löschen()
        {

            // Pfad der Auftragsdaten z.B: ..\Aufträge\XYZ\
            var pfad_auftragsdaten = System.IO.Path.GetDirectoryName(DORRENIXPfad);

            if (System.IO.Directory.Exists(pfad_auftragsdaten))
            {
                try
                {
                // Recursive delete removes the .dorrenix file, the photos and the document explorer
                // folder together. Any IO or permission error is turned into false.
                System.IO.Directory.Delete(pfad_auftragsdaten, true);
                return true;
                }
                catch
                {
                    return false;
                }

            }
            else
            {
                // Nothing to delete is reported as success.
                return true;
            }

        }


        /// <summary>
        /// Ermittelt den Dateinamen für das nächste freie Foto
        /// </summary>
        /// <param name="Dateiname"></param>
        public string GetNächsterFreierFotoDateinamen(string Dateiname = null) {

            string Erweiterung;
            // With no name given, the base name is "DORRENIX-" plus the displayed Auftragsnummer, not
            // the internal number.
            if (Dateiname == null) // Standardname wenn kein Name abgeliefert wird "DORRENIX-" + Auftragsnummer + ".jpg"
            {
                Dateiname = "DORRENIX-" + Auftragsnummer;
                Erweiterung = ".jpg";
            }
            else // Dateiname mit Erweiterung zerlegen
            {
                Erweiterung = System.IO.Path.GetExtension(Dateiname);
                Dateiname = System.IO.Path.GetFileNameWithoutExtension(Dateiname);
            }


            // Numbering starts at 2, so the free names run "name.jpg", "name_2.jpg", "name_3.jpg"
            // and so on. The loop only checks existence, so two callers at the same time can get
            // the same name.
            int i = 2;

            var Fotopfad = FotoPfad;
            
            
            var Ergebnispfad = System.IO.Path.Combine(Fotopfad, Dateiname + Erweiterung);

            while (System.IO.File.Exists(Ergebnispfad))
            {
                Ergebnispfad = System.IO.Path.Combine(Fotopfad, Dateiname + "_" + i.ToString() + Erweiterung);
                i += 1;
            }

            return Ergebnispfad;
        }

        /// <summary>
        /// Gibt den Pfad zurück, in dem die Fotos liegen
        /// </summary>
        [JsonIgnore()]
        public string FotoPfad { get
            {
                // Fotos is a sibling of the Dokument-Explorer folder. When the order folder is
                // missing, DokexPfad returns the order folder itself, and "..\Fotos" then resolves
                // next to the order folders under DATEN.Datenpfad.
                string Pfad = System.IO.Path.GetFullPath(System.IO.Path.Combine(DokexPfad, "..", "Fotos"));
                // The getter creates the folder as a side effect, so the Exists check in
                // GetAnzahlFotos is always true.
                if (!System.IO.Directory.Exists(Pfad)) { System.IO.Directory.CreateDirectory(Pfad); }
                return Pfad;
            }
        }

        public IEnumerable<DORRENIX_Auftrags_Foto> GetFotos()
        {
            return GetFotos(true);
        }

        /// <summary>
        /// Only *.jpg files are listed. The sequence is lazy, so the photo objects are built while
        /// it is enumerated.
        /// </summary>
        public IEnumerable<DORRENIX_Auftrags_Foto> GetFotos(bool MitDatenLaden)
        {
            // Dateinamensliste der jpg zum Auftrag abrufen
            return System.IO.Directory.GetFiles(FotoPfad,"*.jpg").Select(x => new DORRENIX_Auftrags_Foto(this.AuftragsnummerIntern, x, MitDatenLaden));

        }

        public int GetAnzahlFotos()
        {
            if (System.IO.Directory.Exists(FotoPfad))
            {
                return System.IO.Directory.GetFiles(FotoPfad, "*.jpg").Count();
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Gibt den Pfad zurück, in welchem das Dokumenten-Explorer-Datenbank liegt
        /// </summary>
        [JsonIgnore()]
        public string DokexPfad
        {
            get
            {
                // DORRENIXPfad is always a combined path and never blank here. The String.Empty branch
                // is only reached defensively.
                if (!String.IsNullOrWhiteSpace(this.DORRENIXPfad))
                {
                    var Verzeichnis = System.IO.Path.GetDirectoryName(this.DORRENIXPfad);

                    if (System.IO.Directory.Exists(Verzeichnis))
                    {
                        return System.IO.Path.Combine(Verzeichnis, "Dokument-Explorer");
                    }
                    else
                    {
                        return Verzeichnis;
                    }


                }
                else
                {
                    return String.Empty;
                }
            }
        }


        /// <summary>
        /// Gibt die DORRENIX-Auftragsnummer zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return Auftragsnummer;
        }

        /// <summary>
        /// Liefert die Auftragsnummer mit der ersten Beteiligtenbezeichnung
        /// </summary>
        public string AuftragsnummerMitErstenBeteiligten
        {
            get
            {
                string ret = Auftragsnummer;

                // Only the first participant is used. After Start that is the client with the
                // label "PRIRILOR2Go Auftrag".
                if (Auftragsbeteiligte.Any())
                {
                    ret += " - " +  Auftragsbeteiligte[0].ToString();
                }
                if (!string.IsNullOrWhiteSpace(AuftragsartenBezeichnung))
                {
                    ret += " - " + AuftragsartenBezeichnung;
                }
                return ret;
            }
        }

        [DataMember()]
        public int AufId { get; set; }

        /// <summary>
        /// Gibt die ausgewertete DORRENIX-Auftragsnummer zurück, die der Nutzer in seiner Auftragsbearbeitung verwendet.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [JsonIgnore()]
        public string Auftragsnummer {
            get {
                // Pseudo orders show the internal number unchanged.
                if (PseudoAuftrag == true) {
                    return AuftragsnummerIntern; // Pseudoauftrag
                }
                else if (LaufendeNrDerAuftragsnummer == -2)

                {
                    // Fangschaltung für DigiNiveau
                    // Kommt eine Auftragsnummer mit ooou die es in jedem Jahrhundert einmal gibt z.b 1900 , gibt das einen Fehler in der SQL-Datenbank
                    // Deshalb wird das für diese Fälle speifisch behandelt

                    // hier die Auftragsnumern die die Diger- Schnittstelle verwendet
                    // Anzeige ALLES erschlagen
                    return AuftragsnummerIntern.Substring(4);

                }
                else

                {
                    if (DATEN.Programmparameter != null)
                    {
                        // The year-length setting decides how much prefix is cut. With "2024123",
                        // 0 gives "123", 2 gives "24123", and any other value keeps "2024123".
                        // Numbers shorter than the cut length throw.
                        switch (DATEN.Programmparameter.Grundeinstellungen.Auftragsnummerierung.AuftragsnummernJahrLänge)
                        {
                            case 0: // KJ entfernen
                                    // Ausgabe entfernt bei Inhen KJ
                                return AuftragsnummerIntern.Substring(4); // Rückgabe des int Anteils
                            case 2: // JJ entfernen
                                    // Ausgabe entfernt bei Inhen JJ
                                return AuftragsnummerIntern.Substring(2); // Rückgabe des int Anteils
                            default: // KJ u. JJ beibehalten
                                     // Ausgabe von Inhen inkl. JJ oder JJJJ
                                return AuftragsnummerIntern;
                        }
                    }
                    // Without program parameters, two leading characters are always removed.
                    return AuftragsnummerIntern.Substring(2); //JJ entfernen falls keine Dienstelle benutzt wird wird der Standard JJJJ vorgegeben
                }
            }
        }
        

        /// <summary>
        /// Gibt die Primärauftragsart zurück.
        /// </summary>
        /// <returns></returns>
        public DORRENIX_Programmparameter_Auftragsart getPrimärAuftragsart()
        {
            try
            {


                // The lookup compares names only, treating null as empty. It reads
                // Auftragsarten[0], so an empty list throws here and falls into the catch.
                DORRENIX_Programmparameter_Auftragsart Auftragsart = DATEN.Programmparameter.Grundeinstellungen.Auftragsarten.Where(x => (x.Bezeichnung ?? "") == (Auftragsarten[0].Bezeichnung ?? "")).FirstOrDefault();

                if (Auftragsart == null && Auftragsarten.Any())
                {
                    // An order type not found in the parameters is still returned, by name, with
                    // white as the colour.
                    return new DORRENIX_Programmparameter_Auftragsart(Auftragsarten[0].Bezeichnung, Color.White);
                }
                else
                {
                    return Auftragsart;
                }

                 

            }
            catch
            {

                // The catch also covers DATEN.Programmparameter being null, so this method returns
                // "Unbekannt" instead of throwing.
                return new DORRENIX_Programmparameter_Auftragsart("Unbekannt", Color.White);
            }
        }

        /// <summary>
        /// Gibt die im Ablaufplan um Transparenz angepasste Farbe der ersten Auftragsart zurück.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [JsonIgnore()]
        public Color Farbe
        {
            get
            {
               
                // Checking for an order type first avoids the "Unbekannt" fallback for orders that
                // have none.
                if (Auftragsarten.Any())
                {
                    Color farbe = getPrimärAuftragsart().FarbeMitAlphaAnpassung;
                    return farbe;
                }
                else
                {
                    return Color.White;
                }
            }
        }

        /// <summary>
        /// Gibt die Bezeichnungen der angewählten Auftragsarten zusammengefasst durch Komma in einem String zurück.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [JsonIgnore()]
        public string AuftragsartenBezeichnung
        {
            get
            {
                return string.Join(", ", Auftragsarten.Select(x => x.Bezeichnung).ToArray());
            }
        }

        /// <summary>
        /// Gibt die Bezeichnung der ersten angewählten Auftragsarten oder '-' zurück.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [JsonIgnore()]
        public string ErsteAuftragsart
        {
            get
            {
                if (Auftragsarten.Any())
                {
                    return Auftragsarten[0].Bezeichnung;
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// Gibt die interne DORRENIX-Auftragsnummer zurück.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [DataMember()]
        public string AuftragsnummerIntern {
            get {
                return _AuftragsnummerIntern;
            }
            set {

                // Laufende Nr des Auftrags ermitteln

                if (!PseudoAuftrag)
                {
                    // The "1900" marker is evaluated again on every assignment, including during
                    // deserialization. During deserialization, the result depends on whether
                    // PseudoAuftrag was already set before this property.
                    if (value.StartsWith("1900"))
                    {
                        LaufendeNrDerAuftragsnummer = -2;
                    }
                    else
                    {
                        LaufendeNrDerAuftragsnummer = 0;
                    }
                }
                else

                {
                    LaufendeNrDerAuftragsnummer = -3;
                }




                // SetProperty raises the change for this property, and Auftragsnummer is raised
                // separately because it is derived from this value.
                SetProperty(ref _AuftragsnummerIntern, value);
                RaisePropertyChanged("Auftragsnummer");
            }
        }



        /// <summary>
        /// Gibt das 
        /// Auftragsdatum
        /// </summary>

        [DataMember()]
        public DateTime Auftragsdatum {
            get;
            set;
        }


        /// <summary>
        /// Gibt oder setzt den Notizentext.
        /// </summary>
        /// <value>Der Notizentext.</value>
        [DataMember()]
        public string Notizen {
            get {
                return _Notizen;
            }
            set {
                SetProperty(ref _Notizen, value);
            }
        }

        /// <summary>
        /// Speichert eine *.dorrenix Datei auf den Datenträger.
        /// </summary>
        /// <param name="DORRENIXDatei"></param>
        public bool Speichern(string DORRENIXDatei) {
            // The non-short-circuit | always calls ZugriffVorhanden, even when the file does not
            // exist. The method returns true regardless of whether anything was written.
            if (!File.Exists(DORRENIXDatei) | IXRITRA.Funktionen.Dateisystem.ZugriffVorhanden(DORRENIXDatei, true)) {

                // Ordner anlegen falls noch nicht vorhanden (im Aufnahmefall der Fall)
                string Ordner = System.IO.Path.GetDirectoryName(DORRENIXDatei);
                if (!Directory.Exists(Ordner)) { Directory.CreateDirectory(Ordner); }


                if (Directory.Exists(Path.GetDirectoryName(DORRENIXDatei))) {

                    File.WriteAllBytes(DORRENIXDatei, AsByte());
                }
            }
            return true;
        }


        /// <summary>
        /// Ist dieser Auftrag ein Pseudoauftrag aus dem G2GO Planner gestartet wurde?
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [DataMember()]
        public bool PseudoAuftrag
        {
            get
            {
                return _PseudoAuftrag;
            }
            set
            {
                _PseudoAuftrag = value;
            }
        }

        /// <summary>
        /// Auftragsnummer ändern.
        /// </summary>
        /// <param name="NeueAuftragsnummer"></param>
        /// <returns>"true", wenn Auftragsnummer geändert wurde.<br/>
        /// "false", wenn die Auftragsnummer nicht geändert werden konnte oder sie schon vorhanden ist.</returns>
        public bool AuftragsnummerÄndern(string NeueAuftragsnummer) {
            // Null and empty are treated as equal, so an unchanged number only saves the order.
            if ((NeueAuftragsnummer ?? "") == (AuftragsnummerIntern ?? "")) {

                // Auftragsnummer unverändert: nur speichern
                Speichern();
                return true;
            }
            else {
                var pfad = System.IO.Path.Combine(DATEN.Datenpfad, NeueAuftragsnummer);

                // The order of steps matters. The folder is moved first, then the old .dorrenix file
                // is deleted in the moved folder before the rename, because afterwards DORRENIXPfad
                // points to the new name. The number is changed, and Speichern writes the file under
                // the new name. An existing target folder makes the rename fail without any change.
                if (!Directory.Exists(pfad)) {
                    var Auftragsordner = System.IO.Path.GetDirectoryName(DORRENIXPfad); // Pfad holen
                    Directory.Move(Auftragsordner, pfad); // Auftrag umbenennen (Pfad)
                    File.Delete(System.IO.Path.Combine(pfad, AuftragsnummerIntern + ".dorrenix")); // Alt-DORRENIX-Datei löschen
                    AuftragsnummerIntern = NeueAuftragsnummer; // Auftragsnummer umbenennen
                    Speichern(); // Neu-DORRENIX-Datei speichern
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Fügt eine Primärauftragsart in die 1. Stelle der Auftragsarten dieses Auftrags hinzu.<br/>
        /// Hinweis: Es kann immer nur 1 Primärauftragsart geben!
        /// </summary>
        /// <param name="Auftragsart"></param>
        public void AddPrimärauftragsart(DORRENIX_Auftrag_Auftragsart Auftragsart) {
            // Clearing first keeps the invariant that there is exactly one order type, held at
            // index 0.
            Auftragsarten.Clear();
            Auftragsarten.Add(Auftragsart);
            RaisePropertyChanged("AuftragsartenBezeichnung");
        }

        /// <summary>
        /// Alle Stammdatenfelder rücksetzen.
        /// </summary>
        public void StammdatenfelderResetten() {
            // Only fields 0 to 4 are reset. Fields 0, 1 and 4 get "-" and fields 2 and 3 get an
            // empty string, and fields from index 5 on are left as they are.
            Stammdatenfelder[0].Wert = "-";
            Stammdatenfelder[1].Wert = "-";
            Stammdatenfelder[2].Wert = "";
            Stammdatenfelder[3].Wert = "";
            Stammdatenfelder[4].Wert = "-";
            AuftragInfo1.Wert = string.Empty;
            AuftragInfo2.Wert = string.Empty;
        }

        /// <summary>
        /// Sichert den Auftrag in seiner DORRENIX-Datei.
        /// </summary>
        public bool Speichern() {
            return Speichern(DORRENIXPfad);
        }


        public async Task<bool> SpeichernAsync()
        {
            // Task.Run only moves the synchronous save to the thread pool. It does not stop it
            // from running at the same time as a timer save.
            bool Erg = await Task.Run(() => Speichern(DORRENIXPfad));
            return Erg;

        }

        public void AutomatischesSpeichern()
        {

            if (AutomatischesSpeichernErlauben)
            {
                // Each call restarts the 250 ms timer, so a burst of changes produces one save 250
                // ms after the last call. Nothing happens until AutomatischesSpeichernErlauben is
                // true, which After_DeserializeObject sets.
                if (timerSpeicher == null)
                {
                    timerSpeicher = new Timer(250);
                    
                }

                timerSpeicher.Stop();
                timerSpeicher.Start();
            }
        }

        [JsonIgnore()]
        private Timer timerSpeicher
        {

            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return this._timerSpeicher;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Unsubscribing the old timer before replacing it prevents the handler from being
                // attached twice.
                if (this._timerSpeicher != null)
                {
                    this._timerSpeicher.Elapsed -= new ElapsedEventHandler(this.timerSpeicher_Elapsed);
                }

                this._timerSpeicher = value;
                if (this._timerSpeicher != null)
                {
                    this._timerSpeicher.Elapsed += new ElapsedEventHandler(this.timerSpeicher_Elapsed);
                }
            }
        }



        private void timerSpeicher_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes the timer one-shot: it saves once per restart. The save runs on
            // a thread-pool thread.
            timerSpeicher.Stop();
            this.Speichern();
        }


        public static DORRENIX_Auftrag Laden(string DORRENIXDatei) {
            return Laden(File.ReadAllBytes(DORRENIXDatei));
        }

        public static DORRENIX_Auftrag Laden(byte[] b)
        {
            // FromByte is expected to call After_DeserializeObject through the interface, which
            // labels the fields and enables automatic saving.
            return FromByte<DORRENIX_Auftrag>(ref b);
        }


        /// <summary>
        /// Gibt oder setzt den Status, der signalisieren soll, ob der Auftrag bereits erledigt ist. Diese Information wird nicht benutzt, wenn der Termin bereits vorbei ist.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        [DataMember()]
        public DateTime? AuftragErledigtAm
        {
            get
            {
                return wg;
            }
            set
            {
                wg = value;
                
            }
        }


        /// <summary>
        /// Prüft, ob dieser Auftrag erledigt ist.
        /// </summary>
        /// <returns></returns>
        public bool IstErledigt() {
            return AuftragErledigtAm.HasValue;
        }


        /// <summary>
        /// Legt die Beschriftungen der Felder für die Primärauftragsart fest.
        /// </summary>
        public void After_DeserializeObject() {
            DORRENIX_Programmparameter_Auftragsart Auftragsart = getPrimärAuftragsart();
            if (Auftragsart != null) {
                // A non-empty label list must have at least two more entries than there are master
                // data fields. Twelve fields need 14 labels, otherwise an index exception is
                // thrown.
                if (Auftragsart.Feldbeschriftungen.Count > 0) {
                    AuftragInfo1.SetFeldbeschriftung(Auftragsart.Feldbeschriftungen[0]);
                    AuftragInfo2.SetFeldbeschriftung(Auftragsart.Feldbeschriftungen[1]);
                    for (int i = 0; i <= Stammdatenfelder.Count - 1; i++)
                        Stammdatenfelder[i].SetFeldbeschriftung(Auftragsart.Feldbeschriftungen[i + 2]);
                }

                // Beteiligtenfeldbeschriftung festlegen
                for (int j = 0; j <= Auftragsbeteiligte.Count - 1; j++) {
                    // Every participant must have at least four fields here, as Start creates
                    // them.
                    Auftragsbeteiligte[j].Felder[0].SetFeldbeschriftung(new DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung("Zeichen"));
                    Auftragsbeteiligte[j].Felder[1].SetFeldbeschriftung(new DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung("Auftragsbestätigung"));
                    Auftragsbeteiligte[j].Felder[2].SetFeldbeschriftung(new DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung("Vermessungsantrag"));
                    Auftragsbeteiligte[j].Felder[3].SetFeldbeschriftung(new DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung("Vermessungsantrag erhalten"));
                }

                // Stundenzettel laden
                this.TIM_Stundenzettel.Auftrag = this;
                // The property getter creates the time sheet if it is missing, so this check is
                // always true after the line above.
                if (this.TIM_Stundenzettel != null)
                { 
                    // Dauer umrechnen falls keine definiert aber Start -u. Endzeit vorhanden
                    if (this.TIM_Stundenzettel.hatStartZeitUhrZeitDefiniert & this.TIM_Stundenzettel.Stunden == 0 & this.TIM_Stundenzettel.Minuten == 0)
                    {
                        this.TIM_Stundenzettel.BerechneDauerAusUhrzeiten();
                        
                    } 
                }

                
                // Automatic saving is only enabled when an order type was resolved, so a null
                // result leaves it off.
                AutomatischesSpeichernErlauben = true;
            }

        }


        /// <summary>
        /// Alles was vor dem Serialisieren zu tun ist
        /// </summary>
        public void Before_SerializeObject()
        {
            // Stunden- Minutenanteil des Stundenzettels berechnen 
            if (this.TIM_Stundenzettel != null)
            {
                // Dauer umrechnen falls keine definiert aber Start -u. Endzeit vorhanden
                if (this.TIM_Stundenzettel.hatStartZeitUhrZeitDefiniert & this.TIM_Stundenzettel.Stunden == 0 & this.TIM_Stundenzettel.Minuten == 0)
                {
                    // This is the same derivation as after loading, so a file written without a
                    // duration still stores the computed one.
                    this.TIM_Stundenzettel.BerechneDauerAusUhrzeiten();

                }
            } 
        }

        /// <summary>
        /// Gibt an, ob eine Lage von diesem Auftrag bekannt ist.
        /// </summary>
        /// <returns></returns>
        public bool HatLage() {
            return !string.IsNullOrWhiteSpace(GetLage());
        }

        /// <summary>
        /// Gibt die Lage dieses Auftrages zurück. Die Lage ist der Wert des ersten Stammdatenfeldes.
        /// </summary>
        /// <returns></returns>
        public string GetLage() {
            // The result is null when there are no master data fields, and HatLage then returns
            // false.
            string lage = null;
            DORRENIX_Auftrag_Stammdaten_Feld Feld = Stammdatenfelder.FirstOrDefault();
            if (Feld != null) {
                lage = Feld.Wert;
            }
            return lage;
        }


        public string GetQrCodeAustausch()
        {
            DORRENIX_QrCodeBuilder Builder = new DORRENIX_QrCodeBuilder(DORRENIX_QrCodeBuilder.eDORRENIXVersion.Vollständig);
            Builder.AufID = this.AufId; // DB ID für DORRENIX Wörterbuch
            // At least five master data fields are required. The QR string carries the internal
            // number and the running-number marker, not the displayed number.
            Builder.Aufinfo1 = this.Stammdatenfelder[0].Wert;
            Builder.Aufinfo2 = this.Stammdatenfelder[1].Wert;
            Builder.Aufinfo3 = this.Stammdatenfelder[2].Wert; 
            Builder.Aufinfo4 = this.Stammdatenfelder[3].Wert; 
            Builder.Aufinfo5 = this.Stammdatenfelder[4].Wert; 
            Builder.AuftragsartenBezeichnung = this.AuftragsartenBezeichnung;
            Builder.AuftragsnummerIntern = this.AuftragsnummerIntern; 
            Builder.LaufendeNrDerAuftragsnummer = this.LaufendeNrDerAuftragsnummer; 
            Builder.Koordinate = this.Koordinate; 
            Builder.ObjektInfo1 = this.AuftragInfo1.Wert;
            Builder.ObjektInfo2 = this.AuftragInfo2.Wert;
            Builder.VorlagenId = -1;
            return Builder.GetData();
        }


    }
}
