/*
 * Holds the inputs for one building in a Gebaude list and works out from them, each time they are
 * read, its area figures, its monthly and yearly Rohertrag, its cost values (Kostenkennwert,
 * Normgebäude, Herstellungskosten, Zeitwert, Sachwert) and its GND and RND figures. Catalog data
 * comes from the shared NHK2010.Instanz and BaupreisIndex.Instanz objects. Project-wide settings
 * such as the Stichtag, the GND method and the kind of report come from Datei.Instanz.Information.
 * Most setters store a value, raise PropertyChanged for it and for the derived values that depend
 * on it, and call Datei.SetDirty; since the derived values are getters, helpers such as
 * ErgebnisseBerechnen only send notifications. Printing reads values by placeholder name through
 * GetVariablenErgebnis and row lists through TabelleAbfragen. Links back to the owning Gebaude and
 * into Bewirtschaftungskosten and Bauteil objects are not serialized, so parent must be set and
 * AfterDeserialisierung called before a loaded item is used.
 */
using IXRITRA.Druck;
using System;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOwert.NHK2010;
using GEOwert.Mvvm;
using System.Collections.Generic;
using System.Xml.Serialization;
using GEOwert.Projekt.Bewirtschaftungskosten;
using System.Linq;
using System.ComponentModel;
using GEOwert.Projekt.Berechnungen;
using GEOwert.BaupreisIndex;
using GEOwert.Serialisierer;

namespace GEOwert.Projekt.Gebaude
{
    /// <summary>
    /// One building of a valuation project, bindable for the UI. Every value on it is either a
    /// stored input with a change-notifying setter, or a getter that recomputes from those inputs
    /// and from project-wide state in Datei.Instanz when it is read.
    /// </summary>
    public class GebaudeItem : BindableBase, iDruckObjekt, IAfterDeserialisierung
    {
        #region Definitionen

        /// <summary>
        /// Chooses per building whether Sachwert and Rohertrag are built up from detailed inputs
        /// (areas, catalog cost values, age) or taken from a flat amount the user types in. Both
        /// choices default to Detailiert.
        /// </summary>
        public enum eArtDerGebaudewertErmittlung
        {
            Detailiert,
            Pauschal
        }

        #endregion
        #region Instanzen

        private bool _Hauptgebaude = false;
        private NHK2010.NHK2010KatalogGebaude _GebaudeKatalogObjekt;
        private NHK2010.NHK2010KatalogGebaude _GebaudeKatalogTypObjekt;
        private GebaudeAnpassungenKostenkennwert _AnpassungenKostenKennwert;
        private AusstattungsstandardNHK2010 _AustattungsstandardEinstellungen;
        private decimal _GrundErtrag;
        private decimal _Wohnfläche;
        private decimal _Bruttogrundfläche;
        private BerechnungsProjekt _BerechnungBruttoGrundfläche;
        private BerechnungsProjekt _BerechnungWohnfläche;
        private decimal _Kostenkennwert;
        /// <summary>
        /// Count applied to the flat monthly amount. The setter passes every new value through
        /// Minimum(1). With a monthly amount of 450 and a count of 2, RohertragMonat is 900 and
        /// RohertragJahr is 10800.
        /// </summary>
        private int _ErtragswertPauschalMonatMultiplikator = 1;
        private decimal _ErtragswertPauschalMonat = 0;
        private decimal _SachwertPauschal = 0;
        /// <summary>
        /// Free-text notes for the building. The field is created here, so GebaudeNotizen is not
        /// null unless a caller assigns null.
        /// </summary>
        private Begründung _gebaudeNotizen = new Begründung();

        private eArtDerGebaudewertErmittlung _ArtDerSachwertermittlung = eArtDerGebaudewertErmittlung.Detailiert;
        private eArtDerGebaudewertErmittlung _ArtDerErtragswertermittlung = eArtDerGebaudewertErmittlung.Detailiert;
        private decimal _Miete;
        private decimal _Reparaturkosten;
        /// <summary>
        /// Created eagerly, and the Bewirtschaftungskosten getter also recreates it if it has been
        /// set to null. The getter sets its back-links again on every read.
        /// </summary>
        private Bewirtschaftungskosten.Bewirtschaftungskosten _Bewirtschaftungskosten = new Bewirtschaftungskosten.Bewirtschaftungskosten();
        private List<Bauteil> _BauteileBeiHerstellung;
        private List<Bauteil> _BauteileZeitwert;
        /// <summary>
        /// Year of construction. The Baujahr setter keeps it between 1800 and the current system
        /// year, and Alter, RND and the printed age are derived from it.
        /// </summary>
        int _Baujahr;
        private bool _ManuellGeänderterBaupreisIndex = false;
        private decimal _BaupreisIndex;
        private string _Bezeichnung = "";
        private string _GebaudeKatalog = "";
        private string _GebaudeKatalogTyp = "";
        /// <summary>
        /// Multiplies the Kostenkennwert together with BaupreisIndex in AngepassterKostenkennwert;
        /// at the default of 1.0 it has no effect.
        /// </summary>
        private decimal _RegionalFaktor = 1.0m;
        private int _GND;
        private bool _ManuellGeänderteModifizierteRND = false;
        private bool _ManuellGeänderteModifizierteGND = false;
        private List<GebaudeItemModernisierungsElement> _ModernisierungsElemente;
        private Projekt.AlterswertMinderung.eAlterswertMinderungVerfahren _AlterswertMinderung;
        /// <summary>
        /// Private auto-property used as a backing field; it is created here and exposed read-only
        /// through BegruendungRestnutzungsdauer.
        /// </summary>
        private Begründung _begruendungRestnutzungsdauer { get; set; } = new Begründung();
        private Anteil.eArtDerGebäudeAnteilberechnung _ArtDerGebäudeAnteilberechnung;
        /// <summary>
        /// Starts at int.MinValue, but the ModifizierteRND getter recomputes it on first read while
        /// ModifizierteRNDVerwenden is true (the default) and no manual value has been entered, so
        /// the start value is not normally seen.
        /// </summary>
        private int _ModifizierteRND = int.MinValue;
        private bool _ModifizierteRNDVerwenden = true;


        #endregion
        #region BindableBase

        /// <summary>
        /// Parameterless construction leaves parent and all Bewirtschaftungskosten back-links
        /// unset. A deserialized item depends on its owner setting parent and then calling
        /// AfterDeserialisierung.
        /// </summary>
        public GebaudeItem()
        {
            _AustattungsstandardEinstellungen = new AusstattungsstandardNHK2010();


        }

        /// <summary>
        /// Links the item to its Gebaude and gives Bewirtschaftungskosten two back-links: parentBWT
        /// receives the Gebaude's own parent, and parentGebaude receives this item. parent must
        /// therefore be non-null.
        /// </summary>
        public GebaudeItem(Gebaude parent) : this()
        {
            this.parent = parent;
            Bewirtschaftungskosten.parentBWT = this.parent.parent;
            Bewirtschaftungskosten.parentGebaude = this;
        }

        public override string ToString()
        {
            return Bezeichnung;
        }

        /// <summary>
        /// Restores the links that serialization drops. parent must already be assigned, because
        /// parent.parent is dereferenced straight away. Rohertrag for Bewirtschaftungskosten is
        /// forced to be worked out per building, and every Bauteil in BauteileBeiHerstellung is
        /// pointed back at this item.
        /// </summary>
        public void AfterDeserialisierung()
        {
            Bewirtschaftungskosten.parentBWT = this.parent.parent;
            Bewirtschaftungskosten.parentGebaude = this;
            Bewirtschaftungskosten.ArtDerRohertragsErmittlung = Projekt.Bewirtschaftungskosten.Bewirtschaftungskosten.eArtDerRohertragsErmittlung.EinzelGebaude;
            foreach (Bauteil b in this.BauteileBeiHerstellung)
            {
                b.SetParent(this);
            }
        }

        #endregion

        #region Eigenschaften
        /// <summary>
        /// Owning Gebaude. It is excluded from XML, so after loading it is null until the owner
        /// sets it, and Index, Hauptgebaude and AfterDeserialisierung depend on it.
        /// </summary>
        [XmlIgnore]
        public Gebaude parent { get; set; }

        [XmlIgnore]
        public int Index
        {
            get
            {
                // Position in the owner's list, counted from 1. An item that is not in lstGebaeude
                // gets IndexOf = -1 and so reports 0.
                return parent.lstGebaeude.IndexOf(this) + 1;
            }
        }
        public bool Hauptgebaude
        {
            get
            {
                return _Hauptgebaude;
            }
            set
            {
                // SetDirtyProperty's result is used as the change flag, so the file is only marked
                // dirty on a real change. The sibling reset below runs even when the value did not
                // change.
                if (this.SetDirtyProperty(ref _Hauptgebaude, value, nameof(Hauptgebaude)))
                {
                    Datei.SetDirty();
                }
                if (Datei.Instanz != null)
                {
                    // Setting true clears the flag on every other item in the same list, so at
                    // most one item per list holds it. Each sibling is set to false, so that call
                    // skips this branch and the reset does not recurse. With no parent the reset
                    // is skipped and only logged.
                    if (value == true)
                    {
                        if (this.parent != null)
                        {
                            foreach (GebaudeItem g in this.parent.lstGebaeude)
                            {
                                if (g != this)
                                {
                                    g.Hauptgebaude = false;
                                }
                            }
                        } else
                        {
                            Log.Standard.Information("SetHauptgebäude=True; Parent am Gebäude nicht gesetzt");
                        }
                    }
                }
            }
        }
        [XmlIgnore]
        public int AnzahlFotos
        {
            get
            {
                // Adds up AnzahlFotos over every project in the Wohnfläche calculation. Reading
                // BerechnungWohnfläche creates that calculation if it does not exist yet, in which
                // case the sum is 0.
                return BerechnungWohnfläche.Projekte.Select(x => x.AnzahlFotos).Sum();
            }
        }

        public Bewirtschaftungskosten.Bewirtschaftungskosten Bewirtschaftungskosten
        {
            get
            {
                // Lazily recreates the object, then sets parentGebaude and the per-building
                // Rohertrag mode on every read. An instance assigned through the setter or by the
                // deserializer therefore points back at this item from its first read onward.
                if (_Bewirtschaftungskosten == null)
                {
                    _Bewirtschaftungskosten = new Bewirtschaftungskosten.Bewirtschaftungskosten();
                }
                _Bewirtschaftungskosten.parentGebaude = this;
                _Bewirtschaftungskosten.ArtDerRohertragsErmittlung = Projekt.Bewirtschaftungskosten.Bewirtschaftungskosten.eArtDerRohertragsErmittlung.EinzelGebaude;
                return _Bewirtschaftungskosten;
            }
            set
            {
                // The back-link is set on the instance being replaced. The incoming value receives
                // its parentGebaude on the next read of the getter.
                if (_Bewirtschaftungskosten != null)
                {
                    _Bewirtschaftungskosten.parentGebaude = this;
                }
                this.SetDirtyProperty(ref _Bewirtschaftungskosten, value, nameof(Bewirtschaftungskosten));
            }
        }

        public string Bezeichnung
        {
            get
            {
                return _Bezeichnung;
            }
            set
            {
                // Bezeichnung is also what ToString returns, so lists that show the item by its
                // text change with it.
                if (value != _Bezeichnung)
                {
                    _Bezeichnung = value;
                    RaisePropertyChanged(nameof(Bezeichnung));
                    Datei.SetDirty();
                }
            }
        }

