using System;
using System.Collections.Generic;
using System.Linq;
using Serilog;


namespace GEOwert.Konstanten
{
    /// <summary>
    /// erlaubt die Definition, Editierung und Ausgabe der ansicht-bezogenen Texte
    /// </summary>
    public class Texte
    {
        #region Für die Generische Projektbearbeitung

        #region Texte_Vergleichswert

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public VergleichswertTexte Vergleichswert { get; set; } = new VergleichswertTexte();

        #endregion

        /// <summary>
        /// für das Unbebaute Grundstück
        /// </summary>
        public UnbebautesGrundstückVerfahrenTexte UnbebautesGrundstückVerfahren { get; set; } = new UnbebautesGrundstückVerfahrenTexte();

        #region Texte_Fotodokumentation

        /// <summary>
        /// für die Fotodokumentation
        /// </summary>
        public FotodokumentationTexte Fotodokumentation { get; set; } = new FotodokumentationTexte();

        #endregion

        /// <summary>
        /// Single shared instance that the rest of the program reads its texts from. The field is
        /// public and not readonly, so assigning a new Texte here swaps every text at once.
        /// Instances created with new Texte() are separate and do not affect this one.
        /// </summary>
        public static Texte Instanz = new Texte(); //Einzelinstanz

        #endregion

        #region Objektdaten
        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public ObjektdatenTexte Objektdaten { get; set; } = new ObjektdatenTexte();
        #endregion

        #region Begründung
        /// <summary>
        /// für die Begründung
        /// </summary>
        public BegründungsÜberschriften BegründungsÜberschriften { get; set; } = new BegründungsÜberschriften();
        #endregion

        #region Texte_NHK_Anpassung
        /// <summary>
        /// Labels for the NHK adjustments. They are grouped in their own class so a whole set can
        /// be replaced through this property without touching the other texts.
        /// </summary>
        public NHKAnpassungNW  NHKAnpassungNW { get; set; } = new NHKAnpassungNW();
        #endregion

        #region Generisch
        /// <summary>
        /// Generic column or field label. ObjektdatenTexte and VergleichswertTexte each have their
        /// own Bezeichnung, so changing this one does not change those.
        /// </summary>
        public string Bezeichnung { get; set; } = "Bezeichnung";
        #endregion

        #region Bewertungsmodul Bodenwert

        /// <summary>
        /// die Bezeichnung für Erschließungskosten
        /// </summary>
        public string BezeichnungFürErschließungskosten { get; set; } = "Erschließungskosten";

        /// <summary>
        /// die Bezeichnung für den Bodenwert
        /// </summary>
        public string BezeichnungFürBodenwert { get; set; } = "Bodenwert";

        /// <summary>
        /// die Bezeichnung für das Erbbaurecht
        /// </summary>
        public string BezeichnungFürErbbaurecht { get; set; } = "Erbbaurecht ";
        #endregion

        #region Bewertungsmodul Teilbereich

        /// <summary>
        /// die Bezeichnung
        /// </summary>
        public string BezeichnungFürGrundstück { get; set; } = "Grundstück";

        /// <summary>
        /// die Bezeichnung
        /// </summary>
        public string Gebäude { get; set; } = "Gebäude";

        /// <summary>
        /// die Bezeichnung
        /// </summary>
        public string Wohnhaus { get; set; } = "Wohnhaus";
        /// <summary>
        /// Kept apart from Wohnhaus, so the two labels can be edited independently even though they
        /// are close in meaning.
        /// </summary>
        public string Wohngebäude { get; set; } = "Wohngebäude";

        /// <summary>
        /// die Bezeichnung
        /// </summary>
        public string Bauteil { get; set; } = "Bauteil";

        /// <summary>
        /// die Einrichtung
        /// </summary>
        public string Einrichtung { get; set; } = "Einrichtung";

        /// <summary>
        /// für z.B. die Zu- bzw. Abschläge an der Einrichtung
        /// </summary>
        public string ZuOderAbschlag { get; set; } = "Zu-/Abschlag";

        /// <summary>
        /// für die Einrichtung "Erträge"
        /// </summary>
        public string Erträge { get; set; } = "Erträge";

