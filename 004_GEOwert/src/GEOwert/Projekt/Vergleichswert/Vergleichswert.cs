/*
 * Keeps the comparison values of one evaluation sub-area and derives its result. The non-ignored
 * items are summed or averaged depending on the chosen method, then the parent's special-feature
 * sum for the comparison-value method is added. Items added to the list get a PropertyChanged
 * handler, so a change to an item's value or ignore flag, or an item removal, is reported as a
 * change of VergleichswertErgebnis. After XML loading, AfterDeserialisierung reattaches that
 * handler, and the parent must be set before the result is read. VergleichswertAnpassungsfaktor is
 * a separate printable adjustment factor with nested sub-factors.
 */
using IXRITRA.Druck;
using GEOwert.Konstanten;
using GEOwert.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace GEOwert.Projekt.Vergleichswert
{
    /// <summary>
    /// Klasse für den Vergleichswert im Bewertungsteilbereich
    /// </summary>
    public class Vergleichswert : BindableBase, IAfterDeserialisierung
    {
        #region Konstruktoren

        /// <summary>
        /// Here parent stays null, so reading VergleichswertErgebnis throws until parent is
        /// assigned.
        /// </summary>
        public Vergleichswert()
        {
            parent = null;
            LstVergleichswerte = new ObservableCollection<VergleichswertItem>();
            LstVergleichswerte.CollectionChanged += LstVergleichswerte_CollectionChanged;
        }

        public Vergleichswert(Flurstuecke.Bewertungsteilbereich bwt)
        {
            parent = bwt;
            LstVergleichswerte = new ObservableCollection<VergleichswertItem>();
            LstVergleichswerte.CollectionChanged += LstVergleichswerte_CollectionChanged;
        }

        #endregion Konstruktoren

        #region Public Methoden

        /// <summary>
        /// Erzeugt und gibt den neuen Vergleichswert zurück
        /// </summary>
        /// <returns></returns>
        public VergleichswertItem Neu()
        {
            // Names follow the current count: with two items, the new one is "3. " plus the
            // localized label. Last() returns that new item because Add appends.
            string Bezeichnung = (LstVergleichswerte.Count + 1).ToString() + ". " + Texte.Instanz.Vergleichswert.Vergleichswert;
            LstVergleichswerte.Add(new VergleichswertItem(this) { Bezeichnung = Bezeichnung });
            return LstVergleichswerte.Last();
        }

        #endregion Public Methoden

        #region Private Methoden

        private void LstVergleichswerte_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // ObservableCollection.Add raises one Add event per item, so NewItems[0] is the added
            // item. For Remove, only the result notice is raised.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                ((VergleichswertItem)e.NewItems[0]).PropertyChanged += Vergleichswert_PropertyChanged;
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                RaisePropertyChanged(nameof(VergleichswertErgebnis));
            }
        }

        /// <summary>
        /// Immer den VergleichswertErgebnis aufrufen
        /// </summary>
        private void Vergleichswert_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VergleichswertItem.Vergleichswert) || e.PropertyName == nameof(VergleichswertItem.Ignorieren))
                RaisePropertyChanged(nameof(VergleichswertErgebnis));
        }

        #endregion Private Methoden

        #region Interface

        public void AfterDeserialisierung()
        {
            // Hooks the list handler onto the collection held after loading and points each item
            // back to this object. This object's own parent is not set here and must be assigned
            // by its owner.
            LstVergleichswerte.CollectionChanged += LstVergleichswerte_CollectionChanged;
            foreach (var x in LstVergleichswerte)
            {
                x.parent = this;
                x.AfterDeserialisierung();
            }
        }

        #endregion Interface

        #region Parent

        [XmlIgnore]
        internal Flurstuecke.Bewertungsteilbereich parent;

        #endregion Parent

        #region Properties

        private ObservableCollection<VergleichswertItem> _lstVergleichswerte;

        public ObservableCollection<VergleichswertItem> LstVergleichswerte
        {
            get => _lstVergleichswerte;
            set => SetDirtyProperty(ref _lstVergleichswerte, value);
        }

        [XmlIgnore]
        public decimal VergleichswertErgebnis
        {
            // Example: the mean method with items 100000 and 120000 gives 110000, and special
            // features summing to −5000 give 105000.
            get => VorläufigerVergleichswert + parent!.BesondereMerkmale.GetSummeBesondereMerkmale(Information.eArtDerBerechnung.Vergleichswertverfahren);
        }

        [XmlIgnore]
        public decimal VergleichswertErgebnisGerundet
        {
            get => VergleichswertErgebnis.GestaffeltRunden();
        }

        [XmlIgnore]
        public decimal VorläufigerVergleichswert
        {
            get
            {
                if (BerechnungsverfahrenVergleichswert == eBerechnungsverfahrenVergleichswert.Mittelwert)
                    return LstVergleichswerte.Where(x => x.Ignorieren == false).Select(x => x.Vergleichswert).DefaultIfEmpty().Average();
                return LstVergleichswerte.Where(x => x.Ignorieren == false).Select(x => x.Vergleichswert).Sum();
            }
        }

        [XmlIgnore]
        public decimal VorläufigerVergleichswertErgebnisGerundet
        {
            get => VorläufigerVergleichswert.GestaffeltRunden();
        }

        public eBerechnungsverfahrenVergleichswert _berechnungsverfahrenVergleichswert;

        public eBerechnungsverfahrenVergleichswert BerechnungsverfahrenVergleichswert
        {
            get => _berechnungsverfahrenVergleichswert;
            set
            {
                // The derived result depends on the method, so a VergleichswertErgebnis change is
                // raised along with the property itself.
                SetDirtyProperty(ref _berechnungsverfahrenVergleichswert, value);
                RaisePropertyChanged(nameof(BerechnungsverfahrenVergleichswert));
                RaisePropertyChanged(nameof(VergleichswertErgebnis));
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Exposes its fields to printing through iDruckObjekt: GetVariablenErgebnis maps variable
    /// names to text, and no tables are offered.
    /// </summary>
    public class VergleichswertAnpassungsfaktor : BindableBase, iDruckObjekt
    {
        /// <summary>
        /// This backing store for SubItems is excluded from XML. It is created lazily, so it is
        /// null only until SubItems is first read.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<VergleichswertAnpassungsfaktor>? _subItems;

        private string _Bezeichnung = "";

        private string _Beschreibung = "";

        private decimal _Faktor = decimal.One;

        public VergleichswertAnpassungsfaktor()
        {
            // Reading SubItems here creates the collection, so the change handler is attached from
            // the start.
            SubItems.CollectionChanged += SubItems_CollectionChanged;
        }

        public string Bezeichnung
        {
            get => _Bezeichnung;
            set => SetDirtyProperty(ref _Bezeichnung, value);
        }

        public string Beschreibung
        {
            get => _Beschreibung;
            set => SetDirtyProperty(ref _Beschreibung, value);
        }

        public decimal Faktor
        {
            get => _Faktor;
            // Stores the value as returned by RundungMultiplikator, so reading it back may differ
            // from what was assigned.
            set => SetDirtyProperty(ref _Faktor, value.RundungMultiplikator());
        }

        //Prüft das einzelne Item
        public bool IstDummy()
        {
            // An entry counts as a placeholder when its name is blank and its factor is the
            // neutral 1; Beschreibung and SubItems are not checked.
            if (string.IsNullOrWhiteSpace(Bezeichnung) && Faktor == decimal.One)
            {
                return true;
            }
            return false;
        }

        public string GetVariablenErgebnis(string Variable)
        {
            // Matching is case-insensitive through ToLower, and "erläuterung" is an alias for
            // Beschreibung. Unknown names give an empty string.
            switch (Variable.ToLower())
            {
                case "bezeichnung":
                    return Bezeichnung;
                case "beschreibung":
                case "erläuterung":
                    return Beschreibung;
                case "faktor":
                    return Faktor.ToString(GEOwertParameter.Current.StringFormatFürFaktor);
                default:
                    return string.Empty;
            }
        }

        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return Enumerable.Empty<iDruckObjekt>();
        }

        public ObservableCollection<VergleichswertAnpassungsfaktor> SubItems
        {
            get
            {
                if (_subItems == null)
                {
                    _subItems = new ObservableCollection<VergleichswertAnpassungsfaktor>();
                }
                return _subItems;
            }
            set
            {
                // Assigning a collection attaches the handler to it. Assigning null throws a
                // NullReferenceException at the subscription.
                _subItems = value;
                _subItems.CollectionChanged += SubItems_CollectionChanged;
            }
        }

        private void SubItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding, removing or replacing sub-items is reported as a change of SubItems;
            // property changes inside a sub-item are not.
            RaisePropertyChanged(nameof(SubItems));
        }

        // Für die AUsgabe im Combobox
        public override string ToString()
        {
            return Bezeichnung;
        }
    }
}