        /// <summary>
        /// Strips a leading number from the catalog text. If the first character is a digit,
        /// everything from the first space on is returned and trimmed, so "12 Abc" becomes "Abc".
        /// Text without a space, or text not starting with a digit, is returned unchanged, and null
        /// or empty text gives an empty string.
        /// </summary>
        public string GetGebaudekatalogOhneTarifstelle()
        {
            if (_GebaudeKatalog != null && _GebaudeKatalog.Any())
            {
                var s = _GebaudeKatalog;
                int i;
                if (int.TryParse(s[0].ToString(), out i))
                {
                    var Leerzeichen = s.IndexOf(" ");
                    if (Leerzeichen >= 0)
                    {
                        return s.Substring(Leerzeichen).Trim();
                    }
                    return s;
                }
                else
                {
                    return s;
                }
            }
            return string.Empty;
        }

        public string GebaudeKatalog
        {
            get
            {
                return _GebaudeKatalog;
            }
            set
            {
                if (value != _GebaudeKatalog)
                {
                    _GebaudeKatalog = value;
                    RaisePropertyChanged(nameof(GebaudeKatalog));
                    // While a file is being deserialized the stored type and standard are kept as
                    // they are. On a user change, a catalog that cannot be found or that has no
                    // types clears GebaudeKatalogTyp; otherwise the first type is selected and the
                    // standard may be reset.
                    if (!Datei.WirdDeserialisiert)
                    {
                        if (this.GebaudeKatalogObjekt == null || this.GebaudeKatalogObjekt.GebäudeTypen.Any() == false)
                        {
                            this.GebaudeKatalogTyp = null;
                        }
                        else
                        {
                            ausstattungsStandardResetenFallsNötig();
                        }
                    }
                    Datei.SetDirty();
                }
            }
        }