        /// <summary>
        /// die Einrichtung "Außenanlagen"
        /// </summary>
        public string Außenanlagen { get; set; } = "Außenanlagen";

        /// <summary>
        /// besondere Merkmale
        /// </summary>
        public string BesondereMerkmale { get; set; } = "bes. Merkmale";

        /// <summary>
        /// die Bewirtschaftung
        /// </summary>
        public string Bewirtschaftung { get; set; } = "Bewirtschaftung";
        #endregion

        #region Bewertungsmodul Ausgabe

        /// <summary>
        /// der Sachwert
        /// </summary>
        public string Sachwert { get; set; } = "Sachwert";

        /// <summary>
        /// der Ertragswert
        /// </summary>
        public string Ertragswert { get; set; } = "Ertragswert";

        /// <summary>
        /// der Sachwertfaktor
        /// </summary>
        public string Sachwertfaktor { get; set; } = "Sachwertfaktor";

        /// <summary>
        /// der Flurstückebereich
        /// </summary>
        public string Flurstücke { get; set; } = "Flurstücke";

        /// <summary>
        /// rechts unten ausgeben
        /// </summary>
        public string Ausgeben { get; set; } = "Ausgeben";
        #endregion

        #region WordDokumentbereich

        /// <summary>
        /// die Word-Dokumente-Bezeichnung
        /// </summary>
        public string WordDokumentA { get; set; } = "Lagebeschreibung";

        /// <summary>
        /// die Word-Dokumente-Bezeichnung
        /// </summary>
        public string WordDokumentB { get; set; } = "Objektbeschreibung";

        /// <summary>
        /// die Word-Dokumente-Bezeichnung
        /// </summary>
        public string WordDokumentC { get; set; } = "Begründung";

        /// <summary>
        /// die Word-Dokumente-Bezeichnung
        /// </summary>
        public string WordDokumentD { get; set; } = "Anlagen";

        /// <summary>
        /// die Word-Dokumente-Bezeichnung
        /// </summary>
        public string WordDokumentE { get; set; } = "Kurz-Beschreibung";

        /// <summary>
        /// die Word-Dokumente-Bezeichnung
        /// </summary>
        public string WordDokumentKopf { get; set; } = "Kopf";
        #endregion

        #region Bewertungsmodul Bewertung

        /// <summary>
        /// die Einstellungen
        /// </summary>
        public string Einstellungen { get; set; } = "Einstellungen";

        #endregion

        #region Wohnflächenberechnung

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFTitel { get; set; } = "Wohnflächenberechnung";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFÜberschrift1 { get; set; } = "Geschoss/Mieteinh.";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFÜberschrift1Bezeichnung { get; set; } = "Geschoss-Bezeichnung";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFÜberschrift2 { get; set; } = "Räume";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2Entfernen { get; set; } = "Raum entfernen";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2EntfernenPlural { get; set; } = "%1 Räume entfernen";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2Duplizieren { get; set; } = "Raum duplizieren";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2Deaktivieren { get; set; } = "Raum deaktivieren";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2DeaktivierenPlural { get; set; } = "%1 Räume deaktivieren";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2AktivierenPlural { get; set; } = "%1 Räume aktivieren";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem2Aktivieren { get; set; } = "Raum aktivieren";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem3Duplizieren { get; set; } = "Geschoss/Mieteinh. duplizieren";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem3Entfernen { get; set; } = "Geschoss/Mieteinh. entfernen";

        /// <summary>
        /// der Wohnflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFItem3EntfernenPlural { get; set; } = "%1 Geschosse/Mieteinh. entfernen";

        #endregion

