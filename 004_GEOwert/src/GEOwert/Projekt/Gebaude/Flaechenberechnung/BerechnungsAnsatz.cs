/*
 * Computes one line of an area calculation as a signed, rounded area. In calculated mode the area
 * is width A times length B, or the averaged area from a MittelBerechnung, scaled by Multiplikator
 * and reduced by the Drempel deductions. Otherwise it returns a directly entered flat value. It
 * passes change notifications from its MittelBerechnung, its Drempel items and its parent
 * Berechnung on as Fläche and "C" notifications, so bound views re-read the result. It supplies
 * cell text for printing through GetVariablenErgebnis and can be filled from a parsed voice input.
 * SetParent must run before Fläche, IsPauschal or most print values are read, because they use
 * _parent without a null check.
 */
using IXRITRA.Druck;
using GEOwert.Konstanten;
using GEOwert.Mvvm;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace GEOwert.Projekt.Gebaude.Flaechenberechnung
{
    public class BerechnungsAnsatz : BindableBase, System.ComponentModel.INotifyPropertyChanged, iDruckObjekt, iDruckObjektTabellenZeile
    {
        /// <summary>
        /// Backing field for Mittel; the getter creates an empty instance on demand when it is
        /// null.
        /// </summary>
        MittelBerechnung _mittel;

        bool _Fokussieren = false;
        public BerechnungsAnsatz()
        {
            Abzug = false;
            Multiplikator = 1M;
            _lstDrempel = new ObservableCollection<DrempelBerechnung>();
            _lstDrempel.CollectionChanged += _lstDrempel_CollectionChanged;

            Mittel = new MittelBerechnung();
            Mittel.PropertyChanged += Mittel_PropertyChanged;
        }

        /// <summary>
        /// Only the Fläche notification is checked because MittelBerechnung raises it together with
        /// A and B on every measurement change. istNotIndividualEingabe is refreshed as well
        /// because it depends on whether Mittel.Fläche is above zero.
        /// </summary>
        private void Mittel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Fläche))
            {
                this.RaisePropertyChanged(nameof(istNotIndividualEingabe));
                this.RaisePropertyChanged(nameof(Fläche));
                this.RaisePropertyChanged("C");
            }
        }

        public MittelBerechnung Mittel
        {
            get
            {
                if (_mittel == null)
                {
                    _mittel = new MittelBerechnung();

                }
                return _mittel;
            }
            set
            {
                // A new measurement set can switch A, B and Fläche between typed and averaged
                // values, so all dependent properties are announced.
                _mittel = value;
                _mittel.PropertyChanged += Mittel_PropertyChanged;
                this.RaisePropertyChanged(nameof(istNotIndividualEingabe));
                this.RaisePropertyChanged(nameof(A));
                this.RaisePropertyChanged(nameof(B));
                this.RaisePropertyChanged(nameof(Fläche));
                this.RaisePropertyChanged("C");
            }
        }
        /// <summary>
        /// On Add only NewItems[0] gets a parent and a handler, which fits single-item Add calls
        /// such as the one in NeuerDrempel. Every action, including removals, refreshes Fläche
        /// because the Drempel sum changes.
        /// </summary>
        private void _lstDrempel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                (e.NewItems[0] as DrempelBerechnung).PropertyChanged += Drempel_PropertyChanged;
                (e.NewItems[0] as DrempelBerechnung).SetParent(this);
            }
            this.RaisePropertyChanged(nameof(Fläche));
            this.RaisePropertyChanged("C");
        }

        /// <summary>
        /// Reacts only to notifications named "Abzug" from a Drempel item, since that is the change
        /// this line treats as affecting the deduction sum.
        /// </summary>
        private void Drempel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Abzug))
            {
                this.RaisePropertyChanged(nameof(Fläche));
                this.RaisePropertyChanged("C");
            }
        }

        public bool Fokussieren
        {
            get
            {
                return this._Fokussieren;
            }
        }

        /// <summary>
        /// Removes Drempel items whose IstDefiniert() is false. The matches are copied to a list
        /// first, because removing from the ObservableCollection while enumerating it would throw.
        /// </summary>
        public void Aufräumen()
        {
            if (_lstDrempel != null && _lstDrempel.Any())
            {
                var tmp = this.Drempel.Where(x => !x.IstDefiniert()).ToList();
                foreach (var item in tmp)
                {
                    Drempel.Remove(item);
                }
            }
        }

        /// <summary>
        /// A new Drempel item copies Winkel and Länge from the last one. A zero value falls back to
        /// 45 for Winkel and to B for Länge. Example: with an empty list and B = 8.5, the item gets
        /// Länge 8.5 and Winkel 45. Adding it fires _lstDrempel_CollectionChanged, which sets its
        /// parent.
        /// </summary>
        public DrempelBerechnung NeuerDrempel()
        {
            decimal Winkel = 0;
            decimal Länge = 0;
            if (Drempel.Any())
            {
                Winkel = Drempel.Last().Winkel;
                Länge = Drempel.Last().Länge;
            }
            if (Winkel == 0)
            {
                Winkel = 45;
            }
            if (Länge == 0)
            {
                Länge = B;
            }
            var tmp = new DrempelBerechnung()
            {
                Länge = Länge,
                Winkel = Winkel
            };

            Drempel.Add(tmp);
            return tmp;
        }

        /// <summary>
        /// Only this method sets the focus flag, and nothing here clears it.
        /// </summary>
        public void Fokusieren()
        {
            this._Fokussieren = true;
            this.RaisePropertyChanged(nameof(Fokussieren));
        }

        private Berechnung _parent;
        public Berechnung Parent
        {
            get
            {
                return _parent;
            }
        }
        /// <summary>
        /// Must be called once the line belongs to a Berechnung. Mode changes of the parent then
        /// reach _parent_ArtDerBerechnungChanged.
        /// </summary>
        public void SetParent(Berechnung value)
        {
            this._parent = value;
            this._parent.ArtDerBerechnungChanged += _parent_ArtDerBerechnungChanged;
        }

        /// <summary>
        /// A mode switch changes which inputs apply, so the mode flags are always refreshed. Fläche
        /// is refreshed only when switching to calculated mode. In flat mode, setting Fläche raises
        /// its own notification.
        /// </summary>
        private void _parent_ArtDerBerechnungChanged(object sender, eArtDerFlächenberechnung e)
        {
            this.RaisePropertyChanged(nameof(IsNotPauschal));
            this.RaisePropertyChanged(nameof(IsPauschal));
            this.RaisePropertyChanged(nameof(istNotIndividualEingabe));

            if (e == eArtDerFlächenberechnung.Berechnung)
            {
                this.RaisePropertyChanged(nameof(Fläche));
                this.RaisePropertyChanged("C");
            }
        }



        /// <summary>
        /// Maps a print placeholder, lower-cased first so matching ignores case, to its text.
        /// Unknown names give null, and the four Drempel placeholders give an empty string.
        /// "flaeche" prints the parent's total only on the parent's last line, so a room shows one
        /// total. "gflaeche" leaves the Drempel deductions out, and "aflaeche" includes them when
        /// IsWFBerechnung is true.
        /// </summary>
        public string? GetVariablenErgebnis(string Variable)
        {
            switch (Variable.ToLower())
            {
                case "flaeche":
                    if (this._parent.lstBerechnungsAnsätze.Last() == this)
                    {
                        return _parent.Fläche.AlsDecimalText();
                    }
                    else
                        return string.Empty;
                case "geschoss":
                    if (this.Parent.Ignorieren)
                    {
                        return _parent.Bezeichnung + Environment.NewLine + "(ohne Berücksichtigung)";
                    }
                    else
                        return _parent.Bezeichnung;
                case "gflaeche":
                    return GetFläche(true).AlsDecimalText();
                case "aflaeche":
                    return GetFläche(false).AlsDecimalText();
                case "erlaeuterung":
                    if (this.Beschreibung == null)
                    { return string.Empty; }
                    else
                        return Beschreibung;
                case "breite":
                    if (!IsPauschal)
                    {
                        return A.AlsDecimalText();
                    }
                    else
                        return string.Empty;
                case "laenge":
                    if (!IsPauschal)
                    {
                        return B.AlsDecimalText();

                    }
                    else
                        return string.Empty;
                case "raumnr":
                    // One-based position of the parent within its own parent's list. Position 0
                    // prints "1", and a parent that is not found (-1) prints "0".
                    var index = this._parent.Parent.Berechnungen.IndexOf(this._parent) + 1;
                    return index.ToString();
                case "+-":
                    if (Abzug)
                    {
                        return "-";
                    }
                    else
                    {
                        return "+";
                    }
                case "raum":
                    if (this.Parent.Ignorieren)
                    {
                        return _parent.Bezeichnung + Environment.NewLine + "(ohne Berücksichtigung)";
                    }
                    else
                        return _parent.Bezeichnung;
                case "ffaktor":
                    return Multiplikator.AlsDecimalText();
                case "drempel":
                    return string.Empty;
                case "drempellaenge":
                    return string.Empty;
                case "dachneigung":
                    return string.Empty;
                case "abzugdrempel":
                    return string.Empty;
            }
            return null;
        }

        /// <summary>
        /// A line has no nested tables, and callers get null rather than an empty sequence.
        /// </summary>
        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }

        /// <summary>
        /// IsNotPauschal and IsPauschal each test one specific mode. They are opposites only when
        /// the parent is in one of these two modes.
        /// </summary>
        public bool IsNotPauschal
        {
            get
            {
                return _parent.ArtDerBerechnung == eArtDerFlächenberechnung.Berechnung;
            }
        }

        /// <summary>
        /// True when A and B are typed by hand, meaning the parent is not in flat mode and no
        /// averaging is active.
        /// </summary>
        public bool istNotIndividualEingabe
        {
            get
            {
                return !this.IsPauschal && !this.Mittel.hatMittelung();
            }
        }
        /// <summary>
        /// Reads the flag three levels up: line, Berechnung, its parent, and that one's parent.
        /// </summary>
        public bool IsWFBerechnung
        {
            get
            {
                return _parent.Parent.Parent.WFBerechnung;
            }
        }
        public bool IsPauschal
        {
            get
            {
                return _parent.ArtDerBerechnung == eArtDerFlächenberechnung.Pauschal;
            }
        }

        public bool hatDrempel
        {
            get
            {
                return Drempel.Any();
            }
        }

        private ObservableCollection<DrempelBerechnung> _lstDrempel;
        public ObservableCollection<DrempelBerechnung> Drempel
        {
            get
            {
                return _lstDrempel;
            }
        }
        private bool _Abzug;
        public bool Abzug
        {
            get
            {
                return _Abzug;
            }
            set
            {
                // Toggling Abzug flips the sign of Fläche in both modes.
                if (SetDirtyProperty(ref _Abzug, value, nameof(Abzug)))
                {                    
                    this.RaisePropertyChanged(nameof(Fläche));
                    this.RaisePropertyChanged("C");
                }
            }
        }

        Decimal _multiplikator = 1M;
        public Decimal Multiplikator
        {
            get
            {
                return _multiplikator;
            }
            set
            {
                if (SetDirtyProperty(ref _multiplikator, value, nameof(Multiplikator)))
                {                    
                    this.RaisePropertyChanged(nameof(Fläche));
                    this.RaisePropertyChanged("C");
                }
            }
        }

        /// <summary>
        /// While Mittel has averaging, the averaged A overrides the typed value. The setter still
        /// stores _a, which takes effect again once averaging ends.
        /// </summary>
        private Decimal _a;
        public Decimal A
        {
            get
            {
                if (Mittel.hatMittelung())
                {
                    return Mittel.A;
                }
                else
                    return _a;
            }
            set
            {
                if (SetDirtyProperty(ref _a, value, nameof(A)))
                {                    
                    this.RaisePropertyChanged(nameof(Fläche));
                    this.RaisePropertyChanged("C");
                }
            }
        }

        private Decimal _b;
        public Decimal B
        {
            get
            {
                if (Mittel.hatMittelung())
                {
                    return Mittel.B;
                }
                else
                    return _b;
            }
            set
            {
                // Drempel items whose Länge equals the old raw _b follow the new value, so lengths
                // defaulted from B in NeuerDrempel keep tracking it. Example: with _b = 10, Länge
                // 10 and 6, and B set to 12, the first becomes 12 and the second stays 6.
                if (value != _b)
                {
                    foreach (var item in Drempel)
                    {
                        if (item.Länge == _b)
                        {
                            item.Länge = value;
                        }
                    }
                }
                if (SetDirtyProperty(ref _b, value, nameof(B)))
                {                    
                    this.RaisePropertyChanged(nameof(Fläche));
                    this.RaisePropertyChanged("C");
                }
            }
        }

        private string _Beschreibung;
        public string Beschreibung
        {
            get
            {
                return _Beschreibung;
            }
            set
            {
                SetDirtyProperty(ref _Beschreibung, value, nameof(Beschreibung));
            }
        }

        public bool IstLeer
        {
            get
            {
                // Uses the A and B getters, so with averaging active it reflects the averaged
                // values.
                return (this.A == 0) && (this.B == 0);
            }
        }
        public bool istDefiniert
        {
            get
            {
                // Any nonzero result counts, so a negative deduction is also defined.
                return Fläche != Decimal.Zero;
            }
        }
        
        /// <summary>
        /// The flat value as entered, used only outside calculated mode. GetFläche normalises its
        /// sign.
        /// </summary>
        private Decimal _PauschalErgebnis;
        public Decimal Fläche
        {
            get
            {
                return GetFläche();

            }
            // Stores the raw value in any mode, but the getter uses it only outside calculated
            // mode. "Ergebnis" is raised only in flat mode.
            set
            {
                SetDirtyProperty(ref _PauschalErgebnis, value, nameof(Fläche));
                if (_parent != null)
                {
                    if (_parent.ArtDerBerechnung == eArtDerFlächenberechnung.Pauschal)
                    {
                        this.RaisePropertyChanged("Ergebnis");
                    }
                }
                
            }
        }

        /// <summary>
        /// Calculated mode gives Multiplikator × (area − Drempel sum), negated for Abzug and
        /// rounded with KaufmännischRunden. The Drempel sum is used only when IsWFBerechnung is
        /// true and DrempelNieBerücksichtigen is false. Example: A = 4, B = 5, Multiplikator 0.5
        /// and a Drempel sum of 2 give (20 − 2) × 0.5 = 9, or −9 with Abzug.
        /// </summary>
        private Decimal GetFläche(bool DrempelNieBerücksichtigen = false)
        {
            if (_parent.ArtDerBerechnung == eArtDerFlächenberechnung.Berechnung)
            {
                decimal Drempelsumme = 0;
                if (!DrempelNieBerücksichtigen && _parent.Parent.Parent.WFBerechnung)
                {
                    Drempelsumme = _lstDrempel.Select(d => d.Abzug()).Sum();
                }
                decimal AB = 0;
                if (this.Mittel.hatMittelung())
                {
                    AB = this.Mittel.Fläche;
                }
                else
                {
                    AB = A * B;

                }
                if (Abzug == true)
                {
                    return (Multiplikator * ((AB - Drempelsumme) * -1)).KaufmännischRunden();
                }
                else
                {
                    return (Multiplikator * (AB - Drempelsumme)).KaufmännischRunden();
                }

            }
            else
            {
                //Pauschal
                if (Abzug == true)
                {
                    // The stored sign is ignored and Abzug decides it. An entry of 7 or −7 gives
                    // −7 with Abzug and 7 without.
                    if (_PauschalErgebnis < 0)
                    {
                        return _PauschalErgebnis;
                    }
                    else
                        return _PauschalErgebnis * -1M;
                }
                else
                {
                    if (_PauschalErgebnis < 0)
                    {
                        return _PauschalErgebnis * -1M;
                    }
                    else
                        return _PauschalErgebnis;
                }


            }

        }

        /// <summary>
        /// Colour string chosen from Konstanten so deductions and additions are shown differently.
        /// </summary>
        public string VordergrundFarbe
        {
            get
            {
                if (Abzug)
                {
                    return Konstanten.Konstanten.HEXFarbeFürAbzug;
                }
                else
                    return Konstanten.Konstanten.HEXFarbeFürAufschlag;
            }
        }

        /// <summary>
        /// Returns false for invalid input. For a flat value it switches the parent to flat mode
        /// and stores the value. Otherwise it switches to calculated mode and then assigns the
        /// fields. The mode is set first so that notifications from the later setters compute
        /// Fläche in the new mode. An exception from a setter or its handlers yields false, and the
        /// assignments made before it are kept.
        /// </summary>
        public bool UpdatePerSprachString(GEOwert.Projekt.Spracherkennung.BerechnungsSpracherkennung Sprache)
        {
            if (Sprache.Gültig)
            {
                if (Sprache.Fläche)
                {
                    this._parent.ArtDerBerechnung = eArtDerFlächenberechnung.Pauschal;
                    this.Fläche = Sprache.FlächenWert;
                    return true;
                }
                else
                {
                    try
                    {
                        _parent.ArtDerBerechnung = eArtDerFlächenberechnung.Berechnung;
                        Multiplikator = Sprache.Multiplikator;

                        A = Sprache.A;
                        B = Sprache.B;
                        Abzug = Sprache.Abzug;

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

    }
}
