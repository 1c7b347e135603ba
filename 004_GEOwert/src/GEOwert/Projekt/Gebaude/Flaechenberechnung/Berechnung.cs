using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using GEOwert.Mvvm;
using GEOwert.Projekt.Fotodokumentation;

namespace GEOwert.Projekt.Gebaude.Flaechenberechnung
{
    public enum eArtDerFlächenberechnung
    {
        Berechnung,
        Pauschal
    }

    public enum eArtDerNettoKaltmiete
    {
        NachFlaechenberechnung,
        Pauschal
    }

    /// <summary>
    /// Use of a floor's area; Wohnfläche is the default.
    /// </summary>
    public enum eArtDerFlaechenNutzung
    {
        Wohnfläche,
        Nutzfläche
    }

    /// <summary>
    /// A room of a floor: its area is the sum of its calculation lines (A × B or lump sums).
    /// </summary>
    public class Berechnung : BindableBase
    {
        private string _Bezeichnung = "";
        private eArtDerFlächenberechnung _ArtDerBerechnung;
        private bool _Ignorieren;
        private ObservableCollection<BerechnungsAnsatz> _lstBerechnungsAnsätze;
        private Geschoss _parent;

        public Berechnung()
        {
            lstBerechnungsAnsätze = new ObservableCollection<BerechnungsAnsatz>();
        }

        /// <summary>
        /// Raised when the room switches between calculated lines and lump sums.
        /// </summary>
        public event EventHandler<eArtDerFlächenberechnung> ArtDerBerechnungChanged;

        #region Eigenschaften

        /// <summary>
        /// Identifies the room as origin of its photos.
        /// </summary>
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Bezeichnung { get => _Bezeichnung; set => SetDirtyProperty(ref _Bezeichnung, value); }

        public eArtDerFlächenberechnung ArtDerBerechnung
        {
            get => _ArtDerBerechnung;
            set
            {
                if (SetDirtyProperty(ref _ArtDerBerechnung, value))
                {
                    ArtDerBerechnungChanged?.Invoke(this, value);
                    RaisePropertyChanged(nameof(Fläche));
                }
            }
        }

        /// <summary>
        /// A room left out of the totals, e.g. printed "(ohne Berücksichtigung)".
        /// </summary>
        public bool Ignorieren
        {
            get => _Ignorieren;
            set
            {
                if (SetDirtyProperty(ref _Ignorieren, value))
                    RaisePropertyChanged(nameof(Fläche));
            }
        }

        /// <summary>
        /// The lines of the room; each gets this room as parent, also in a new collection.
        /// </summary>
        public ObservableCollection<BerechnungsAnsatz> lstBerechnungsAnsätze
        {
            get => _lstBerechnungsAnsätze;
            set
            {
                if (_lstBerechnungsAnsätze != null)
                    _lstBerechnungsAnsätze.CollectionChanged -= LstBerechnungsAnsätze_CollectionChanged;
                _lstBerechnungsAnsätze = value;
                _lstBerechnungsAnsätze.CollectionChanged += LstBerechnungsAnsätze_CollectionChanged;
                foreach (var ansatz in value)
                    AnsatzAnmelden(ansatz);
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Fläche));
            }
        }

        /// <summary>
        /// Area of the room; 0 when the room is ignored.
        /// </summary>
        [XmlIgnore]
        public decimal Fläche => Ignorieren ? 0 : Fläche2;

        /// <summary>
        /// Area of the room whether ignored or not.
        /// </summary>
        [XmlIgnore]
        public decimal Fläche2 => lstBerechnungsAnsätze.Sum(x => x.Fläche);

        [XmlIgnore]
        public Geschoss Parent => _parent;

        /// <summary>
        /// 1-based position of the room in its floor.
        /// </summary>
        [XmlIgnore]
        public string Index => (_parent.Berechnungen.IndexOf(this) + 1).ToString();

        [XmlIgnore]
        public int AnzahlFotos => GetFotos().Count();

        [XmlIgnore]
        public bool HatFotos => AnzahlFotos > 0;

        #endregion

        #region Methoden

        public void SetParent(Geschoss parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Makes sure the last line is an empty one for the next input. Returns the line added,
        /// or null when the last line was empty already.
        /// </summary>
        public BerechnungsAnsatz CheckNeuEingabe()
        {
            var letzter = lstBerechnungsAnsätze.LastOrDefault();
            if (letzter != null && letzter.Fläche == 0 && letzter.IstLeer && string.IsNullOrWhiteSpace(letzter.Beschreibung))
                return null;
            var neu = new BerechnungsAnsatz();
            lstBerechnungsAnsätze.Add(neu);
            return neu;
        }

        /// <summary>
        /// Names the room's photos after the room and its floor: "Küche_EG_1", "Küche_EG_2", … so that they
        /// follow a renamed room or floor.
        /// </summary>
        public void FotobezeichnungenAngleichen()
        {
            int i = 1;
            foreach (var foto in GetFotos())
                foto.Bezeichnung = FotoBezeichnung(i++);
        }

        /// <summary>
        /// Name of the room's n-th photo.
        /// </summary>
        public string FotoBezeichnung(int Nummer)
        {
            return $"{Bezeichnung}_{_parent?.Bezeichnung}_{Nummer}";
        }

        private IEnumerable<FotoItem> GetFotos()
        {
            return Datei.Instanz?.Information.Fotodokumentation.FotoItems.Where(x => x.BerechnungsId == ID) ?? Enumerable.Empty<FotoItem>();
        }

        private void LstBerechnungsAnsätze_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (BerechnungsAnsatz ansatz in e.NewItems)
                    AnsatzAnmelden(ansatz);
            RaisePropertyChanged(nameof(Fläche));
            Datei.SetDirty();
        }

        private void AnsatzAnmelden(BerechnungsAnsatz ansatz)
        {
            ansatz.SetParent(this);
            ansatz.PropertyChanged += Ansatz_PropertyChanged;
        }

        private void Ansatz_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BerechnungsAnsatz.Fläche))
                RaisePropertyChanged(nameof(Fläche));
        }

        public override string ToString()
        {
            return Bezeichnung;
        }

        #endregion
    }
}