        #region Bruttogrundflächenberechnung

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFTitel { get; set; } = "Bruttogrundflächenberechnung";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFÜberschrift1 { get; set; } = "Gebäude(teil)";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFÜberschrift1Bezeichnung { get; set; } = "Bezeichnung des Gebäude(teil)";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFÜberschrift2 { get; set; } = "Geschoss";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2Entfernen { get; set; } = "Geschoss entfernen";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2Duplizieren { get; set; } = "Geschoss duplizieren";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2Deaktivieren { get; set; } = "Geschoss deaktivieren";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2Aktivieren { get; set; } = "Geschoss aktivieren";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2DeaktivierenPlural { get; set; } = "%1 Geschosse deaktivieren";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2AktivierenPlural { get; set; } = "%1 Geschosse aktivieren";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem2EntfernenPlural { get; set; } = "%1 Geschosse entfernen";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem3Duplizieren { get; set; } = "Gebäude(teil) duplizieren";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem3Entfernen { get; set; } = "Gebäude(teil) entfernen";

        /// <summary>
        /// der Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string BGFItem3EntfernenPlural { get; set; } = "%1 Gebäude(teile) entfernen";

        /// <summary>
        /// der Wohnflächen- bzw. Bruttogrundflächenberechnung, Texte und Bezeichnungen
        /// </summary>
        public string WFBGFBerechnungsArtWechselnVerbotenMeldung { get; set; } = "Sie können die Berechnungsart nicht wechseln, da Sie bereits mehrere Berechnungsansätze eingegeben haben.";

        #endregion

        #region Entfernen von Gebäuden ganz global
        /// <summary>
        /// Rückfrage zum Entfernen
        /// </summary>
        public string BauteilEntfernen { get; set; } = "aktuelles Bauteil löschen?";

        /// <summary>
        /// Rückfrage zum Entfernen
        /// </summary>
        public string GebäudeEntfernen { get; set; } = "aktuelles Gebäude löschen?";

        /// <summary>
        /// Rückfrage zum Entfernen
        /// </summary>
        public string GebäudeEntfernenPlural { get; set; } = "%1 Gebäude löschen?";

        /// <summary>
        /// Rückfrage zum Speichern
        /// </summary>
        public string SpeichernFrage { get; set; } = "Speichern?";
        #endregion

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public TeilbereichTexte Teilbereich { get; set; } = new TeilbereichTexte();

        /// <summary>
        /// Maps floor names to the short forms used in compact output. Keys are matched exactly
        /// here and lowercased only in LookupMapGeschoss. Both "Keller" and "Kellergeschoss" map to
        /// "KG" on purpose, so several keys may share one value. A repeated key would make the
        /// collection initializer throw while the type is being initialised. That failure would
        /// then break every access to Texte, not only floor lookups.
        /// </summary>
        private static Dictionary<string, string> textGeschossErsatzzeichen = new Dictionary<string, string>()
         {
             {"Tiefkeller","TK" },
             {"Kellergeschoss","KG" },
             {"Keller","KG" },
             {"Untergeschoss","UG" },
             {"Souterrain","Sout." },
             {"Erdgeschoss","EG" },
             {"Hochparterre","HP" },
             {"Mezzanin","MZ" },
             {"Zwischengeschoss","ZG" },
             {"Obergeschoss","OG" },
             {"Dachgeschoss","DG" },
             {"Speicher","Spei." },
             {"Dachboden","DB" },
             {"Halbgeschoss","HG" },
             {"Einliegerwohnung","ELW" },
         };


        /// <summary>
        /// Maps room names to short forms. Some entries map a name to itself, such as "Küche" or
        /// "Flur", so that a lookup still finds a value for those rooms. "Keller" also appears in
        /// the floor map with a different short form. The maps are kept separate so that each
        /// context resolves the name its own way.
        /// </summary>
        private static Dictionary<string, string> textRaumErsatzzeichen = new Dictionary<string, string>()
         {
              {"Wohnzimmer","WZ" },
              {"Schlafzimmer","SZ" },
              {"Kinderzimmer","KiZi" },
              {"Gästezimmer","GZi" },
              {"Esszimmer","EZ" },
              {"Arbeitszimmer","AZ" },
              {"Büro","Büro" },
              {"Badezimmer","Bad" },
              {"Toilette","WC" },
              {"Gäste-WC","GWC" },
              {"Dusche","Dusch" },
              {"Küche","Küche" },
              {"Wohnküche","WK" },
              {"Speisekammer","SpK" },
              {"Vorratsraum","VR" },
              {"Flur","Flur" },
              {"Diele","Diele" },
              {"Korridor","Korr." },
              {"Treppenhaus","TrH" },
              {"Eingangsbereich","EB" },
              {"Abstellraum","AR" },
              {"Keller","Keller" },
              {"Waschküche","WaKü" },
              {"Technikraum","TR" },
              {"Hauswirtschaftsraum","HWR" },
              {"Balkon","Balk" },
              {"Terrasse","Terr" },
              {"Loggia","Log" },
              {"Garage","Garage" },
              {"Carport","CP" },


         };


