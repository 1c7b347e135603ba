/*
 * Averages repeated measurements of one dimension pair. MittelBerechnung holds the measurements
 * and gives the mean A and mean B over those with positive area, plus their product as Fläche.
 * Once that product is above zero, BerechnungsAnsatz uses these values instead of its typed ones.
 * Changes to an item reach the container's handler and are raised again there as A, B, Fläche, "C"
 * and "ErsteFormel". Items keep a back reference so they can remove themselves.
 */
using GEOwert.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace GEOwert.Projekt.Gebaude.Flaechenberechnung
{
    public class MittelBerechnung : BindableBase
    {
        private ObservableCollection<MittelBerechnungsItem> _lstMessung;
        public MittelBerechnung()
        {
            _lstMessung = new ObservableCollection<MittelBerechnungsItem>();
            _lstMessung.CollectionChanged += _lstMessung_CollectionChanged;
        }

        /// <summary>
        /// An Add only wires up the first new item and raises no refresh, so the averages update
        /// when that item's values change. Every other action refreshes all dependent values.
        /// </summary>
        private void _lstMessung_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                (e.NewItems[0] as MittelBerechnungsItem).SetParent(this);
                (e.NewItems[0] as MittelBerechnungsItem).PropertyChanged += Mittel_PropertyChanged;
            }
            else
            {
                this.RaisePropertyChanged(nameof(A));
                this.RaisePropertyChanged(nameof(B));
                this.RaisePropertyChanged(nameof(Fläche));
                this.RaisePropertyChanged("C");
                this.RaisePropertyChanged("ErsteFormel");
            }
        }

        private void Mittel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(A));
            this.RaisePropertyChanged(nameof(B));
            this.RaisePropertyChanged(nameof(Fläche));
            this.RaisePropertyChanged("C");
            this.RaisePropertyChanged("ErsteFormel");
        }

        public ObservableCollection<MittelBerechnungsItem> Messungen
        {
            get
            {
                // Re-assigns the parent to every item on each read, so items are linked to this
                // container even if they were built without one.
                foreach (var item in _lstMessung)
                {
                    item.SetParent(this);
                }
                return _lstMessung;
            }
        }

        /// <summary>
        /// The new item starts at 0 × 0, so it is left out of the averages until its rounded area
        /// is positive.
        /// </summary>
        public MittelBerechnungsItem Neu()
        {
            var tmp = new MittelBerechnungsItem();
            tmp.SetParent(this);
            Messungen.Add(tmp);
            return tmp;
        }

        /// <summary>
        /// This is the product of the means, not the mean of the areas. Example: measurements 4 × 5
        /// and 6 × 7 give A = 5 and B = 6, so the area is 30, while the mean of the areas would be
        /// 31. A 0 × 8 item would be ignored.
        /// </summary>
        public Decimal Fläche
        {
            get
            {
                if (Messungen.Count == 0)
                {
                    return 0M;
                }
                else
                {
                    if (Messungen.Where(x => x.Fläche > 0).Count() > 0)
                    { return A * B; }
                    else
                    {
                        return 0M;
                    }
                }
            }
        }

        public Decimal A
        {
            get
            {
                var anz = Messungen.Where(x => x.Fläche > 0).Count();
                if (anz > 0)
                { return Messungen.Where(x => x.Fläche > 0).Sum(x => x.A) / anz; }
                else { return 0M; }
            }
        }

        public Decimal B
        {
            get
            {
                var anz = Messungen.Where(x => x.Fläche > 0).Count();
                if (anz > 0)
                { return Messungen.Where(x => x.Fläche > 0).Sum(x => x.B) / anz; }
                else { return 0M; }
            }
        }

        public bool hatMittelung()
        {
            return this.Fläche > 0M;
        }

        /// <summary>
        /// Keeps only items with positive area in a new collection. The new collection needs the
        /// handler attached again. Raising Messungen makes views rebind to the new instance. The
        /// averages do not change because dropped items never counted.
        /// </summary>
        public void Aufräumen()
        {
            this._lstMessung = new ObservableCollection<MittelBerechnungsItem>(this.Messungen.Where(x => x.Fläche > 0));
            this._lstMessung.CollectionChanged += _lstMessung_CollectionChanged;
            this.RaisePropertyChanged(nameof(Messungen));
        }
    }

    public class MittelBerechnungsItem : BindableBase
    {
        private MittelBerechnung _Parent;
        public MittelBerechnung Parent
        {
            get
            {
                return _Parent;
            }
        }
        public void SetParent(MittelBerechnung parent)
        {
            this._Parent = parent;
        }
        /// <summary>
        /// Requires a parent. Removing from the parent's list triggers its refresh before the back
        /// reference is cleared.
        /// </summary>
        public void Entfernen()
        {
            this.Parent.Messungen.Remove(this);
            _Parent = null;
        }

        public MittelBerechnungsItem()
        { }

        public MittelBerechnungsItem(MittelBerechnung parent, Decimal a, Decimal b)
        {
            _Parent = parent;
            A = a;
            B = b;
        }

        /// <summary>
        /// Each assignment raises its own notifications, so listeners see one intermediate state
        /// where both values are equal.
        /// </summary>
        public void WerteTauschen()
        {
            var tmp = A;
            A = B;
            B = tmp;
        }

        private Decimal _a;
        public Decimal A
        {
            get
            {
                return _a;
            }
            // "C" is raised even when the value does not change.
            set
            {
                if (SetDirtyProperty(ref _a, value, nameof(A)))
                {
                    this.RaisePropertyChanged(nameof(Fläche));
                }
                this.RaisePropertyChanged("C");
            }
        }
        private Decimal _b;
        public Decimal B
        {
            get
            {
                return _b;
            }
            set
            {
                if (SetDirtyProperty(ref _b, value, nameof(B)))
                {
                    this.RaisePropertyChanged(nameof(Fläche));
                    this.RaisePropertyChanged("ErsteFormel");
                    this.RaisePropertyChanged("C");
                }
            }
        }
        /// <summary>
        /// The rounded product is the filter MittelBerechnung uses to decide which measurements
        /// count.
        /// </summary>
        public Decimal Fläche
        {
            get
            {
                return (A * B).KaufmännischRunden();
            }
        }

        /// <summary>
        /// Raises a notification under the method's own name without changing any state, for
        /// listeners that react to that name.
        /// </summary>
        public void Fokussieren()
        {
            this.RaisePropertyChanged(nameof(Fokussieren));
        }
    }
}