        /// <summary>
        /// Called only after GebaudeKatalogObjekt is known to have at least one type. The old type
        /// object is captured before GebaudeKatalogTyp is reassigned, because that assignment makes
        /// GebaudeKatalogTypObjekt resolve to the new type.
        /// </summary>
        private void ausstattungsStandardResetenFallsNötig()
        {
            NHK2010KatalogGebaude oldKatalog = this.GebaudeKatalogObjekt;
            NHK2010KatalogGebaude oldKatalogTyp = this.GebaudeKatalogTypObjekt;

            // Selects the first type by its ToString text. This goes through the GebaudeKatalogTyp
            // setter, which can itself set AustattungsstandardEinstellungen when none is defined.
            this.GebaudeKatalogTyp = this.GebaudeKatalogObjekt.GebäudeTypen.First().ToString();
            if (this.GebaudeKatalogObjekt.GebäudeTypen.Any())
            {
                // The reset below only happens when the first type marks one of its
                // Standardausstattungen as Standard; otherwise the current settings and
                // Kostenkennwert stay.
                var StandardPunkteGesetzt = this.GebaudeKatalogObjekt.GebäudeTypen[0].Standardausstattungen.Where(x => x.Standard).FirstOrDefault();
                if (StandardPunkteGesetzt != null)
                {

                    //Die Standardausstattung soll nur zurückgesetzt werden, wenn der 
                    //alte und der neue Katalog nicht denselben Ausstattungsstandard haben
                    if (oldKatalogTyp != null && GebaudeKatalogTypObjekt != null)
                    {
                        // Both ID and Bezeichnung must differ for the types to count as different.
                        // A match on either one leaves the current standard in place.
                        if (oldKatalogTyp.ID != this.GebaudeKatalogTypObjekt.ID && oldKatalogTyp.Bezeichnung != this.GebaudeKatalogTypObjekt.Bezeichnung)
                        {
                            var jetzt = this.GebaudeKatalogTypObjekt.GetAusstattungstabelle();
                            if (jetzt != null)
                            {
                                var liste1 = jetzt.AlsListe();
                                var alt = oldKatalogTyp.GetAusstattungstabelle();
                                if (alt != null)
                                {
                                    var liste2 = alt.AlsListe();

                                    // The two Ausstattung tables are compared by serializing them
                                    // to JSON and comparing the strings, so the tables count as
                                    // equal when all their serialized public properties are equal.
                                    var j1 = System.Text.Json.JsonSerializer.Serialize(liste1);
                                    var j2 = System.Text.Json.JsonSerializer.Serialize(liste2);

                                    if (j1 != j2)
                                    {
                                        // Bezeichnung of the Standard entry must be an integer
                                        // text, as Convert.ToInt32 throws otherwise. Both the
                                        // standard and the Kostenkennwert are reset to that entry.
                                        AustattungsstandardEinstellungen = new AusstattungsstandardNHK2010(Convert.ToInt32(StandardPunkteGesetzt.Bezeichnung));
                                        Kostenkennwert = StandardPunkteGesetzt.Wert;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No previous type could be compared, for example when the first catalog
                        // is chosen, so the Standard entry is applied without checking.
                        AustattungsstandardEinstellungen = new AusstattungsstandardNHK2010(Convert.ToInt32(StandardPunkteGesetzt.Bezeichnung));
                        Kostenkennwert = StandardPunkteGesetzt.Wert;
                    }

               
                }
            }

        }

        public NHK2010.NHK2010KatalogGebaude GebaudeKatalogObjekt
        {
            get
            {
                // Cached lookup, checked again on each read by comparing the cached object's
                // ToString with GebaudeKatalog. The scan keeps the last catalog entry whose text
                // matches; when the cache was empty and nothing matches, the result is null.
                if (_GebaudeKatalogObjekt == null || _GebaudeKatalogObjekt.ToString() != GebaudeKatalog)
                {
                    foreach (NHK2010KatalogGebaude k in GEOwert.NHK2010.NHK2010.Instanz.Gebäudekatalog)
                    {
                        if (k.ToString() == GebaudeKatalog)
                        {
                            _GebaudeKatalogObjekt = k;
                        }
                    }
                    return _GebaudeKatalogObjekt;
                }
                return _GebaudeKatalogObjekt;
            }
        }

        public string GebaudeKatalogTyp
        {
            get
            {
                return _GebaudeKatalogTyp;
            }
            set
            {
                // An unchanged value does nothing and raises nothing. A null value is stored and
                // notified without touching the Ausstattung settings.
                if (value != _GebaudeKatalogTyp)
                {
                    _GebaudeKatalogTyp = value;
                    if (_GebaudeKatalogTyp != null)
                    {
                        // A standard is only derived when the current settings are not yet
                        // defined, so an existing user choice survives a type change here.
                        if (this.AustattungsstandardEinstellungen.istDefiniert() == false)
                        {
                            var stand = GebaudeKatalogTypObjekt?.Standardausstattungen?.Where(x => x.Standard).Select(x => x).FirstOrDefault();
                            if (stand != null)
                            {
                                // The standard level is the position of the Standard-flagged entry
                                // counted from 1. If it is the third entry, the settings become
                                // AusstattungsstandardNHK2010(3).
                                var index = this.GebaudeKatalogTypObjekt.Standardausstattungen.IndexOf(stand);
                                AustattungsstandardEinstellungen = new AusstattungsstandardNHK2010(index + 1);
                            }
                        }
                    }
                    RaisePropertyChanged(nameof(GebaudeKatalogTyp));
                    // BaupreisIndex, the Bauteil total and the adjusted cost value are notified as
                    // well, because the bound views show values that depend on the type.
                    RaisePropertyChanged(nameof(BaupreisIndex));
                    RaisePropertyChanged(nameof(SummeBauteileBeiHerstellung));
                    RaisePropertyChanged(nameof(AngepassterKostenkennwert));
                    Datei.SetDirty();
                }
            }
        }

        public NHK2010.NHK2010KatalogGebaude GebaudeKatalogTypObjekt
        {
            get
            {
                // Same cache rule as GebaudeKatalogObjekt, but the scan runs over the types of
                // every catalog, not only the selected one, and keeps the last type whose ToString
                // equals GebaudeKatalogTyp.
                if (_GebaudeKatalogTypObjekt == null || _GebaudeKatalogTypObjekt.ToString() != GebaudeKatalogTyp)
                {
                    foreach (NHK2010KatalogGebaude k in GEOwert.NHK2010.NHK2010.Instanz.Gebäudekatalog)
                    {
                        foreach (NHK2010KatalogGebaude kGebäudeTyp in k.GebäudeTypen)
                        {
                            if (kGebäudeTyp.ToString() == GebaudeKatalogTyp)
                            {
                                _GebaudeKatalogTypObjekt = kGebäudeTyp;
                            }
                        }
                    }
                    return _GebaudeKatalogTypObjekt;
                }
                return _GebaudeKatalogTypObjekt;
            }
        }

        // Standardkostenkennwert für einen einzelnen Standard
        private decimal GetStandardKostenkennwert(int Index)
        {
            NHK2010KatalogGebaude s = GebaudeKatalogTypObjekt;
            // Without a type or without its list of standards, a value is only produced for the
            // stage equal to Ausstattungsstandard, through GetGSNHK; every other stage gives 0.
            if (s == null || s.Standardausstattungen == null)
            {
                if ((decimal)Index == Ausstattungsstandard)
                {
                    return GetGSNHK(Index);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                foreach (NHK2010KatalogAusstattung k in s.Standardausstattungen)
                {
                    decimal KW = 0;
                    // Stages are matched on the entry's Bezeichnung text, so stage 3 needs an
                    // entry named "3". The catalog Wert is multiplied by the weighted share of
                    // that stage and rounded. With Wert 800 and a share of 0.25 the result is 200;
                    // a share of -1, meaning no share, gives 0.
                    if (k.Bezeichnung == Index.ToString())
                    {
                        KW = k.Wert;
                        var relativerStandardAnteil = GetRelativerStandardAnteil(Index);
                        if (relativerStandardAnteil > 0)
                        {
                            KW *= relativerStandardAnteil;
                            if (KW > 0)
                            {

                                return KW.KaufmännischRunden();
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        return 0;
                    }
                    else
                    {
                        continue;
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// Adds up the weighted values of stages 1 to 5. With a share of 0.2 at stage 2 (Wert 700)
        /// and 0.8 at stage 3 (Wert 800), this gives 140 + 640 = 780. Each stage is rounded before
        /// it is added.
        /// </summary>
        public decimal GetStandardKostenkennwert()
        {
            decimal Kostenkennwert = 0;
            for (int i = 1; i <= 5; i++)
            {
                decimal Wert = GetStandardKostenkennwert(i);
                Kostenkennwert += Wert;
            }
            return Kostenkennwert;
        }

        /// <summary>
        /// Writes the derived value through the Kostenkennwert setter. That setter raises the
        /// dependent notifications and, unless GND was changed by hand, works GND out again.
        /// </summary>
        public void BerechneStandardKostenkennwert()
        {
            Kostenkennwert = GetModifiziertenEinfachenKostenkennwert();
        }

        public decimal GetModifiziertenEinfachenKostenkennwert()
        {
            // Weighted sum times the adjustment factor, rounded to two places. For example 780 ×
            // 1.1 = 858.00.
            return (GetStandardKostenkennwert() * AnpassungenKostenKennwert.Anpassungsfaktor).KaufmännischRunden(2);
        }

        public GebaudeAnpassungenKostenkennwert AnpassungenKostenKennwert
        {
            get
            {
                // Lazily created, and its Gebaude back-link is set again on every read, so a
                // deserialized or assigned instance points at this item. The setter only marks the
                // file dirty and raises no change notification.
                if (_AnpassungenKostenKennwert == null)
                {
                    _AnpassungenKostenKennwert = new GebaudeAnpassungenKostenkennwert();
                }
                _AnpassungenKostenKennwert.Gebaude = this;
                return _AnpassungenKostenKennwert;
            }
            set
            {
                Datei.SetDirty();
                _AnpassungenKostenKennwert = value;
            }
        }

        public decimal Ausstattungsstandard
        {
            get
            {
                // The standard is derived, not stored. The weighted cost value S is placed between
                // the catalog entries of the current type by their Wert. With entries 1:600,
                // 2:700, 3:800, 4:1000 and S = 750, the lower entry is 2 and the next is 3, giving
                // 2 + 50/100 = 2.5, rounded to one place.
                try
                {
                    if (GebaudeKatalogTypObjekt != null)
                    {
                        decimal StandardKostenkennwert = GetStandardKostenkennwert();
                        // LastOrDefault follows list order, so the list is expected to run from
                        // low to high Wert. If no entry is at or below S, the first entry's level
                        // is returned.
                        var UnterenWertMitStandardZugewiesen = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Wert <= StandardKostenkennwert).Select(x => x).LastOrDefault();
                        if (UnterenWertMitStandardZugewiesen == null)
                        {
                            // TryParse leaves 0 when Bezeichnung is not numeric, so such an entry
                            // yields level 0.
                            decimal.TryParse(GebaudeKatalogTypObjekt.Standardausstattungen[0].Bezeichnung, out decimal result);
                            return result;
                        }
                        else
                        {
                            decimal.TryParse(UnterenWertMitStandardZugewiesen.Bezeichnung, out decimal result);
                            var nachfolgenderStandard = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Wert > UnterenWertMitStandardZugewiesen.Wert).Select(x => x).FirstOrDefault();
                            // S is at or above the highest entry, so there is nothing to
                            // interpolate towards and the level of the lower entry is returned as
                            // it is.
                            if (nachfolgenderStandard == null)
                            {
                                return result;
                            }
                            else
                            {
                                if (UnterenWertMitStandardZugewiesen.Wert > nachfolgenderStandard.Wert)
                                {
                                    return result;
                                }
                                else
                                {
                                    return (result + (StandardKostenkennwert - UnterenWertMitStandardZugewiesen.Wert) / (nachfolgenderStandard.Wert - UnterenWertMitStandardZugewiesen.Wert)).KaufmännischRunden(1);
                                }
                            }
                        }
                    }
                    // Without a resolved type, and after any exception (which is logged), the
                    // standard is reported as 3. GetStandardKostenkennwert also uses this value.
                    return 3;
                }
                catch (Exception ex)
                {
                    Log.Standard.Error(ex, "Ausstattungsstandard berechnen");
                    return 3;
                }
            }
        }

        public AusstattungsstandardNHK2010 AustattungsstandardEinstellungen
        {
            get
            {
                return _AustattungsstandardEinstellungen;
            }
            set
            {
                this.SetDirtyProperty(ref _AustattungsstandardEinstellungen, value, nameof(AustattungsstandardEinstellungen));
                Datei.SetDirty();
            }
        }

        public bool HatWohnflächeDefiniert
        {
            get
            {
                // Only detailed Rohertrag can have areas; in the flat mode this is always false.
                // Note that GetPauschalFlächenAnsatz, via GetPauschalProjekt, adds a pauschal
                // project when the Wohnfläche calculation has none, so reading this property can
                // change that calculation.
                if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                {
                    if (BerechnungWohnfläche.Projekte != null && BerechnungWohnfläche.Projekte.Any())
                    {
                        foreach (Flaechenberechnung.Geschoss b in BerechnungWohnfläche.Projekte)
                        {
                            // A project whose rent is entered as a flat amount counts as defined
                            // regardless of its area.
                            if (b.ArtDerNettoKaltmiete == eArtDerNettoKaltmiete.Pauschal)
                            {
                                return true;
                            }
                        }
                    }
                    // Areas only count when the calculation is not the single flat area entry that
                    // mirrors Wohnfläche; in that case the total must be above 0.
                    if (GetPauschalFlächenAnsatz() == null)
                    {
                        if (BerechnungWohnfläche.GesamtFläche > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool HatKeineWohnflächeDefiniert
        {
            get
            {
                return !HatWohnflächeDefiniert;
            }
        }

        public decimal RohertragMonat
        {
            get
            {
                // Three cases. In detailed mode with areas, the per-project monthly amounts are
                // added and rounded. In detailed mode without areas, the result is Wohnfläche ×
                // Grundertrag, so 80 × 7.50 = 600. In flat mode it is the monthly amount times its
                // count.
                if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                {
                    if (HatWohnflächeDefiniert)
                    {
                        decimal result = 0;
                        foreach (Geschoss g in BerechnungWohnfläche.Projekte)
                        {
                            result += g.RohertragMonat;
                        }
                        result = result.KaufmännischRunden();
                        return result;
                    }
                    else
                    {
                        return (Wohnfläche * Grundertrag).KaufmännischRunden();
                    }
                }
                else
                {
                    return (ErtragswertPauschalMonat * ErtragswertPauschalMonatMultiplikator).KaufmännischRunden();
                }
            }
        }

        public decimal RohertragJahr
        {
            get
            {
                if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                {
                    // In detailed mode the yearly value is the already rounded monthly value times
                    // 12, so 600.004 becomes 600.00 and then 7200.00.
                    return (RohertragMonat * 12).KaufmännischRunden();
                }
                else
                {
                    // The flat yearly value is worked out again from its inputs and not from
                    // RohertragMonat: 450 × 2 × 12 = 10800.
                    return (ErtragswertPauschalMonat * ErtragswertPauschalMonatMultiplikator * 12).KaufmännischRunden();
                }
            }
        }

        public decimal Grundertrag
        {
            get
            {
                return _GrundErtrag;
            }
            set
            {
                if (value != _GrundErtrag)
                {
                    _GrundErtrag = value;
                    RaisePropertyChanged(nameof(Grundertrag));
                    RaisePropertyChanged(nameof(RohertragMonat));
                    RaisePropertyChanged(nameof(RohertragJahr));
                    RaisePropertyChanged(nameof(ErtragswertPauschalMonatMultiplikator));
                    Datei.SetDirty();
                    // The new rate is copied into NettoKaltmiete of the only project, if there is
                    // exactly one. The NettoKaltmiete handler writes positive values back into
                    // Grundertrag, and because this setter returns early on an unchanged value,
                    // that write-back stops there.
                    Geschoss g = GetPauschalProjekt();
                    if (g != null)
                    {
                        g.NettoKaltmiete = value;
                    }
                }
            }
        }

        public decimal Wohnfläche
        {
            get
            {
                return _Wohnfläche;
            }
            set
            {
                if (value != _Wohnfläche)
                {
                    _Wohnfläche = value;
                    RaisePropertyChanged(nameof(Wohnfläche));
                    Datei.SetDirty();
                    // Keeps the single flat area entry in step with the typed Wohnfläche, then
                    // asks every project to announce its total area again so bound totals refresh.
                    BerechnungsAnsatz b = GetPauschalFlächenAnsatz();
                    if (b != null)
                    {
                        b.Fläche = value;
                    }
                    foreach (var p in BerechnungWohnfläche?.Projekte)
                    {
                        p.RaiseGesamtFlächeChanged();
                    }
                }
                // The Rohertrag notifications are raised even when the value did not change.
                RaisePropertyChanged(nameof(RohertragMonat));
                RaisePropertyChanged(nameof(RohertragJahr));
            }
        }


        /// <summary>
        /// Returns the area entry only in the exact shape of a flat calculation: one project,
        /// holding one Berechnung of type Pauschal, holding one BerechnungsAnsatz. Any other shape
        /// gives null, and Wohnfläche then is not copied into the calculation.
        /// </summary>
        private BerechnungsAnsatz GetPauschalFlächenAnsatz()
        {
            Geschoss g = GetPauschalProjekt();
            if (g != null)
            {

                if (g.Berechnungen.Count == 1)
                {
                    Berechnung b = g.Berechnungen.First();
                    if (b != null)
                    {
                        if (b.ArtDerBerechnung == eArtDerFlächenberechnung.Pauschal)
                        {
                            if (b.lstBerechnungsAnsätze.Count == 1)
                            {
                                return b.lstBerechnungsAnsätze.First();
                            }
                        }
                    }
                }
            }
            return null;
        }

        private Geschoss GetPauschalProjekt()
        {
            // Adds a flat project when the calculation is empty, so callers can find a project to
            // sync with. With two or more projects null is returned and nothing is synced.
            if (BerechnungWohnfläche.Projekte.Any() == false)
            {
                BerechnungWohnfläche.NeuesPauschalProjekt();
            }
            if (BerechnungWohnfläche.Projekte.Count == 1)
            {
                return BerechnungWohnfläche.Projekte.First();
            }
            return null;
        }

        public decimal GetWohnflächeImErtragswertverfahren()
        {
            // Reads the backing field, so no calculation is created. Only projects with
            // InstandhaltungsKostenBerechnen set are added: projects of 60, 40 and 20 m², where
            // the 20 m² project has the flag off, give 100.
            if (_BerechnungWohnfläche == null)
            {
                return 0;
            }
            else
            {
                return _BerechnungWohnfläche.Projekte.Where(x => x.InstandhaltungsKostenBerechnen == true).Sum(x => x.GesamtFläche);
            }
        }

        public decimal GetWohnflächeImVergleichswertverfahren()
        {
            if (_BerechnungWohnfläche == null)
            {
                return 0;
            }
            // Unlike the Ertragswert variant, every project's total area is added up, whatever its
            // flags are.
            return _BerechnungWohnfläche.Projekte.Sum(x => x.GesamtFläche);
        }
        public decimal Bruttogrundfläche
        {
            get
            {
                return _Bruttogrundfläche;
            }
            set
            {
                if (value != _Bruttogrundfläche)
                {
                    // A stored input that is separate from BerechnungBruttoGrundfläche. Changing
                    // it notifies Normgebäude and the values that build on it.
                    _Bruttogrundfläche = value;
                    RaisePropertyChanged(nameof(Bruttogrundfläche));
                    ErgebnisseBerechnen();
                    Datei.SetDirty();
                }
            }
        }

        public BerechnungsProjekt BerechnungBruttoGrundfläche
        {
            get
            {
                // Lazily created and never null for callers. The setter marks the file dirty only
                // on a real change.
                if (_BerechnungBruttoGrundfläche == null)
                {
                    _BerechnungBruttoGrundfläche = new BerechnungsProjekt();
                }
                return _BerechnungBruttoGrundfläche;
            }
            set
            {
                if (this.SetDirtyProperty(ref _BerechnungBruttoGrundfläche, value, nameof(BerechnungBruttoGrundfläche)))
                {
                    Datei.SetDirty();
                }
            }
        }

        public List<Mieteinheit> GetMieteinheiten()
        {
            var result = new List<Mieteinheit>();

            // The rent units are built from the object that BlindKopie returns for the Wohnfläche
            // calculation, not from the live calculation itself.
            var WohnflächeDecoplied = this.BerechnungWohnfläche.BlindKopie() as BerechnungsProjekt;

            // In flat mode, or with no projects, a single unnamed unit is made from Wohnfläche and
            // Grundertrag. Otherwise there is one unit per project that has at least one
            // Berechnung, carrying that project's name, area, rent and rent mode.
            if (this.ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Pauschal || WohnflächeDecoplied.Projekte.Any() == false)
            {
                result.Add(new Mieteinheit(this, "", Wohnfläche, Grundertrag, eArtDerNettoKaltmiete.NachFlaechenberechnung));
            }
            else
            {
                foreach (GEOwert.Projekt.Gebaude.Flaechenberechnung.Geschoss g in WohnflächeDecoplied.Projekte.Where(p => p.Berechnungen.Any()))
                {
                    result.Add(new Mieteinheit(this, g.Bezeichnung, g.GesamtFläche, g.NettoKaltmiete, g.ArtDerNettoKaltmiete));
                }
            }
            return result;
        }

        public BerechnungsProjekt BerechnungWohnfläche
        {
            get
            {
                // Created and subscribed to on first use, so rent and photo changes inside the
                // calculation reach this item. WFBerechnung is set on every read, so an instance
                // supplied by the setter or the deserializer is marked too.
                if (_BerechnungWohnfläche == null)
                {
                    _BerechnungWohnfläche = new BerechnungsProjekt();
                    _BerechnungWohnfläche.PropertyChanged += _BerechnungWohnflächeGrundfläche_PropertyChanged;
                }
                _BerechnungWohnfläche.WFBerechnung = true;
                return _BerechnungWohnfläche;
            }
            set
            {
                if (this.SetDirtyProperty(ref _BerechnungWohnfläche, value, nameof(BerechnungWohnfläche)))
                {
                    Datei.SetDirty();
                    // The newly assigned calculation is subscribed to, the area notifications are
                    // raised, and a positive rent of a single project is copied into Grundertrag
                    // so the flat inputs match the loaded calculation.
                    _BerechnungWohnfläche.PropertyChanged += _BerechnungWohnflächeGrundfläche_PropertyChanged;
                    BerechnungWohnflächeChanged();
                    var g = GetPauschalProjekt();
                    if (g != null)
                    {
                        if (g.NettoKaltmiete > 0)
                        {
                            Grundertrag = g.NettoKaltmiete;
                        }
                    }
                }
            }
        }



        private void _BerechnungWohnflächeGrundfläche_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are compared in lower case. A positive NettoKaltmiete of a single
            // project is copied into Grundertrag; a zero rent leaves Grundertrag as it was.
            switch (e.PropertyName.ToLower())
            {
                case "nettokaltmiete":
                    BerechnungWohnflächeChanged();
                    Geschoss g = GetPauschalProjekt();
                    if (g != null)
                    {
                        if (g.NettoKaltmiete > 0)
                        {
                            Grundertrag = g.NettoKaltmiete;
                        }
                    }
                    break;
                case "instandhaltungskostenberechnen":
                    RaisePropertyChanged("InstandhaltungskostenBerechnen");
                    break;
                case "anzahlfotos":
                    RaisePropertyChanged(nameof(AnzahlFotos));
                    break;
            }
        }
        /// <summary>
        /// Raises the set of notifications that depend on the Wohnfläche calculation. The flags and
        /// Rohertrag values are getters, so bound views read them again on these events.
        /// </summary>
        public void BerechnungWohnflächeChanged()
        {
            RaisePropertyChanged("HatNettoKaltmieteDefiniert");
            RaisePropertyChanged("HatKeineNettoKaltmieteDefiniert");
            RaisePropertyChanged(nameof(HatWohnflächeDefiniert));
            RaisePropertyChanged(nameof(HatKeineWohnflächeDefiniert));
            RaisePropertyChanged(nameof(Wohnfläche));
            RaisePropertyChanged(nameof(RohertragMonat));
            RaisePropertyChanged(nameof(RohertragJahr));
        }
        public decimal Kostenkennwert
        {
            get
            {
                return _Kostenkennwert;
            }
            set
            {
                // A new Kostenkennwert changes the derived standard, the adjusted value and every
                // Sachwert figure. GND is worked out again from the catalog only while
                // ManuellGeänderteModifizierteGND is false, so a GND entered by hand survives cost
                // changes.
                if (value != _Kostenkennwert)
                {
                    _Kostenkennwert = value;
                    RaisePropertyChanged(nameof(Kostenkennwert));
                    RaisePropertyChanged(nameof(Ausstattungsstandard));
                    RaisePropertyChanged(nameof(AngepassterKostenkennwert));
                    ErgebnisseBerechnen();
                    if (!ManuellGeänderteModifizierteGND)
                    {
                        ErmittleStandardGND();
                    }
                    Datei.SetDirty();
                }
            }
        }
        public decimal AngepassterKostenkennwert
        {
            get
            {
                // Catalog cost value × construction price index × regional factor, rounded. For
                // example 800 × 1.2 × 1.05 = 1008.
                return (Kostenkennwert * BaupreisIndex * RegionalFaktor).KaufmännischRunden();
            }
        }

        /// <summary>
        /// Only raises notifications; Normgebäude, Herstellungskosten, Zeitwert and Sachwert are
        /// computed in their getters when they are read.
        /// </summary>
        private void ErgebnisseBerechnen()
        {
            RaisePropertyChanged(nameof(Normgebäude));
            RaisePropertyChanged(nameof(Herstellungskosten));
            RaisePropertyChanged(nameof(Zeitwert));
            RaisePropertyChanged(nameof(Sachwert));
            RaisePropertyChanged(nameof(SachwertOhneAnteil));
        }
        public int Fiktivesbaujahr
        {
            get
            {
                // With a positive modified RND, the year is shifted so the remaining life fits
                // GND. For a Stichtag year Y, ModifizierteRND 40 and GND 80, it is Y + 40 − 80 = Y
                // − 40. Otherwise the real Baujahr is used.
                if (ModifizierteRNDVerwenden && ModifizierteRND > 0)
                {
                    return Datei.Instanz.Information.Wertermittlungsstichtag.Year + ModifizierteRND - GND;
                }
                else
                {
                    return Baujahr;
                }
            }
        }

        public int EchteRestnutzungsdauer
        {
            get
            {
                // Returns ModifizierteRND whenever it is switched on, even if that value is 0 or
                // less; AngewandteRND instead falls back to RND in that case.
                if (ModifizierteRNDVerwenden == false)
                {
                    return RND;
                }
                else
                {
                    return ModifizierteRND;
                }
            }
        }

        /// <summary>
        /// Turns a placeholder name into display text. Names are matched in lower case. A known
        /// name with nothing to show gives an empty string, and a name no branch handles gives
        /// null.
        /// </summary>
        public string GetVariablenErgebnis(string Variable)
        {

            // Checked before the switch, so any name starting with this prefix never reaches it.
            // The characters after the 13-letter prefix must be a number, since Convert.ToInt32
            // throws otherwise. "standardstufe3" returns the Bezeichnung of the third row of the
            // type's Ausstattung table.
            if (Variable.ToLower().StartsWith("standardstufe"))
            {
                int Stufe = Convert.ToInt32(Variable.Remove(0, 13));
                NHK2010KatalogGebaude k = GebaudeKatalogTypObjekt;
                if (k != null && k.GetAusstattungstabelle() != null)
                {
                    return k.GetAusstattungstabelle().AlsListe()[Stufe - 1].Bezeichnung;
                }
                else
                {
                    return string.Empty;
                }
            }

            switch (Variable.ToLower())
            {
                case "bezeichnung":
                    return Bezeichnung;
                case "kaltmiete12":
                    return RohertragJahr.AlsBetrag();
                case "normgebaude":
                    if (ArtDerSachwertermittlung != eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        // Flat Sachwert has no Normgebäude, so it prints empty. Otherwise the
                        // amount is followed by the currency symbol of the current culture.
                        return Normgebäude.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "ass":
                    // Printed with one decimal, so a standard of 2.5 prints as "2.5" in the number
                    // format of the current culture.
                    decimal v = Ausstattungsstandard;
                    return v.ToString("N1");
                case "anz":
                    // Prints the flat count, for example "2 Stk.", only in the flat Rohertrag
                    // mode.
                    if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return $"{ErtragswertPauschalMonatMultiplikator.ToString()} Stk.";
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "gb":
                    // In detailed mode this prints the rate Grundertrag. In flat mode it prints
                    // the monthly amount only when the count is above 1; with a single unit it
                    // prints nothing.
                    if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                    {
                        return Grundertrag.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        if (ErtragswertPauschalMonatMultiplikator > 1)
                        {
                            return ErtragswertPauschalMonat.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                        }
                        else
                        {
                            return string.Empty;

                        }

                    }
                case "wfb":
                    // Both the area total and the net-area total come from BerechnungWohnfläche,
                    // whatever the Rohertrag mode is; the "wf" and "nf" variants below print only
                    // in detailed mode.
                    return BerechnungWohnfläche.Wohnfläche.AlsDecimalText() + " m²";
                case "nfb":
                    return BerechnungWohnfläche.Nutzfläche.AlsDecimalText() + " m²";
                case "wf":
                    if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                    {
                        return BerechnungWohnfläche.Wohnfläche.AlsDecimalText() + " m²";
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "nf":
                    if (ArtDerErtragswertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                    {
                        return BerechnungWohnfläche.Nutzfläche.AlsDecimalText() + " m²";
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "kaltmiete":
                    return RohertragMonat.AlsBetrag();
                case "bgf":
                    return Bruttogrundfläche.AlsDecimalText() + " m²";
                case "modpunkte":
                    return AnzahlModernisierungsPunkte.ToString();
                case "wfb_geb":
                    // Names of the projects of one usage kind, without duplicates and joined with
                    // ", ". BGF lists only projects with a positive total area.
                    return string.Join(", ", BerechnungWohnfläche.Projekte.Where(x => x.ArtDerFlächennutzung == GEOwert.Projekt.Gebaude.Flaechenberechnung.eArtDerFlaechenNutzung.Wohnfläche).Select(x => x.Bezeichnung).Distinct());
                case "nfb_geb":
                    return string.Join(", ", BerechnungWohnfläche.Projekte.Where(x => x.ArtDerFlächennutzung == GEOwert.Projekt.Gebaude.Flaechenberechnung.eArtDerFlaechenNutzung.Nutzfläche).Select(x => x.Bezeichnung).Distinct());
                case "bgf_geb":
                    return string.Join(", ", BerechnungBruttoGrundfläche.Projekte.Where(x => x.GesamtFläche > 0).Select(x => x.Bezeichnung).Distinct());
                case "nhk":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    // The adjusted value (with price index and regional factor) prints under
                    // "nhk"; the plain Kostenkennwert prints under both "nhk2010" and "nhk10".
                    return AngepassterKostenkennwert.AlsBetragProQuadratmeter() + " BGF";
                case "nhk2010":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    return Kostenkennwert.AlsBetragProQuadratmeter() + " BGF";
                case "snhk2010":
                case "snhk10":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    return (GetStandardKostenkennwert()).AlsBetragProQuadratmeter() + " BGF";
                case "nhk10":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    return Kostenkennwert.AlsBetragProQuadratmeter() + " BGF";
                case "gprozent":
                    // A non-zero adjustment is printed through AlsProzent(true), a zero one as 0
                    // through AlsProzent(false).
                    if (AnpassungenKostenKennwert.AnpassungProzent != 0)
                    {
                        return AnpassungenKostenKennwert.AnpassungProzent.AlsProzent(true);
                    }
                    else
                    {
                        return 0.AlsProzent(false);
                    }
                case "bpi":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        // v was declared in the "ass" section. All sections of a switch share one
                        // scope, so it is reassigned here before use.
                        v = this.BaupreisIndex;
                        // The "#.###" format prints up to three decimals and omits a leading zero,
                        // so 1.2 prints "1.2" and 0.95 prints ".95".
                        return v.ToString("#.###");
                    }
                case "rgf":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        v = RegionalFaktor;
                        return v.ToString("#.###");
                    }
                case "rbpi":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        // The index and the regional factor multiplied together: 1.2 × 1.05 prints
                        // "1.26".
                        v = this.BaupreisIndex * RegionalFaktor;
                        return v.ToString("#.###");
                    }
                case "nhkgebaudeart":
                    if (GebaudeKatalogObjekt == null)
                    {
                        Log.Standard.Information("Gebäude " + Bezeichnung + " kein Katalog angegeben");
                        return string.Empty;
                    }
                    else
                    {
                        return GebaudeKatalogObjekt.Bezeichnung;
                    }
                case "nhkgebaudetyp":
                    return GebaudeKatalogTyp;
                case "alter":
                    // Age measured from Baujahr to the Stichtag year, never below 0.
                    int alter = Math.Max(0, Datei.Instanz.Information.Wertermittlungsstichtag.Year - Baujahr);
                    return alter.ToString();
                case "baujahr":
                    int baujahr = Baujahr;
                    return baujahr.ToString();
                case "gnd":
                    int gnd = GND;
                    return gnd.ToString("N0");
                case "rnd":
                    // "rnd" prints the RND in use (modified when switched on), "rndom" always the
                    // plain GND minus age.
                    int rnd = EchteRestnutzungsdauer;
                    return rnd.ToString("N0");
                case "rndom":
                    int rndom = RND;
                    return rndom.ToString("N0");
                case "fawm":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    // The age multiplier followed by the ratio of remaining to total life, for
                    // example "(40/80)".
                    return AlterswertMultiplikator.RundungMultiplikator() + string.Format(" ({0}/{1})", EchteRestnutzungsdauer, GND);
                case "awm":
                case "alterswertminderung":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }

                    if (AlterswertMinderung == GEOwert.Projekt.AlterswertMinderung.eAlterswertMinderungVerfahren.Linear)
                    {
                        return "linear";
                    }
                    else
                    {
                        return AlterswertMinderung.ToString();
                    }
                case "pawm":
                case "alterwertminderungprozentual":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    // The percentage of age reduction: a multiplier of 0.5 prints "50 %".
                    return (100 - this.AlterswertMultiplikator * 100).AlsDecimalText() + " %";
                case "rndvl":
                    // How many years the modified RND adds to the plain one: 45 − 30 = 15. This
                    // can be negative.
                    int rndvl = EchteRestnutzungsdauer - RND;
                    return rndvl.ToString();
                case "rndbegrundung":
                    return BegruendungRestnutzungsdauer.GetTextMitStartenderLeerzeile();
                case "rndbegrundungu":
                    // The heading of the RND reason is printed only when the reason text has
                    // content.
                    if (string.IsNullOrWhiteSpace(BegruendungRestnutzungsdauer.Text))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return BegruendungRestnutzungsdauer.Überschrift;
                    }

                case "haupt":
                    if (Hauptgebaude == true)
                    {
                        return "Hauptgebäude";
                    }
                    else
                    {
                        return "Gebäude";
                    }
                case "summebauteil1":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    // Bauteil totals print whenever they are non-zero, so negative totals appear
                    // as well; the Einrichtung totals below print only when positive. The "1"
                    // names use the Herstellung list and the "2" names use the Zeitwert list.
                    var SummeBauteile1 = BauteileBeiHerstellung.Where(x => x.IstBauteil == true).Sum(x => x.Gesamtpreis);
                    if (SummeBauteile1 != 0)
                    {
                        return SummeBauteile1.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "bauteil1":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeBauteile3 = BauteileBeiHerstellung.Where(x => x.IstBauteil == true).Sum(x => x.Gesamtpreis);
                    if (SummeBauteile3 != 0)
                    {
                        return SummeBauteile3.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "summebauteil2":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeBauteile2 = BauteileZeitwert.Where(x => x.IstBauteil == true).Sum(x => x.Gesamtpreis);
                    if (SummeBauteile2 != 0)
                    {
                        return SummeBauteile2.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "bauteil2":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeBauteile4 = BauteileZeitwert.Where(x => x.IstBauteil == true).Sum(x => x.Gesamtpreis);
                    if (SummeBauteile4 != 0)
                    {
                        return SummeBauteile4.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "summeeinrichtung1":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeEinrichtungen1 = BauteileBeiHerstellung.Where(x => x.IstEinrichtung == true).Sum(x => x.Gesamtpreis);
                    if (SummeEinrichtungen1 > 0)
                    {
                        return SummeEinrichtungen1.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "einrichtung1":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeEinrichtungen3 = BauteileBeiHerstellung.Where(x => x.IstEinrichtung == true).Sum(x => x.Gesamtpreis);
                    if (SummeEinrichtungen3 > 0)
                    {
                        return SummeEinrichtungen3.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "summeeinrichtung2":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeEinrichtungen2 = BauteileZeitwert.Where(x => x.IstEinrichtung == true).Sum(x => x.Gesamtpreis);
                    if (SummeEinrichtungen2 > 0)
                    {
                        return SummeEinrichtungen2.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "einrichtung2":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    var SummeEinrichtungen4 = BauteileZeitwert.Where(x => x.IstEinrichtung == true).Sum(x => x.Gesamtpreis);
                    if (SummeEinrichtungen4 > 0)
                    {
                        return SummeEinrichtungen4.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case "herstellungskosten":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    return Herstellungskosten.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                case "summeawm":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    return AbzugDerAlterswertMinderung.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                case "zeitwert":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        return string.Empty;
                    }
                    return Zeitwert.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                case "sachwert":
                    if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Pauschal)
                    {
                        // A flat Sachwert is printed with the word "pauschal" on a second line.
                        return Sachwert.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol + "\npauschal";
                    }
                    else
                    {
                        // For Wohnungs- und Teileigentum, three lines are printed: the value of
                        // the whole building, then the short description of the share rule when
                        // one exists, then the shared Sachwert.
                        if (Datei.Instanz.Information.IstWohnungsUndTeileigentum)
                        {
                            string Ausgabe = "";
                            Ausgabe = SachwertOhneAnteil.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                            AnteilBerechnung b = Datei.Instanz.Information.AnteiligeBerechnung.GetAnteilBerechnung(this.ArtDerGebäudeAnteilberechnung);
                            if (b == null)
                            {
                                Ausgabe += $"\n{Sachwert.AlsDecimalText()} {System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol}";
                            }
                            else
                            {
                                Ausgabe += $"\n{b.GetKurzBeschreibungDruck()}\n{Sachwert.AlsDecimalText()} {System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol}";
                            }
                            return Ausgabe;
                        }
                        else
                        {
                            return Sachwert.AlsDecimalText() + " " + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                        }
                    }
                case "modernisierungsgrad":
                    return GradDerModernisierungKlarschrift;
                case "fiktivesalter":
                    // GND minus the RND in use, never below 0: 80 − 45 = 35.
                    int alt = Math.Max(0, GND - EchteRestnutzungsdauer);
                    return alt.ToString();
                case "fiktivesbaujahr":
                    int j = Fiktivesbaujahr;
                    return j.ToString();
                case "istmodernisiert":
                    // More than one point counts as modernised, so an item with exactly 1 point
                    // prints "nicht modernisiert".
                    if (AnzahlModernisierungsPunkte > 1)
                    {
                        return "modernisiert";
                    }
                    else
                    {
                        return "nicht modernisiert";
                    }
                case "stichtag":
                case "stichtahjahr":
                    // These names are passed to Information with their original spelling and case,
                    // and its answer is returned unchanged.
                    return Datei.Instanz.Information.GetVariablenErgebnis(Variable);
                case "gndmitjahr":
                    int gndjahr = GND;
                    return gndjahr.ToString("N0") + " Jahre";
                case "stichtagjahr":
                    int stichtag = Datei.Instanz.Information.Wertermittlungsstichtag.Year;
                    return stichtag.ToString();
                case "rndmitjahr":
                    int rndjahr = EchteRestnutzungsdauer;
                    return rndjahr.ToString("N0") + " Jahre";
                case "rndommitjahr":
                    int rndomjahr = RND;
                    return rndomjahr.ToString("N0") + " Jahre";
                case "vrnd":
                    // The plain remaining life from GND and age, never below 0: GND 80 and age 30
                    // give 50.
                    int vrnd = Math.Max(0, GND - (Datei.Instanz.Information.Wertermittlungsstichtag.Year - Baujahr));
                    return vrnd.ToString();
                case "heute":
                    // The current system year, not the Stichtag year.
                    int dt = DateTime.Now.Year;
                    return dt.ToString();
            }
            // The length checks only allow a one-character suffix, so "gsr3" gives the weighted
            // share of stage 3 as a percent. "gsnhk" is tested before "gsnhkr", but a
            // seven-character "gsnhkr1" fails the six-character check and reaches its own branch.
            if (Variable.ToLower().StartsWith("gsr") && Variable.Length == 4)
            {
                int i = Convert.ToInt32(Variable.Remove(0, 3));
                decimal kennz = GetRelativerStandardAnteil(i);
                if (kennz > 0)
                {
                    return kennz.AlsProzent(false);
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (Variable.ToLower().StartsWith("gsnhk") && Variable.Length == 6)
            {
                int i = Convert.ToInt32(Variable.Remove(0, 5));
                decimal kennz = GetGSNHK(i);
                if (kennz > 0)
                {
                    return kennz.AlsBetragProQuadratmeter() + " BGF";
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (Variable.ToLower().StartsWith("gsnhkr") && Variable.Length == 7)
            {
                int i = Convert.ToInt32(Variable.Remove(0, 6));
                decimal kennz = GetStandardKostenkennwert(i);
                if (kennz > 0)
                {
                    return kennz.AlsBetragProQuadratmeter() + " BGF";
                }
                else
                {
                    return string.Empty;
                }
            }
            return null;
        }

        // NHKKatalog GSNHK für einen einzelnen Standard
        private decimal GetGSNHK(int Index)
        {
            // Returns the unweighted catalog Wert of the stage whose Bezeichnung equals the index
            // text, rounded; a missing type, list or stage gives 0.
            NHK2010KatalogGebaude s = GebaudeKatalogTypObjekt;
            if (s == null || s.Standardausstattungen == null)
            {
                return 0;
            }
            else
            {
                var t = s.Standardausstattungen.ToList();
                foreach (NHK2010KatalogAusstattung k in s.Standardausstattungen)
                {
                    if (k.Bezeichnung == Index.ToString())
                    {
                        return k.Wert.KaufmännischRunden();
                    }
                    else
                    {
                        continue;
                    }
                }
                return 0;
            }
        }

        // Einzelner relativer StandardAnteil
        private decimal GetRelativerStandardAnteil(int Index)
        {
            // The weighted share of one stage is the sum over all printed rows of the row's value
            // for that stage times the row's weight. With weights 0.6 and 0.4 and stage values 1
            // and 0.5, the share is 0.6 + 0.2 = 0.8.
            var Standards = GetStandardFürDruck();
            if (Standards != null)
            {
                decimal Summe = 0;
                for (int i = 0; i <= Standards.Count - 1; i++)
                {
                    var wägungsanteil = Standards[i].AustattungsElementBeschreibung.Wägungsanteil;
                    Summe += Standards[i].Werte.GetWert(Index) * wägungsanteil;
                }
                // Any result of 0 or less comes back as -1, which callers treat as "no share".
                if (Summe > 0)
                {
                    return Summe;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                // Without an Ausstattung table, a catalog with no standards at all gives a share
                // of 1, after a log entry, so the single catalog value is used in full. Every
                // other case gives -1.
                if (GebaudeKatalogObjekt != null)
                {
                    if (GebaudeKatalogObjekt.Standardausstattungen.Any() == false)
                    {
                        Log.Standard.Information("Gebäude: " + Bezeichnung + " keine Standardausstattung gefunden");
                        return 1;
                    }
                }
                return -1;
            }
        }

        private List<GebaudeItemAustattungen> GetStandardFürDruck()
        {
            NHK2010KatalogGebaude s = GebaudeKatalogTypObjekt;
            if (s != null && s.GetAusstattungstabelle() != null)
            {
                var sat = s.GetAusstattungstabelle();
                // Project-specific weights for this type's ID replace the table's weights. They
                // are applied by position: the i-th weight goes to the i-th row, and null rows are
                // skipped.
                var wg = Datei.Instanz.Information.Ausstattungsstandards.GetWagungsanteile(s.ID);
                if (wg != null)
                {
                    // The weightings are written into the rows of a copy of the table, and the
                    // printed rows are built from that copy.
                    sat = sat.BlindKopie() as NHK2010GebaudeAusstattungstabelle;
                    var liste = sat.AlsListe();
                    for (int i = 0; i <= wg.Values.Count() - 1; i++)
                    {
                        if (liste[i] != null)
                        {
                            liste[i].Wägungsanteil = wg.Values[i];
                        }
                    }
                }
                // Pairs each of the twelve table elements with the settings item at the same
                // position, then drops the pairs whose element has no description, so shorter
                // tables print fewer rows.
                return new List<GebaudeItemAustattungen>
                {
                    new GebaudeItemAustattungen(sat.Element1, this.AustattungsstandardEinstellungen.Item1),
                    new GebaudeItemAustattungen(sat.Element2, this.AustattungsstandardEinstellungen.Item2),
                    new GebaudeItemAustattungen(sat.Element3, this.AustattungsstandardEinstellungen.Item3),
                    new GebaudeItemAustattungen(sat.Element4, this.AustattungsstandardEinstellungen.Item4),
                    new GebaudeItemAustattungen(sat.Element5, this.AustattungsstandardEinstellungen.Item5),
                    new GebaudeItemAustattungen(sat.Element6, this.AustattungsstandardEinstellungen.Item6),
                    new GebaudeItemAustattungen(sat.Element7, this.AustattungsstandardEinstellungen.Item7),
                    new GebaudeItemAustattungen(sat.Element8, this.AustattungsstandardEinstellungen.Item8),
                    new GebaudeItemAustattungen(sat.Element9, this.AustattungsstandardEinstellungen.Item9),
                    new GebaudeItemAustattungen(sat.Element10, this.AustattungsstandardEinstellungen.Item10),
                    new GebaudeItemAustattungen(sat.Element11, this.AustattungsstandardEinstellungen.Item11),
                    new GebaudeItemAustattungen(sat.Element12, this.AustattungsstandardEinstellungen.Item12)
                }.Where(x => x.AustattungsElementBeschreibung != null).ToList();
            }
            return null;
        }
        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            // Table names are compared as given, without lower-casing, unlike placeholder names.
            // Any other name gives null.
            switch (TabellenName)
            {
                case "gebaudestandard":
                    NHK2010KatalogGebaude s = GebaudeKatalogTypObjekt;
                    if (s != null && s.GetAusstattungstabelle() != null)
                    {
                        return GetStandardFürDruck();
                    }
                    else
                    {
                        return null;
                    }
                case "modernisierung":
                    if (this.ModifizierteRNDVerwenden == true)
                    {
                        // Labels come from the catalog by position, and are refreshed only when
                        // the building has exactly as many elements as the catalog. Only elements
                        // with points above 0 are printed, and nothing is printed while the
                        // modified RND is switched off.
                        if (this.ModernisierungsElemente.Count == GEOwert.NHK2010.NHK2010.Instanz.Modernisierung.Elemente.Count)
                        {
                            for (int i = 0; i < NHK2010.NHK2010.Instanz.Modernisierung.Elemente.Count; i++)
                            {
                                ModernisierungsElemente[i].ArtDerModernisierung = NHK2010.NHK2010.Instanz.Modernisierung.Elemente[i].Bezeichnung;
                            }
                        }
                        return (from x in ModernisierungsElemente where x.Punkte > 0 select x).ToList();
                    }
                    return null;
                case "standardstufen":
                    NHK2010KatalogGebaude st = GebaudeKatalogTypObjekt;
                    if (st != null && st.GetAusstattungstabelle() != null)
                    {
                        var tabellen = new List<GebaudeItemStandardStufenBeschreibung>();
                        var gewählt = this.AustattungsstandardEinstellungen.GetListe();
                        var alle = st.GetAusstattungstabelle().AlsListe();
                        var stelle = 0;
                        // Walks the chosen settings alongside the table elements by position. For
                        // each element, the first stage with a positive value adds a heading row
                        // holding only the element's description, and every such stage then adds
                        // its own row with a blank description. An element with values at stages 2
                        // and 3 yields three rows.
                        foreach (AusstattungsstandardNHK2010Item item in gewählt)
                        {
                            var element = alle[stelle];
                            if (element != null)
                            {
                                stelle++;
                                var bez = element.Bezeichnung;
                                for (int i = 1; i < 6; i++)
                                {
                                    if (item.GetWert(i) > 0)
                                    {
                                        if (!string.IsNullOrWhiteSpace(bez))
                                        {
                                            tabellen.Add(new GebaudeItemStandardStufenBeschreibung(bez, "", ""));
                                            bez = "";
                                        }
                                        tabellen.Add(new GebaudeItemStandardStufenBeschreibung(bez, "Standardstufe " + i.ToString(), element.GetStufe(i)));

                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        return tabellen;
                    }
                    else
                    {
                        return null;
                    }
                case "bauteile":
                case "einrichtungen":
                    // "bauteile" selects items with IstBauteil true; "einrichtungen" selects items
                    // with IstBauteil false. Rows from the Herstellung list fill
                    // Herstellungskosten and come first, followed by rows from the Zeitwert list,
                    // which fill Zeitwert.
                    bool IstBauteil = true;
                    if (TabellenName.ToLower() == "einrichtungen")
                    {
                        IstBauteil = false;
                    }
                    List<BauteilDruck> Ausgabe = new List<BauteilDruck>();
                    var BauteileHerstellung = from x in this.BauteileBeiHerstellung where x.IstBauteil == IstBauteil select x;
                    var BauteileZw = from x in this.BauteileZeitwert where x.IstBauteil == IstBauteil select x;
                    foreach (Bauteil b in BauteileHerstellung)
                    {
                        BauteilDruck a = new BauteilDruck { Bezeichnung = b.Bezeichnung, Herstellungskosten = b.Gesamtpreis };
                        Ausgabe.Add(a);
                    }
                    foreach (Bauteil b in BauteileZw)
                    {
                        BauteilDruck a = new BauteilDruck { Bezeichnung = b.Bezeichnung, Zeitwert = b.Gesamtpreis };
                        Ausgabe.Add(a);
                    }
                    return Ausgabe;
                default:
                    return null;
            }

        }
        public decimal Normgebäude
        {
            get
            {
                // BGF times the adjusted cost value, rounded: 200 m² × 1008 = 201600.
                return (Bruttogrundfläche * AngepassterKostenkennwert).KaufmännischRunden();
            }
        }

        public decimal Herstellungskosten
        {
            get
            {
                // Adds every Herstellung item to Normgebäude, whether it is marked as Bauteil or
                // as Einrichtung.
                return Normgebäude + SummeBauteileBeiHerstellung;
            }
        }
        public decimal AlterswertMultiplikator
        {
            get
            {
                // The age multiplier comes from the chosen age-reduction method, from GND and from
                // the age implied by the modified RND when that RND is switched on.
                return Convert.ToDecimal(GEOwert.Projekt.AlterswertMinderung.AlterswertMinderung.Berechne(
                    AlterswertMinderung, GND, AlterMitModifizierung));
            }
        }
        public decimal Zeitwert
        {
            get
            {
                // Herstellungskosten times the age multiplier, rounded: 250000 × 0.5 = 125000,
                // which leaves AbzugDerAlterswertMinderung at 125000.
                return (Herstellungskosten * AlterswertMultiplikator).KaufmännischRunden();
            }
        }
        public decimal AbzugDerAlterswertMinderung
        {
            get
            {
                return Herstellungskosten - Zeitwert;
            }
        }
        public int ErtragswertPauschalMonatMultiplikator
        {
            get
            {
                return _ErtragswertPauschalMonatMultiplikator;
            }
            set
            {
                // The setter stores, notifies and marks dirty even when the value is unchanged. It
                // notifies RohertragJahr but not RohertragMonat.
                _ErtragswertPauschalMonatMultiplikator = value.Minimum(1);
                RaisePropertyChanged(nameof(ErtragswertPauschalMonatMultiplikator));
                RaisePropertyChanged(nameof(RohertragJahr));
                Datei.SetDirty();
            }
        }
        public decimal ErtragswertPauschalMonat
        {
            get
            {
                return _ErtragswertPauschalMonat;
            }
            set
            {
                if (_ErtragswertPauschalMonat != value)
                {
                    _ErtragswertPauschalMonat = value;
                    RaisePropertyChanged(nameof(ErtragswertPauschalMonat));
                    RaisePropertyChanged(nameof(RohertragJahr));
                    Datei.SetDirty();
                }
            }
        }
        public decimal SachwertPauschal
        {
            get
            {
                return _SachwertPauschal;
            }
            set
            {
                if (_SachwertPauschal != value)
                {
                    _SachwertPauschal = value;
                    RaisePropertyChanged(nameof(SachwertPauschal));
                    RaisePropertyChanged(nameof(Sachwert));
                    Datei.SetDirty();
                }
            }
        }
        public eArtDerGebaudewertErmittlung ArtDerSachwertermittlung
        {
            get
            {
                return _ArtDerSachwertermittlung;
            }
            set
            {
                // Switching the mode notifies the flat and derived Sachwert values; the file is
                // not marked dirty here.
                if (value != _ArtDerSachwertermittlung)
                {
                    _ArtDerSachwertermittlung = value;
                    RaisePropertyChanged(nameof(ArtDerSachwertermittlung));
                    RaisePropertyChanged(nameof(SachwertPauschal));
                    RaisePropertyChanged(nameof(Sachwert));
                    RaisePropertyChanged(nameof(SachwertOhneAnteil));
                }
            }
        }
        public eArtDerGebaudewertErmittlung ArtDerErtragswertermittlung
        {
            get
            {
                return _ArtDerErtragswertermittlung;
            }
            set
            {
                if (value != _ArtDerErtragswertermittlung)
                {
                    // Also raises names that bound views listen for; RohertragMonat is not among
                    // them.
                    _ArtDerErtragswertermittlung = value;
                    RaisePropertyChanged(nameof(ArtDerErtragswertermittlung));
                    RaisePropertyChanged("ErtragswertPauschal");
                    RaisePropertyChanged(nameof(RohertragJahr));
                    RaisePropertyChanged("HatFlächenBerechnung");
                    RaisePropertyChanged("HatKeineFlächenBerechnung");
                }
            }
        }
        public decimal SachwertOhneAnteil
        {
            get
            {
                // In detailed mode the aged Zeitwert gets the Zeitwert items added on top, and
                // those items are not aged again: 125000 + 5000 = 130000. In flat mode the typed
                // amount is returned.
                if (ArtDerSachwertermittlung == eArtDerGebaudewertErmittlung.Detailiert)
                {
                    return Zeitwert + SummeBauteileZeitwert;
                }
                else
                {
                    return SachwertPauschal;
                }
            }
        }
        public decimal Sachwert
        {
            get
            {
                // For Wohnungs- und Teileigentum the building value is multiplied by the share
                // multiplier of the chosen share rule: 130000 × 0.25 = 32500. Other reports use
                // the full value.
                if (Datei.Instanz.Information.ArtDesGutachtens == Information.eArtDesGutachtens.Wohnungs_und_Teileigentum)
                {
                    var Multiplikator = Datei.Instanz.Information.AnteiligeBerechnung.GetMultiplikator(ArtDerGebäudeAnteilberechnung);
                    return SachwertOhneAnteil * Multiplikator;
                }
                else
                {
                    return SachwertOhneAnteil;
                }
            }
        }
        public bool IstWohnungsUndTeileigentum
        {
            get
            {
                return Datei.Instanz.Information.IstWohnungsUndTeileigentum;
            }
        }
        public bool IstErbbaurecht
        {
            get
            {
                return Datei.Instanz.Information.IstErbbaurechtV1;
            }
        }
        public decimal Miete
        {
            get
            {
                return _Miete;
            }
            set
            {
                if (value != _Miete)
                {
                    _Miete = value;
                    RaisePropertyChanged(nameof(Miete));
                    Datei.SetDirty();
                }
            }
        }
        public decimal Reparaturkosten
        {
            get
            {
                return _Reparaturkosten;
            }
            set
            {
                if (value != _Reparaturkosten)
                {
                    _Reparaturkosten = value;
                    RaisePropertyChanged(nameof(Reparaturkosten));
                    Datei.SetDirty();
                }
            }
        }

        private void bauteileBeiHerstelleungMitParentVersehen()
        {
            // Points every Herstellung item back at this item. The getter calls this on each read,
            // so items added straight to the list are linked by the next read.
            foreach (Bauteil b in _BauteileBeiHerstellung)
            {
                b.SetParent(this);
            }
        }

        public List<Bauteil> BauteileBeiHerstellung
        {
            get
            {
                // Lazily created, and never null for callers. Items are re-linked to this item on
                // every read.
                if (_BauteileBeiHerstellung == null)
                {
                    _BauteileBeiHerstellung = new List<Bauteil>();
                }
                bauteileBeiHerstelleungMitParentVersehen();
                return _BauteileBeiHerstellung;
            }
            set
            {
                if (value != _BauteileBeiHerstellung)
                {
                    _BauteileBeiHerstellung = value;
                    bauteileBeiHerstelleungMitParentVersehen();
                    RaisePropertyChanged(nameof(BauteileBeiHerstellung));
                    RaisePropertyChanged(nameof(SummeBauteileBeiHerstellung));
                    ErgebnisseBerechnen();
                    Datei.SetDirty();
                }
            }
        }
        public decimal SummeBauteileBeiHerstellung
        {
            get
            {
                // Adds up Gesamtpreis over all Herstellung items without filtering on IstBauteil
                // or IstEinrichtung.
                return BauteileBeiHerstellung.Sum(x => x.Gesamtpreis);
            }
        }

        public bool HatBauteil()
        {
            // Looks at both lists together, so a positive Zeitwert Bauteil counts even when the
            // Herstellung list is empty. Positive and negative prices cancel out in the sum.
            var Summe = BauteileBeiHerstellung.Where(x => x.IstBauteil == true).Sum(x => x.Gesamtpreis);
            Summe += BauteileZeitwert.Where(x => x.IstBauteil == true).Sum(x => x.Gesamtpreis);
            return Summe > 0;
        }

        public bool HatEinrichtung()
        {
            var Summe = BauteileBeiHerstellung.Where(x => x.IstEinrichtung == true).Sum(x => x.Gesamtpreis);
            Summe += BauteileZeitwert.Where(x => x.IstEinrichtung == true).Sum(x => x.Gesamtpreis);
            return Summe > 0;
        }

        public List<Bauteil> BauteileZeitwert
        {
            get
            {
                // Lazily created. Unlike the Herstellung list, its items are not linked back to
                // this item.
                if (_BauteileZeitwert == null)
                {
                    _BauteileZeitwert = new List<Bauteil>();
                }
                return _BauteileZeitwert;
            }
            set
            {
                if (value != _BauteileZeitwert)
                {
                    _BauteileZeitwert = value;
                    RaisePropertyChanged(nameof(BauteileZeitwert));
                    RaisePropertyChanged(nameof(SummeBauteileZeitwert));
                    ErgebnisseBerechnen();
                    Datei.SetDirty();
                }
            }
        }
        public decimal SummeBauteileZeitwert
        {
            get
            {
                return BauteileZeitwert.Sum(x => x.Gesamtpreis);
            }
        }
        public int Baujahr
        {
            get
            {
                return _Baujahr;
            }
            set
            {
                if (value != _Baujahr)
                {
                    // The year is clamped to the range from 1800 to the current system year, so
                    // 1750 is stored as 1800 and a future year is stored as the current one. RND,
                    // the modified RND and the fictive year are notified because they all depend
                    // on Baujahr.
                    if (value < 1800)
                    {
                        value = 1800;
                    }
                    else if (value > DateTime.Now.Year)
                    {
                        value = DateTime.Now.Year;
                    }
                    _Baujahr = value;
                    RaisePropertyChanged(nameof(Baujahr));
                    RaisePropertyChanged(nameof(RND));
                    RaisePropertyChanged(nameof(ModifizierteRND));
                    RaisePropertyChanged(nameof(RndOderModifizierteRND));
                    RaisePropertyChanged(nameof(EchteRestnutzungsdauer));
                    ErgebnisseBerechnen();
                    RaisePropertyChanged(nameof(Fiktivesbaujahr));
                    Datei.SetDirty();
                }
            }
        }

        private decimal ErmittlebaupreisIndex()
        {
            // Finds the GebäudeArt of the selected type, scanning all catalogs and keeping the
            // last match, and reads the index for that kind at the Stichtag. A result of 125.4
            // becomes the factor 1.254. No kind, or a non-positive index, gives a factor of 1.
            DateTime d = Datei.Instanz.Information.Wertermittlungsstichtag;
            string a = "";
            foreach (NHK2010KatalogGebaude k in GEOwert.NHK2010.NHK2010.Instanz.Gebäudekatalog)
            {
                foreach (NHK2010KatalogGebaude kGebäudeTyp in k.GebäudeTypen)
                {
                    if (kGebäudeTyp.ToString() == GebaudeKatalogTyp)
                    {
                        a = kGebäudeTyp.GebäudeArt;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(a))
            {
                decimal i = GEOwert.BaupreisIndex.BaupreisIndex.Instanz.getIndex(a, d);
                if (i > 0)
                {
                    return i / 100;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        }

        public void BaupreisIndexErmitteln()
        {
            // Writes the looked-up factor through the setter, so the usual dirty flag and cost
            // notifications follow.
            this.BaupreisIndex = ErmittlebaupreisIndex();
        }

        public bool ManuellGeänderterBaupreisIndex
        {
            get
            {
                return true;
            }
        }

        public decimal RegionalFaktor
        {
            get
            {
                return _RegionalFaktor;
            }
            set
            {
                if (this.SetDirtyProperty(ref _RegionalFaktor, value, nameof(RegionalFaktor)))
                {
                    Datei.SetDirty();
                    RaisePropertyChanged(nameof(AngepassterKostenkennwert));
                    ErgebnisseBerechnen();
                }
            }
        }

        public decimal BaupreisIndex
        {
            get
            {
                if (this.ManuellGeänderterBaupreisIndex == true)
                {
                    return _BaupreisIndex;
                }
                else
                {
                    if (_BaupreisIndex == 0 || _BaupreisIndex == 1)
                    {
                        _BaupreisIndex = ErmittlebaupreisIndex();
                    }
                    return _BaupreisIndex;
                }
            }
            set
            {
                // A real change marks the file dirty and notifies the adjusted cost value and
                // every Sachwert figure.
                if (this.SetDirtyProperty(ref _BaupreisIndex, value, nameof(BaupreisIndex)))
                {
                    Datei.SetDirty();
                    RaisePropertyChanged(nameof(SummeBauteileBeiHerstellung));
                    RaisePropertyChanged(nameof(AngepassterKostenkennwert));
                    ErgebnisseBerechnen();
                }
            }
        }
        public int ErmittleStandardGND()
        {
            // Needs both a catalog and a type; otherwise GND stays as it is and only the manual
            // flag is cleared. The method used comes from the project-wide BerechnungsartGND.
            if (GebaudeKatalogObjekt != null && GebaudeKatalogTypObjekt != null)
            {
                switch (Datei.Instanz.Information.BerechnungsartGND)
                {
                    case Information.eBerechnungsArtGND.Sachwertrichtlinie:
                        if (GebaudeKatalogTypObjekt.Standardausstattungen.Count > 1)
                        {

                            var Standard = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Standard).FirstOrDefault();

                            // The rounded standard is turned into text so it can be compared with
                            // a Bezeichnung: a standard of 2.4 rounds to 2 and selects entry "2".
                            // If no entry matches, the Standard-flagged entry is used.
                            var s = Ausstattungsstandard.KaufmännischRunden().ToString("N0");
                            var Standard2 = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Bezeichnung == s).FirstOrDefault();
                            if (Standard2 == null)
                            {
                                Standard2 = Standard;
                            }
                            GND = Standard2.GND;
                        }
                        else
                        {
                            GND = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Standard).FirstOrDefault().GND;
                        }
                        break;
                    case Information.eBerechnungsArtGND.ImmoWertV_2021:
                        var GNDFix2 = GebaudeKatalogTypObjekt?.Standardausstattungen.Where(x => x.Standard).FirstOrDefault();
                        if (GNDFix2 != null)
                        {
                            GND = GNDFix2.GNDImmowertV_2021;
                        }
                        break;
                    case Information.eBerechnungsArtGND.AGVGA_NRW_FIX:
                        var GNDFix = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Standard).FirstOrDefault();
                        if (GNDFix != null)
                        {
                            GND = GNDFix.GND + 10;
                        }
                        break;
                    case Information.eBerechnungsArtGND.AGVGA_NRW_Standardstufen:
                        // Only the part of the type ID before the first dot is compared, so "2.11"
                        // counts as "2". For those types the standard picks the GND: below 2.5
                        // gives 70, from 2.5 to 3.5 gives 80, and above that gives 90. Other types
                        // take the flagged entry's GND plus 10.
                        var ID = GebaudeKatalogTypObjekt.ID.Split('.')[0];
                        if (ID == "1" || ID == "2" || ID == "3")
                        {
                            if (Ausstattungsstandard < 2.5M)
                            {
                                GND = 70;
                            }
                            else if (Ausstattungsstandard >= 2.5M && Ausstattungsstandard <= 3.5M)
                            {
                                GND = 80;
                            }
                            else
                            {
                                GND = 90;
                            }

                        }
                        else
                        {
                            var GNDAGV = GebaudeKatalogTypObjekt.Standardausstattungen.Where(x => x.Standard).FirstOrDefault();
                            if (GNDAGV != null)
                            {
                                GND = GNDAGV.GND + 10;
                            }
                        }
                        break;
                }
            }
            // The GND setter sets the manual flag outside deserialization, so it is cleared here
            // after the GND has been set; otherwise a value from the catalog would count as
            // entered by hand.
            ManuellGeänderteModifizierteGND = false;
            return GND;
        }

        public int GND
        {
            get
            {
                return _GND;
            }
            set
            {
                // A new GND notifies every RND value. The modified RND is worked out again while
                // it is switched on and has not been set by hand. Outside deserialization any
                // change through this setter counts as manual, which stops Kostenkennwert from
                // overwriting it.
                if (value != _GND)
                {
                    _GND = value;
                    RaisePropertyChanged(nameof(GND));
                    RaisePropertyChanged(nameof(RND));
                    RaisePropertyChanged(nameof(ModifizierteRND));
                    RaisePropertyChanged(nameof(RndOderModifizierteRND));
                    RaisePropertyChanged(nameof(EchteRestnutzungsdauer));
                    if (ModifizierteRNDVerwenden && !ManuellGeänderteModifizierteRND)
                    {
                        BerechneErweiterteRestnutzungsDauer();
                    }
                    ErgebnisseBerechnen();
                    RaisePropertyChanged(nameof(Fiktivesbaujahr));
                    if (!Datei.WirdDeserialisiert)
                    {
                        ManuellGeänderteModifizierteGND = true;
                    }
                    Datei.SetDirty();
                }
            }
        }
        public int RND
        {
            get
            {
                // GND minus age, never below 0: 80 − 30 = 50, and 80 − 95 gives 0.
                return Math.Max(GND - Alter, 0);
            }
        }
        public int Alter
        {
            get
            {
                // Whole years between Baujahr and the Stichtag year, never below 0.
                return Math.Max(0, Datei.Instanz.Information.Wertermittlungsstichtag.Year - Baujahr);
            }
        }
        public int AlterMitModifizierung
        {
            get
            {
                int Alter = 0;
                // With the modified RND switched on, the age is taken as GND minus that RND: 80 −
                // 45 = 35. Otherwise the real age is used.
                if (ModifizierteRNDVerwenden)
                {
                    Alter = GND - ModifizierteRND;
                }
                else
                {
                    Alter = this.Alter;
                }
                return Alter;
            }
        }
        public int AngewandteRND
        {
            get
            {
                // Uses the modified RND only when it is switched on and above 0; otherwise it uses
                // the plain RND.
                if (ModifizierteRNDVerwenden && ModifizierteRND > 0)
                {
                    return ModifizierteRND;
                }
                else
                {
                    return RND;
                }
            }
        }
        public void BerechneErweiterteRestnutzungsDauer()
        {
            if (ModifizierteRNDVerwenden)
            {
                // Assigns through the ModifizierteRND setter, which marks a changed value as
                // manual outside deserialization. The flag is cleared on the last line for that
                // reason. A value above 0 also switches ModifizierteRNDVerwenden on.
                ModifizierteRND = NHK2010.NHK2010.Instanz.Modernisierung.BerechneErweiterteRestnutzungsDauer(GND, Alter, AnzahlModernisierungsPunkte);
            }
            else
            {
                ModifizierteRND = 0;
            }
            ManuellGeänderteModifizierteRND = false;
        }
        public void ResetErweiterteRestnutzungsDauer()
        {
            // Clears every element's points and reason, switches the modified RND on and works it
            // out again with 0 points, keeping it flagged as calculated rather than manual.
            foreach (GebaudeItemModernisierungsElement b in ModernisierungsElemente)
            {
                b.Begründung = string.Empty;
                b.Punkte = 0;
            }
            ModifizierteRNDVerwenden = true;
            ModifizierteRND = NHK2010.NHK2010.Instanz.Modernisierung.BerechneErweiterteRestnutzungsDauer(GND, Alter, AnzahlModernisierungsPunkte);
            ManuellGeänderteModifizierteRND = false;
            RaisePropertyChanged(nameof(AnzahlModernisierungsPunkte));
            RaisePropertyChanged(nameof(AnzahlModernisierungsPunkteFuerGui));
        }

        public bool ManuellGeänderteModifizierteRND
        {

            get
            {
                return _ManuellGeänderteModifizierteRND;
            }
            set
            {
                // Setting this true stops the ModifizierteRND getter and the GND setter from
                // working the RND out again.
                this.SetDirtyProperty(ref _ManuellGeänderteModifizierteRND, value, nameof(ManuellGeänderteModifizierteRND));
            }
        }

        public bool ManuellGeänderteModifizierteGND
        {
            get
            {
                return _ManuellGeänderteModifizierteGND;
            }
            set
            {
                // While true, a new Kostenkennwert no longer replaces GND with the catalog value.
                this.SetDirtyProperty(ref _ManuellGeänderteModifizierteGND, value, nameof(ManuellGeänderteModifizierteGND));
            }
        }
        public Begründung GebaudeNotizen
        {
            get
            {
                return _gebaudeNotizen;
            }
            set
            {
                this.SetDirtyProperty(ref _gebaudeNotizen, value, nameof(GebaudeNotizen));
            }
        }

        public Begründung BegruendungRestnutzungsdauer
        {
            get
            {
                return _begruendungRestnutzungsdauer;
            }
        }

        [XmlIgnore]
        public int RndOderModifizierteRND
        {
            get
            {
                return EchteRestnutzungsdauer;
            }
            set
            {
                ModifizierteRND = value;
            }
        }
        public int ModifizierteRND
        {
            get
            {
                // Reading has a side effect: while the value is switched on and not set by hand,
                // every read works it out again from GND, age and points through the setter.
                if (ManuellGeänderteModifizierteRND == false && ModifizierteRNDVerwenden)
                {
                    BerechneErweiterteRestnutzungsDauer();
                }
                return _ModifizierteRND;
            }
            set
            {
                // A positive value switches the modified RND on; 0 or a negative value leaves the
                // switch as it is.
                if (value > 0)
                {
                    ModifizierteRNDVerwenden = true;
                }
                if (this.SetDirtyProperty(ref _ModifizierteRND, value, nameof(ModifizierteRND)))
                {
                    // During deserialization a loaded value does not count as a manual change;
                    // after that, every real change does.
                    if (!Datei.WirdDeserialisiert)
                    {
                        ManuellGeänderteModifizierteRND = true;
                    }
                    RaisePropertyChanged(nameof(EchteRestnutzungsdauer));
                    RaisePropertyChanged(nameof(RndOderModifizierteRND));
                    ErgebnisseBerechnen();
                    RaisePropertyChanged(nameof(Fiktivesbaujahr));
                }
            }
        }

        public decimal AnzahlModernisierungsPunkte
        {
            get
            {
                // Total points over all elements, as a decimal. The catalog's modernisation
                // routine uses it together with GND and age.
                return ModernisierungsElemente.Sum(x => x.Punkte);
            }
        }

        public string AnzahlModernisierungsPunkteFuerGui
        {
            get
            {
                // Shows "-" while the modified RND is switched off, so the GUI shows no points
                // that are not in use.
                if (ModifizierteRNDVerwenden)
                {
                    return AnzahlModernisierungsPunkte.ToString();
                }
                else
                {
                    return "-";
                }
            }
        }

        public string GradDerModernisierungKlarschrift
        {
            get
            {
                return NHK2010.NHK2010Modernisierung.GetModernisierungsGrad(this.AnzahlModernisierungsPunkte);
            }
        }
        public bool ModifizierteRNDVerwenden
        {
            get
            {
                return _ModifizierteRNDVerwenden;
            }
            set
            {

                // Switching notifies every value built from the RND in use and the Sachwert chain.
                // The RND itself is worked out again on its next read.
                if (_ModifizierteRNDVerwenden != value)
                {
                    _ModifizierteRNDVerwenden = value;
                    RaisePropertyChanged(nameof(ModifizierteRNDVerwenden));
                    RaisePropertyChanged(nameof(ModifizierteRND));
                    RaisePropertyChanged(nameof(RndOderModifizierteRND));
                    RaisePropertyChanged(nameof(EchteRestnutzungsdauer));
                    ErgebnisseBerechnen();
                    RaisePropertyChanged(nameof(Fiktivesbaujahr));
                }
            }
        }
        public List<GebaudeItemModernisierungsElement> ModernisierungsElemente
        {
            get
            {
                // Lazily created, so the point sum and the print table see an empty list rather
                // than null.
                if (_ModernisierungsElemente == null)
                {
                    _ModernisierungsElemente = new List<GebaudeItemModernisierungsElement>();
                }
                return _ModernisierungsElemente;
            }
            set
            {
                // Replacing the list always notifies the points, the RND values and the Sachwert
                // chain, and marks the file dirty, even when the same list is assigned again.
                _ModernisierungsElemente = value;
                RaisePropertyChanged(nameof(ModernisierungsElemente));
                RaisePropertyChanged(nameof(ModifizierteRND));
                RaisePropertyChanged(nameof(RndOderModifizierteRND));
                RaisePropertyChanged(nameof(EchteRestnutzungsdauer));
                RaisePropertyChanged(nameof(AnzahlModernisierungsPunkte));
                RaisePropertyChanged(nameof(AnzahlModernisierungsPunkteFuerGui));
                RaisePropertyChanged(nameof(AnzahlModernisierungsPunkte));
                RaisePropertyChanged(nameof(Fiktivesbaujahr));
                ErgebnisseBerechnen();
                Datei.SetDirty();
            }
        }

        public GEOwert.Projekt.AlterswertMinderung.eAlterswertMinderungVerfahren AlterswertMinderung
        {
            get
            {
                return _AlterswertMinderung;
            }
            set
            {
                // Changing the method changes AlterswertMultiplikator, so Zeitwert and Sachwert
                // are notified.
                if (value != _AlterswertMinderung)
                {
                    _AlterswertMinderung = value;
                    RaisePropertyChanged(nameof(AlterswertMinderung));
                    ErgebnisseBerechnen();
                    Datei.SetDirty();
                }
            }
        }

        public Anteil.eArtDerGebäudeAnteilberechnung ArtDerGebäudeAnteilberechnung
        {
            get
            {
                return _ArtDerGebäudeAnteilberechnung;
            }
            set
            {
                // Chooses which share multiplier Sachwert uses for Wohnungs- und Teileigentum, so
                // the Sachwert values are notified.
                if (value != _ArtDerGebäudeAnteilberechnung)
                {
                    _ArtDerGebäudeAnteilberechnung = value;
                    RaisePropertyChanged(nameof(ArtDerGebäudeAnteilberechnung));
                    ErgebnisseBerechnen();
                    Datei.SetDirty();
                }
            }
        }

        #endregion
    }
}