        /// <summary>
        /// Maps building names to short forms. "Garage" and "Carport" also appear in the room map
        /// with the same short forms. As in the other maps, keys must stay unique, and they must
        /// also stay unique after lowercasing.
        /// </summary>
        private static readonly Dictionary<string, string> textGebaeudeErsatzzeichen = new Dictionary<string, string>()
         {
             {"Haupthaus","HH" },
              {"Wohngebäude","WG" },
              {"Mehrfamilienhaus","MFH" },
              {"Einfamilienhaus","EFH" },
              {"Doppelhaushälfte","DHH" },
              {"Reihenhaus","RH" },
              {"Gewerbegebäude","GG" },
              {"Nebengebäude","NG" },
              {"Anbau","Anbau" },
              {"Wintergarten","WiGa" },
              {"Garage","Garage" },
              {"Carport","CP" },
              {"Stellplatz","StP" },
              {"Schuppen","Schuppen" },
              {"Remise","Rem." },
              {"Scheune","Scheune" },
              {"Werkstatt","WS" },

         };
        
        /// <summary>
        /// Read-only view of the floor map with keys lowercased invariantly. Callers must lowercase
        /// their lookup key with ToLowerInvariant as well, or entries such as "Erdgeschoss" will
        /// not be found.
        /// </summary>
        public IReadOnlyDictionary<string, string> LookupMapGeschoss
        {
            get
            {
                // The map is built on first access and then cached per Texte instance. Edits to
                // the static source dictionary after that first access are not picked up by this
                // instance. If two source keys differ only in case, ToDictionary throws
                // ArgumentException here, on first access rather than at startup. Without locking,
                // concurrent first reads may each build the map; both copies have the same content
                // and the last assignment wins.
                if (_lookupMapGeschoss == null)
                    _lookupMapGeschoss = textGeschossErsatzzeichen.ToDictionary(k => k.Key.ToLowerInvariant(), v => v.Value);
                return _lookupMapGeschoss;
            }
        }

        /// <summary>
        /// Room map with lowercased keys. It follows the same rules as LookupMapGeschoss: the
        /// lookup key must be lowercased, the map is built lazily once per instance, and keys that
        /// collide after lowercasing throw on first access.
        /// </summary>
        public IReadOnlyDictionary<string, string> LookupMapRaum
        {
            get
            {
                if (_lookupMapRaum == null)
                    _lookupMapRaum = textRaumErsatzzeichen.ToDictionary(k => k.Key.ToLowerInvariant(), v => v.Value);
                return _lookupMapRaum;
            }
        }

        /// <summary>
        /// Building map with lowercased keys. It follows the same lazy, per-instance caching and
        /// key rules as the floor and room maps.
        /// </summary>
        public IReadOnlyDictionary<string, string> LookupMapGebaeude
        {
            get
            {
                if (_lookupMapGebaeude == null)
                    _lookupMapGebaeude = textGebaeudeErsatzzeichen.ToDictionary(k => k.Key.ToLowerInvariant(), v => v.Value);
                return _lookupMapGebaeude;
            }
        }

        /// <summary>
        /// Cache for LookupMapGebaeude. It stays null until the first read, and null is what
        /// triggers the build.
        /// </summary>
        IReadOnlyDictionary<string, string> _lookupMapGebaeude;

        /// <summary>
        /// Cache for LookupMapGeschoss. It stays null until the first read.
        /// </summary>
        IReadOnlyDictionary<string, string> _lookupMapGeschoss;

        /// <summary>
        /// Cache for LookupMapRaum. It stays null until the first read.
        /// </summary>
        IReadOnlyDictionary<string, string> _lookupMapRaum; 
    }

