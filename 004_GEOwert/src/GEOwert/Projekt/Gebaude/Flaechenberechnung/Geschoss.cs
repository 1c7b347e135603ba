/*
 * Models one floor or unit of an area calculation. It owns a list of Berechnung entries, sums
 * their areas into GesamtFläche, and derives monthly and yearly gross rent from that area and a
 * net cold rent. When a Berechnung is added, the geschoss becomes its parent and listens to its
 * property changes, turning area and photo changes into its own change notifications, which the
 * owning BerechnungsProjekt relays further. The rent comes either from a stored value or from a
 * linked rent adjustment looked up by Guid. For printing it answers text variables and builds
 * lists of calculation rows per table name.
 */
using IXRITRA.Druck;
using GEOwert.Mvvm;
using GEOwert.Projekt.Berechnungen.Taschenrechner;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GEOwert.Projekt.Gebaude.Flaechenberechnung
{
    /// <summary>
    /// Gerschoss beinhaltet Berechneungen
    /// </summary>
    public class Geschoss : BindableBase, iDruckObjekt
    {
        /// <summary>
        /// Created lazily by the Berechnungen getter, so that property never returns null.
        /// </summary>
        private ObservableCollection<Berechnung> _lstBerechnungen;
        /// <summary>
        /// Set only through SetParent, which BerechnungsProjekt calls when the geschoss is added to
        /// its Projekte; Parent, Index and NeueBerechnung fail with a null reference until then.
        /// </summary>
        private BerechnungsProjekt _parent;

        public ObservableCollection<Berechnung> Berechnungen
        {
            get
            {
                if (_lstBerechnungen == null)
                    _lstBerechnungen = new ObservableCollection<Berechnung>();
                return _lstBerechnungen;
            }
            set
            {
                SetDirtyProperty(ref _lstBerechnungen, value);
            }
        }

        public bool HatFotos
        {
            get
            {
                // An empty list yields false without evaluating any entry.
                if (Berechnungen == null || Berechnungen.Count == 0) return false;
                return Berechnungen.Any(y => y.HatFotos);
            }
        }

        public int AnzahlFotos { get => Berechnungen.Sum(x => x.AnzahlFotos); }

        /// <summary>
        /// Hilfsmethode läuft alle Fotos durch und sorgt dafür, dass alle Fotos mit der jeweiligen Flächenberechnungsübereinstimmungn
        /// so bennant sind. Ändert sich also z.B. die Bezeichnung im Projekt, dann wird die in den Fotognament immer aufgefrischt.
        /// </summary>
        public void FotobezeichnungenAngleichen()
        {
            // Delegates to each Berechnung, which renames its own photos.
            foreach (var berechnung in Berechnungen)
            {
                berechnung.FotobezeichnungenAngleichen();
            }
        }

        /// <summary>
        /// Photo count and photo flag both depend on the child entries, so they are raised
        /// together.
        /// </summary>
        private void RaiseFotochanged()
        {
            RaisePropertyChanged("HatFotos");
            RaisePropertyChanged("AnzahlFotos");
        }

        /// <summary>
        /// Public so that code outside the collection events can refresh the area and the two rent
        /// values computed from it.
        /// </summary>
        public void RaiseGesamtFlächeChanged()
        {
            RaisePropertyChanged("GesamtFläche");
            RaisePropertyChanged("RohertragJahr");
            RaisePropertyChanged("RohertragMonat");
        }

        /// <summary>
        /// erstellt eine neue Berechnung unterhalb des aktuellen Geschosses
        /// </summary>
        /// <returns></returns>
        public Berechnung NeueBerechnung()
        {
            // Numbering is one past the current count, so with two entries in a Wohnfläche project
            // the new entry is named "3. Raum".
            int i = Berechnungen.Count + 1;

            // A first entry defaults to Berechnung; later entries copy the calculation type of the
            // last entry.
            eArtDerFlächenberechnung ArtDerBerechnung = eArtDerFlächenberechnung.Berechnung;
            if (Berechnungen.Any())
            {
                ArtDerBerechnung = Berechnungen.Last().ArtDerBerechnung;
            }
            // Needs Parent, because the name suffix comes from the parent's
            // GetProjektBezeichnung2.
            Berechnungen.Add(new Berechnung() { Bezeichnung = i.ToString() + ". " + Parent.GetProjektBezeichnung2(), ArtDerBerechnung = ArtDerBerechnung });

            return Berechnungen.Last();
        }

        #region Eigenschaften

        /// <summary>
        /// Übergeordnetes BerechnungsProjekt
        /// </summary>
        public BerechnungsProjekt Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Index des Objectes im übergeordneten BerechnungsObket
        /// </summary>
        public string Index
        {
            get
            {
                // One-based position in the parent's Projekte; a geschoss that is not in that list
                // gives "0" because IndexOf returns -1.
                return string.Format("{0}", _parent.Projekte.IndexOf(this) + 1);
            }
        }

        /// <summary>
        /// Setzt eine Referenz zu dem Parent-Berechnungsobkekt
        /// </summary>
        /// <param name="parent"></param>
        public void SetParent(BerechnungsProjekt parent)
        {
            _parent = parent;
        }
        private string _Bezeichnung = "";
        public Geschoss()
        {
            // Assigning through the setter creates the collection whose CollectionChanged the next
            // line subscribes to.
            Berechnungen = new ObservableCollection<Berechnung>();
            Berechnungen.CollectionChanged += Berechnungen_CollectionChanged;
        }

        private void Berechnungen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Each added entry gets this geschoss as its parent and is listened to for area and
            // photo changes.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                (e.NewItems[0] as Berechnung).SetParent(this);
                (e.NewItems[0] as Berechnung).PropertyChanged += Geschoss_PropertyChanged;
            }
            // Raised for every kind of change, including removal and reset, because GesamtFläche
            // sums over the whole list; the name is raised in both spellings.
            RaisePropertyChanged("GesamtFläche");
            RaisePropertyChanged("GesamtFlaeche");
        }

        private void Geschoss_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The area name is matched case-insensitively, while the photo names in the default
            // branch must match exactly.
            switch (e.PropertyName.ToLower())
            {
                case "fläche":
                    RaisePropertyChanged("GesamtFläche");
                    RaisePropertyChanged("GesamtFlaeche");
                    break;
                default:
                    if (e.PropertyName == "AnzahlFotos" || e.PropertyName == "HatFotos")
                        RaiseFotochanged();
                    break;
            }
        }

        private eArtDerFlaechenNutzung _ArtDerFlächennutzung;
        /// <summary>
        /// New geschosse start with rent per square metre, so RohertragMonat multiplies area by
        /// rent.
        /// </summary>
        private eArtDerNettoKaltmiete _artDerNettoKaltmiete = eArtDerNettoKaltmiete.NachFlaechenberechnung;
        /// <summary>
        /// Guid.Empty means no link to a rent adjustment; see HatVerweisZuMietpreisAnpassung.
        /// </summary>
        private Guid _verweisMietpreis = Guid.Empty;
        private decimal _NettoKaltmiete;
        private bool _InstandhaltungsKostenBerechnen = true;

        public override string ToString()
        {
            return Bezeichnung;
        }

        public string Bezeichnung { get => _Bezeichnung; set => SetDirtyProperty(ref _Bezeichnung, value); }
        public eArtDerFlaechenNutzung ArtDerFlächennutzung
        {
            get =>
                                _ArtDerFlächennutzung;
            set
            {
                SetDirtyProperty(ref _ArtDerFlächennutzung, value);
            }
        }

        public eArtDerNettoKaltmiete ArtDerNettoKaltmiete
        {
            get => _artDerNettoKaltmiete;
            set
            {
                // Changing the mode changes how RohertragMonat is computed and what the display
                // text shows, so those dependents are notified after the value is stored.
                SetDirtyProperty(ref _artDerNettoKaltmiete, value);

                RaisePropertyChanged("RohertragMonat");
                RaisePropertyChanged("RohertragJahr");
                RaisePropertyChanged("NettoKaltmieteZurAnzeige");
                RaisePropertyChanged("NettoKaltmieteBearbeitenReadOnly");
            }
        }

        public Guid VerweisMietpreis
        {
            get =>
                                _verweisMietpreis;
            set
            {
                // A new link changes the value the NettoKaltmiete getter returns, so all
                // rent-dependent properties are refreshed.
                SetDirtyProperty(ref _verweisMietpreis, value);
                RaiseNettoKaltmieteChanged();
            }
        }

        /// <summary>
        /// Gibt an, ob der Guid für den Verweis zu einer Mietanpassungstabelle angefüllt ist
        /// </summary>
        /// <returns></returns>
        public bool HatVerweisZuMietpreisAnpassung()
        {
            return VerweisMietpreis != Guid.Empty;
        }

        /// <summary>
        /// Nettokaltmiete
        /// </summary>
        public decimal NettoKaltmiete
        {
            get
            {
                if (HatVerweisZuMietpreisAnpassung())
                {
                    // Looked up on every read from the Datei instance; if several adjustments
                    // share the ID, the first one wins.
                    var anpassung = Datei.Instanz.Information.MietpreisAnpassung.Mietanpassungen.Where(x => x.ID == VerweisMietpreis).FirstOrDefault();
                    if (anpassung != null)
                    {
                        return anpassung.Ergebnis;
                    }
                    // If the linked ID is not found, the stored rent is returned.
                    return _NettoKaltmiete;
                }
                return _NettoKaltmiete;
            }
            set
            {
                // The stored value is kept even while a link is set, and it is returned again once
                // the link is cleared or its ID no longer matches.
                SetDirtyProperty(ref _NettoKaltmiete, value);
                RaiseNettoKaltmieteChanged();
            }
        }

        public void RaiseNettoKaltmieteChanged()
        {
            RaisePropertyChanged("NettoKaltmiete");
            RaisePropertyChanged("RohertragMonat");
            RaisePropertyChanged("RohertragJahr");

            RaisePropertyChanged("NettoKaltmieteZurAnzeige");
            RaisePropertyChanged("NettoKaltmieteBearbeitenReadOnly");
        }

        public bool NettoKaltmieteBearbeitenReadOnly
        {
            get
            {
                // Editing is allowed only in the per-square-metre mode; any other mode is
                // read-only.
                if (ArtDerNettoKaltmiete == eArtDerNettoKaltmiete.NachFlaechenberechnung)
                {
                    return false;
                }
                return true;
            }
        }
        public string NettoKaltmieteZurAnzeige
        {
            get
            {
                // In the other mode the rent is a lump sum, so the display shows the word
                // "pauschal" instead of an amount per m².
                if (ArtDerNettoKaltmiete == eArtDerNettoKaltmiete.NachFlaechenberechnung)
                {

                    return NettoKaltmiete.AlsBetragProQuadratmeter();
                }
                else
                {
                    return "pauschal";
                }
            }

            set
            {
                // Input is accepted only in per-square-metre mode; text that decimal.TryParse
                // cannot read with the current culture is ignored, and the previous rent stays.
                if (ArtDerNettoKaltmiete == eArtDerNettoKaltmiete.NachFlaechenberechnung)
                {
                    decimal wert;
                    if (decimal.TryParse(value, out wert))
                    {
                        NettoKaltmiete = wert;
                    }
                }
            }
        }
        public bool InstandhaltungsKostenBerechnen
        {
            get =>
                                _InstandhaltungsKostenBerechnen;
            set
            {
                SetDirtyProperty(ref _InstandhaltungsKostenBerechnen, value);
            }
        }

        /// <summary>
        /// Berechnung der Rohmiete
        /// </summary>
        public decimal RohertragMonat
        {
            get
            {
                // Per square metre, 72.50 m² at 6.00 gives 435.00; otherwise the rent itself is
                // the monthly amount. Both results pass through KaufmännischRunden.
                if (ArtDerNettoKaltmiete == eArtDerNettoKaltmiete.NachFlaechenberechnung)
                    return (GesamtFläche * NettoKaltmiete).KaufmännischRunden();
                else
                    return NettoKaltmiete.KaufmännischRunden();
            }
        }

        /// <summary>
        /// berechnung der Jahresmiete
        /// </summary>
        public decimal RohertragJahr
        {
            get
            {
                // Built from the already rounded monthly value, so 435.00 per month gives 5220.00
                // per year.
                return (12 * RohertragMonat);
            }
        }
        /// <summary>
        /// Gesamtfläche des Geschosses, also aller Berechnungen in diesem Geschoss.
        /// </summary>
        public decimal GesamtFläche { get => Berechnungen.Sum(x => x.Fläche); }
        #endregion

        /// <summary>
        /// entfernter alle Berechnungen die keine Eingaben haben
        /// </summary>
        public void LeereBerechnungenEntfernen()
        {
            foreach (var berechnung in Berechnungen)
            {
                // Keeps only approaches with a non-zero area or a non-blank description and
                // assigns them as a new collection. The Berechnung entries themselves are never
                // removed, even when all their approaches are.
                berechnung.lstBerechnungsAnsätze = new ObservableCollection<BerechnungsAnsatz>(berechnung.lstBerechnungsAnsätze.Where(b => b.Fläche != System.Decimal.Zero || !string.IsNullOrWhiteSpace(b.Beschreibung)).ToList());
            }
        }

        #region  iDruckObjekt Member
        /// <summary>
        /// Defiiniert, welche Variabelen mit welchen Texten ersetzt wird
        /// </summary>
        /// <param name="Variable"></param>
        /// <returns></returns>
        public string GetVariablenErgebnis(string Variable)
        {
            // Variable must not be null; matching ignores case, and unknown names return null.
            switch (Variable.ToLower())
            {
                case "projekt":
                    return Bezeichnung.Trim();
                case "gesamtflaeche":
                    return GesamtFläche.AlsDecimalText();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Anzeige der Flächenberechnung + jedne Zeile vom Drempel
        /// </summary>
        /// <param name="TabellenName"></param>
        /// <returns></returns>
        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            switch (TabellenName.ToLower())
            {
                case "bgfberechnungen":
                    // Flattens the approaches of every entry with a non-zero area, keeping only
                    // approaches whose own area is non-zero.
                    return this.Berechnungen.Where(x => x.Fläche != decimal.Zero)
                        .SelectMany(x => x.lstBerechnungsAnsätze, (x, ansatz) => new { x, ansatz })
                        .Where(a => a.ansatz.Fläche != decimal.Zero)
                        .Select(a => a.ansatz)
                        .ToList();
                case "wfberechnungen":
                case "nfberechnungen":
                    List<iDruckObjekt> result = new List<iDruckObjekt>();
                    // A Wohnfläche table skips Nutzfläche geschosse and a Nutzfläche table skips
                    // Wohnfläche geschosse, returning an empty list rather than null.
                    if (TabellenName.ToLower() == "wfberechnungen")
                    {
                        if (ArtDerFlächennutzung == eArtDerFlaechenNutzung.Nutzfläche)
                        {
                            return result;
                        }

                    }
                    else
                    {
                        if (ArtDerFlächennutzung == eArtDerFlaechenNutzung.Wohnfläche)
                        {
                            return result;
                        }


                    }
                    foreach (var berechnung in Berechnungen)
                    {
                        // Unlike the BGF table, entries here are filtered on Fläche2, not Fläche.
                        if (berechnung.Fläche2 != 0)
                        {
                            foreach (var ansatz in berechnung.lstBerechnungsAnsätze)
                            {
                                if (ansatz.Fläche != 0)
                                {
                                    result.Add(ansatz);

                                    // Drempel rows are added directly after their approach, so
                                    // they appear right below it in the table.
                                    if (ansatz.hatDrempel)
                                    {
                                        result.AddRange(ansatz.Drempel);
                                    }
                                }
                            }
                        }
                    }
                    return result;

                default:
                    // Unknown table names return null, not an empty list.
                    return null;
            }
        }
        #endregion
    }
}