    /// <summary>
    /// Texts for the valuation of an undeveloped plot, reached through
    /// Texte.UnbebautesGrundstückVerfahren.
    /// </summary>
    public class UnbebautesGrundstückVerfahrenTexte
    {
        public string VorlBodenwert { get; set; } = "vorl. Bodenwert";
    }

    /// <summary>
    /// Texts for the comparison value screen and report. They cover list management prompts, grid
    /// headers and output labels.
    /// </summary>
    public class VergleichswertTexte
    {

        public string Verwenden { get; set; } = "verwenden";

        public string Aktualisieren { get; set; } = "aktualisieren";

        public string Umbenennen { get; set; } = "umbenennen";

        public string Löschen { get; set; } = "löschen";

        public string ListeSpeichern { get; set; } = "Liste speichern...";

        /// <summary>
        /// Prompt text asking for the name under which a list is stored.
        /// </summary>
        public string NeueListenbezeichnung { get; set; } = "Bitte geben Sie eine Bezeichnung dieser Liste ein";

        public string VorhandeneListeLöschen { get; set; } = "Liste löschen?";

        public string VorhandeneListeÜberschreiben { get; set; } = "Vorhandene Liste überschreiben?";

        public string VorhandeneListeAktualisiert { get; set; } = "Liste erfolgreich aktualisiert.";

        /// <summary>
        /// The embedded "\n\n" places the question on its own line after a blank line. Keep the
        /// line breaks when editing the text.
        /// </summary>
        public string ZuweisungListeÜberschreiben { get; set; } = "Mit Zuweisung dieser Liste, werden Ihre vorhandenen Eingaben überschrieben.\n\nFortfahren?";
        

        public string Vergleichswert { get; set; } = "Vergleichswert";

        public string Vergleichswerte { get; set; } = "Vergleichswerte";
        /// <summary>
        /// Confirmation question shown before removing the current comparison entry.
        /// </summary>
        public string VergleichswertEntfernen { get; set; } = "aktuellen Eintrag löschen?";

        #region Texte DataGrid & Comboboxen

        /// <summary>
        /// Header for the surcharge and discount column. It is separate from Texte.ZuOderAbschlag,
        /// which is the singular form.
        /// </summary>
        public string ZuOderAbschläge { get; set; } = "Zu-/Abschläge";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string Bezeichnung { get; set; } = "Bezeichnung";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string Standardwert { get; set; } = "Vergleichswert";

        #endregion

        #region Texte TextBox & Ausgabe

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string Anpassungsfaktoren { get; set; } = "Anpassungsfaktoren";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string TextVergleichswert1 { get; set; } = "vorl. rel. Vergleichswert";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string TextVergleichswert2 { get; set; } = "vorl. bereinigter Vergleichswert";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string TextVergleichswert3 { get; set; } = "vorl. Vergleichswert";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string TextVergleichswert4 { get; set; } = "Vergleichswert";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string Wohnfläche { get; set; } = "Wohnfläche";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string ZuschlagBezeichnung { get; set; } = "Bezeichnung";

        /// <summary>
        /// für den Vergleichswert
        /// </summary>
        public string ZuschlagPreis { get; set; } = "Preis";

        // Ausgabetext
        public string BegründungZumVergleichswert { get; set; } = "Begründung zum Vergleichswert";

        #endregion


    }

    /// <summary>
    /// Labels for the NHK adjustments. The trailing digit of each name fixes its position, so keep
    /// the numbering in sequence when inserting a new entry.
    /// </summary>
    public class NHKAnpassungNW
    {
        /// <summary>
        /// Label for the first adjustment, numbered 0.
        /// </summary>
        public string Anpassung0 { get; set; } = "Korrekturfaktor für freistehende Zweifamilienhäuser";
        public string Anpassung1 { get; set; } = "Berücksichtigung des Grades der Nutzbarkeit des nicht ausgebauten Dachgeschosses";
        public string Anpassung2 { get; set; } = "Berücksichtigung eins vorh. oder nicht vorh. Drempels";
        public string Anpassung3 { get; set; } = "Berücksichtigung eines ausgebauten Spitzbodens";
        public string Anpassung4 { get; set; } = "Berücksichtigung von Staffelgeschossen";
        public string Anpassung5 { get; set; } = "Berücksichtigung von Geschossen mit Dachschrägen";
        /// <summary>
        /// Last entry in the numbered sequence; a new adjustment would follow as Anpassung7.
        /// </summary>
        public string Anpassung6 { get; set; } = "empirische Korrektur";

    }

    /// <summary>
    /// Headings for the justification sections of the report. There is one property per section.
    /// </summary>
    public class BegründungsÜberschriften
    {
        public string ÜberschriftBegründungBewertungsteilbereich { get; set; } = "Begründung des Bodenwertes";
        public string ÜberschriftBegründungLiegenschaftszins { get; set; } = "Begründung des Liegeschaftzinses";
        public string ÜberschriftBegründungMarktanpassung { get; set; } = "Begründung der Marktanpassung";
        public string ÜberschriftBegründungSachwertfaktor { get; set; } = "Begründung des Sachwertfaktors";
        public string ÜberschriftBegründungHerstellungskosten { get; set; } = "Begründung der Herstellungskosten";
        public string ÜberschriftBegründungVerkehrswert { get; set; } = "Erläuterung zum Verkehrswertes";
        public string ÜberschriftBegründungMietzins { get; set; } = "Erläuterung zum Mietzins";
        public string ÜberschriftBegründungGutachten { get; set; } = "Erläuterung zum Gutachten";
        /// <summary>
        /// Headings for the hereditary building right justifications. The name spelling
        /// "Erbbauchrecht" is part of the property identifier, so correcting it would rename the
        /// property for every caller.
        /// </summary>
        public string ÜberschriftbegründungErbbauchrechtBodenwert { get; set; } = "Begründung Bodenwert";
        public string ÜberschriftbegründungErbbauchrechtMehrOderMinderwert { get; set; } = "Begründung Mehr- oder Minderwert";
        public string ÜberschriftbegründungErbbauchrechtErbaurechtsfaktor { get; set; } = "Begründung Erbbauchrechtsfaktor";
        public string ÜberschriftbegründungErbbauchrechtAnpassung1 { get; set; } = "Begründung Anpassung";
        public string ÜberschriftbegründungErbbauchrechtObjektspezifischeAnpassung { get; set; } = "Begründung Objektspezifische Anpassung";

    }
    /// <summary>
    /// Field labels for the object data area. Auftragsnummer shows "Aktenzeichen", so the property
    /// name and the displayed text differ.
    /// </summary>
    public class ObjektdatenTexte
    {
        /// <summary>
        /// der Bereich an sich
        /// </summary>
        public string ObjektDaten { get; set; } = "Objektdaten";


        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Auftragsnummer { get; set; } = "Aktenzeichen";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Wertermittlungsstichtag { get; set; } = "Wertermittlungsstichtag";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string TagDerOrtsbesichtigung { get; set; } = "Tag der Ortsbesichtigung";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Antragssteller { get; set; } = "Antragsteller";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Lage { get; set; } = "Lage";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Kreis { get; set; } = "Kreis";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Bezeichnung { get; set; } = "Bezeichnung";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string ArtDesGutachtens { get; set; } = "Art des Gutachtens";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string Objektfoto { get; set; } = "Objektfoto";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string AnteilAmMiteigentum { get; set; } = "Anteil am Miteigentum";

        /// <summary>
        /// für die Objektdaten
        /// </summary>
        public string TatsächlicherAnteil { get; set; } = "Tatsächlicher Anteil";
    }

    /// <summary>
    /// Texts for the photo documentation. The "{0}" placeholders are composite format items.
    /// Removing them drops the inserted value, and adding a "{1}" without a matching argument makes
    /// string.Format throw FormatException.
    /// </summary>
    public class FotodokumentationTexte
    {
        /// <summary>
        /// für die Fotodokumentation
        /// </summary>
        public string Bezeichnung { get; set; } = "Fotodokumentation";

        /// <summary>
        /// für die Fotodokumentation
        /// </summary>
        public string LöschenFrage { get; set; } = "{0} Fotodokumentation";

        /// <summary>
        /// für die Fotodokumentation
        /// </summary>
        public string BitteWartenWirdErstellt { get; set; } = "Bitte warten, Fotodokumentation wird erstellt...";

        /// <summary>
        /// für die Fotodokumentation
        /// </summary>
        public string EsWerdenXFotosGedruckt { get; set; } = "Es werden insgesammt {0} Fotos zusammengefasst";
    }

    /// <summary>
    /// Texts for the valuation subarea screen, reached through Texte.Teilbereich.
    /// </summary>
    public class TeilbereichTexte
    {
        /// <summary>
        /// der Bereich an sich
        /// </summary>
        public string Teilbereiche { get; set; } = "Teilbereiche";
        /// <summary>
        /// der Bereich an sich
        /// </summary>
        public string Teilbereich { get; set; } = "Teilbereich";


        /// <summary>
        /// für den Teilbereich 
        /// </summary>
        public string BebautOderUnbebaut { get; set; } = "bebaut oder unbebaut";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string ArtDerBebauung { get; set; } = "Art der Bebauung / Nutzung";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Entwicklungszustand { get; set; } = "Entwicklungszustand";

        /// <summary>
        /// Label for the primary valuation method.
        /// </summary>
        public string VerfahrenPrimär { get; set; } = "primäres Verfahren";

        /// <summary>
        /// Label for the supporting method; shown as "stützendes", not "sekundär".
        /// </summary>
        public string VerfahrenSekundär { get; set; } = "stützendes Verfahren";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Flächen { get; set; } = "Flächen";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string AnpassungsFaktor1 { get; set; } = "Anpassungsfaktoren";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string PauschalAbzug { get; set; } = "weitere Zu- oder Abschläge";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string SondernutzungsrechteAbzug { get; set; } = "Zu-/Abschläge aufgrund bestehender Sondernutzungsrechte";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Anpassung_ErschließungsAnteil { get; set; } = "Erschließungsanteil/m²";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string MehrOderMinderWertAusNichtMarktÜblichen { get; set; } = "Mehr - oder Minderwert aus nicht marktüblichem Erbbauzins";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Bodenwert_Inkl_Erschließungskosten { get; set; } = "Bodenwerte/m² inkl. Erschließungskosten";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Bodenwert_Inkl_Erschließungskosten_Nach_Anpassung { get; set; } = "mittl. Bodenw. nach Anpassung";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Bodenwert_Inkl_Erschließungskosten_Nach_Anpassung2 { get; set; } = "mittl. Erschließungskosten nach Anpassung";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Bodenwert_Inkl_Erschließungskosten_Vor_Anpassung { get; set; } = "mittl. Bodenw. vor Anpassung";
        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Bodenwert_Inkl_Erschließungskosten_Vor_Anpassung2 { get; set; } = "Bodenwert/m² exkl. Erschließungskosten";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string ErtragswertSchalterErbbaurechtReinertragDesBodensAbziehen { get; set; } = "abzgl. Bodenwert ({0})";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Bebaut { get; set; } = "bebaut";
        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Unbebaut { get; set; } = "unbebaut";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Frei { get; set; } = "frei";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Abgabeflichtig { get; set; } = "abgabepflichtig";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string TeilebereichNichtEntfernenWegenGebaude { get; set; } = "Ein Bewertungsteilbereich mit Gebäuden kann nicht gelöscht werden.";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string TeilbereichEntfernen { get; set; } = "aktueller Teilbereich entfernen?";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string AbgabenRechtlicherZustand { get; set; } = "abgabenrechtlicher Zustand";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string AnteiligerBodenwert { get; set; } = "anteiliger Bodenwert";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Verteilt { get; set; } = "verteilt";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Offen { get; set; } = "offen";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Gesamt { get; set; } = "Gesamt";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string BodenwertProQM { get; set; } = "Bodenwert/m²";

        /// <summary>
        /// für den Teilbereich
        /// </summary>
        public string Begründung { get; set; } = "Begründung";


    }

}
