/*
 * Computes a comparison value for one entry from a standard value per square metre, adjustment
 * factors, two groups of surcharges and a living area, and exposes the results to printing. The
 * chain is: Standardwert times every non-dummy factor gives AngepassterStandardwert; adding
 * SummeZuschläge1 gives AngepassterStandardwertMitZuschlag1; multiplying by Wohnfläche gives
 * VorläufigerVergleichswert; adding SummeZuschläge2 gives Vergleichswert. None of these results is
 * stored, so every input setter raises change notifications for the values that depend on it.
 * Faktoren keeps a trailing dummy row for new input; AddDummy does nothing while
 * Datei.WirdDeserialisiert, so AfterDeserialisierung must run after loading to restore it.
 */
using GEOwert.Mvvm;
using GEOwert.Vergleichswertfaktoren;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace GEOwert.Projekt.Vergleichswert
{
    public class VergleichswertItem : BindableBase, IAfterDeserialisierung, IXRITRA.Druck.iDruckObjekt
    {
        /// <summary>
        /// Owning Vergleichswert; its own parent supplies the building's living area and the
        /// special features that "vglw" and "sbm" read. The parameterless constructor leaves it
        /// null.
        /// </summary>
        internal Vergleichswert parent = null;

        private decimal _Wohnfläche;
        private bool _ManuellGeänderteWohnfläche;
        private bool _ignorieren;
        private decimal _Standardwert;
        private ObservableCollection<VergleichswertAnpassungsfaktor> lstFaktoren;

        private ObservableCollection<VergleichswertZuschlag> _lstZuschlag1;
        private ObservableCollection<VergleichswertZuschlag> _lstZuschlag2;

        private string _Bezeichnung = "";
        private Begründung _BegründungDesStandardWertes = new Begründung();

        /// <summary>
        /// All three collections are hooked here so that items added later get their
        /// PropertyChanged handlers through the CollectionChanged callbacks.
        /// </summary>
        public VergleichswertItem(Vergleichswert parent)
        {
            this.parent = parent;
            this.lstFaktoren = new ObservableCollection<VergleichswertAnpassungsfaktor>();
            this.lstFaktoren.CollectionChanged += LstFaktoren_CollectionChanged;

            this._lstZuschlag1 = new ObservableCollection<VergleichswertZuschlag>();
            _lstZuschlag1.CollectionChanged += _lstZuschlag1_CollectionChanged;

            this._lstZuschlag2 = new ObservableCollection<VergleichswertZuschlag>();
            _lstZuschlag2.CollectionChanged += _lstZuschlag2_CollectionChanged;
        }

        /// <summary>
        /// Same setup as the other constructor but without an owner, so Wohnfläche falls back to 0
        /// unless it was set manually.
        /// </summary>
        public VergleichswertItem()
        {
            this.lstFaktoren = new ObservableCollection<VergleichswertAnpassungsfaktor>();
            this.lstFaktoren.CollectionChanged += LstFaktoren_CollectionChanged;

            this._lstZuschlag1 = new ObservableCollection<VergleichswertZuschlag>();
            _lstZuschlag1.CollectionChanged += _lstZuschlag1_CollectionChanged;

            this._lstZuschlag2 = new ObservableCollection<VergleichswertZuschlag>();
            _lstZuschlag2.CollectionChanged += _lstZuschlag2_CollectionChanged;


        }

        private void _lstZuschlag2_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // ObservableCollection.Add raises one event per added item, so NewItems[0] is the item
            // that was just added.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ((VergleichswertZuschlag)e.NewItems[0]).PropertyChanged += Zuschlag_PropertyChanged;
            }
        }

        private void _lstZuschlag1_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ((VergleichswertZuschlag)e.NewItems[0]).PropertyChanged += Zuschlag_PropertyChanged;
            }
        }

        private void Zuschlag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Adding a real factor appends a fresh trailing row through AddDummy, which re-enters this
        /// handler for that row. The recursion stops once the last entry reports IstDummy.
        /// </summary>
        private void LstFaktoren_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                AddDummy();
                ((VergleichswertAnpassungsfaktor)e.NewItems[0]).PropertyChanged += VergleichswertItem_PropertyChanged;
            }
        }

        /// <summary>
        /// Typing a Bezeichnung or Faktor into the trailing dummy row makes it a real row, so a new
        /// empty row is appended. Only Faktor changes outside loading refresh the computed values.
        /// </summary>
        private void VergleichswertItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VergleichswertAnpassungsfaktor.Bezeichnung) || e.PropertyName == nameof(VergleichswertAnpassungsfaktor.Faktor))
            {
                this.AddDummy();
            }

            if (e.PropertyName == "Faktor" && !Datei.WirdDeserialisiert)
                ÄnderungenMelden();
        }

        public string Bezeichnung
        {
            get
            {
                return _Bezeichnung;
            }
            set
            {
                SetDirtyProperty(ref _Bezeichnung, value, nameof(Bezeichnung));
            }
        }



        /// <summary>
        /// During loading AddDummy is suppressed, so the loaded list may lack a trailing dummy or
        /// hold dummies elsewhere. CheckDummy normalises it.
        /// </summary>
        public void AfterDeserialisierung()
        {
            CheckDummy();
        }

        public decimal Wohnfläche
        {
            get
            {
                // A manual value wins. Otherwise the area comes from the owner chain's building,
                // and the getter returns 0 if any link in that chain is null.
                if (ManuellGeänderteWohnfläche)
                {
                    return _Wohnfläche;
                }
                else
                {
                    if (parent != null)
                    {
                        if (parent.parent != null)
                        {
                            if (parent.parent.Gebaeude != null)
                            {
                                return parent.parent.Gebaeude.SummeWohnflächeImErtragswertverfahren;
                            }
                        }
                    }
                }

                return 0;
            }
            set
            {
                SetDirtyProperty(ref _Wohnfläche, value, nameof(Wohnfläche));
                // A user edit marks the area as manual so the getter returns it. While loading,
                // the flag keeps its own loaded value instead.
                if (!Datei.WirdDeserialisiert)
                {
                    ManuellGeänderteWohnfläche = true;
                }

                ÄnderungenMelden();
            }
        }

        public bool ManuellGeänderteWohnfläche
        {
            get
            {
                return _ManuellGeänderteWohnfläche;
            }
            set
            {
                SetDirtyProperty(ref _ManuellGeänderteWohnfläche, value, nameof(ManuellGeänderteWohnfläche));

                ÄnderungenMelden();
            }
        }

        public bool Ignorieren
        {
            get
            {
                return _ignorieren;
            }
            set
            {
                SetDirtyProperty(ref _ignorieren, value, nameof(Ignorieren));
                ÄnderungenMelden();
            }
        }


        /// <summary>
        /// The computed values depend on Standardwert, so bindings to them are told to re-read.
        /// </summary>
        public decimal Standardwert
        {
            get
            {
                return _Standardwert;
            }
            set
            {
                SetDirtyProperty(ref _Standardwert, value, nameof(Standardwert));
                this.RaisePropertyChanged(nameof(AngepassterStandardwert));
                this.RaisePropertyChanged(nameof(Vergleichswert));
                this.RaisePropertyChanged(nameof(VorläufigerVergleichswert));
                this.RaisePropertyChanged(nameof(AngepassterStandardwertMitZuschlag1));
            }
        }




        /// <summary>
        /// Raises notifications for every input and computed value, because the computed ones are
        /// recalculated on each read and have no setter of their own.
        /// </summary>
        private void ÄnderungenMelden()
        {
            this.RaisePropertyChanged(nameof(Standardwert));
            this.RaisePropertyChanged(nameof(ManuellGeänderteWohnfläche));
            this.RaisePropertyChanged(nameof(AngepassterStandardwert));
            this.RaisePropertyChanged(nameof(Vergleichswert));
            this.RaisePropertyChanged(nameof(VorläufigerVergleichswert));
            this.RaisePropertyChanged(nameof(AngepassterStandardwertMitZuschlag1));
            this.RaisePropertyChanged(nameof(Wohnfläche));
            this.RaisePropertyChanged(nameof(Ignorieren));
        }



        public Begründung BegründungDesStandardWertes
        {
            get
            {
                return _BegründungDesStandardWertes;
            }
            set
            {
                SetDirtyProperty(ref _BegründungDesStandardWertes, value, nameof(BegründungDesStandardWertes));
            }
        }

        /// <summary>
        /// Reads an XML element named "Standardwertbegründung" that the serializer did not map to a
        /// property, and copies its text into the existing justification object. Null text leaves
        /// that object unchanged.
        /// </summary>
        public void UpdateUnknownNode(XmlNodeEventArgs e)
        {
            if (e.LocalName == "Standardwertbegründung")
            {
                if (e.Text != null)
                {
                    this.BegründungDesStandardWertes.Text = e.Text;
                }
            }
        }






        public decimal AngepassterStandardwert
        {

            get
            {
                // Example: Standardwert 2000 with factors 1.1 and 0.9 gives 2000 × 1.1 × 0.9 =
                // 1980. Dummy rows are skipped so that the blank entry row does not affect the
                // result.
                decimal ergebnis = this.Standardwert;

                foreach (VergleichswertAnpassungsfaktor vwaf in this.Faktoren)
                {
                    if (!vwaf.IstDummy())
                        ergebnis = ergebnis * vwaf.Faktor;
                }

                return ergebnis;
            }
        }


        public decimal AngepassterStandardwertMitZuschlag1
        {
            get
            {
                return this.AngepassterStandardwert + SummeZuschläge1;
            }
        }

        public decimal VorläufigerVergleichswert
        {
            get
            {
                // Continuing the example: 1980 plus Zuschläge1 of 20 gives 2000 per m², and with
                // 100 m² the result is 200000.
                return this.AngepassterStandardwertMitZuschlag1 * this.Wohnfläche;
            }
        }


        public decimal Vergleichswert
        {
            get
            {
                // With Zuschläge2 summing to -5000 the result becomes 195000. Zuschläge2 are
                // absolute amounts added after the area multiplication.
                return this.VorläufigerVergleichswert + SummeZuschläge2;
            }
        }


        public ObservableCollection<VergleichswertAnpassungsfaktor> Faktoren
        {
            get
            {
                return this.lstFaktoren;
            }
            // The collection-changed handler moves from the old collection to the new one. Items
            // already in the new collection are not subscribed here, so callers such as UpdateVon
            // must subscribe them.
            set
            {
                if (lstFaktoren != null)
                    lstFaktoren.CollectionChanged -= LstFaktoren_CollectionChanged;
                SetDirtyProperty(ref lstFaktoren, value, nameof(Faktoren));
                if (lstFaktoren != null)
                    lstFaktoren.CollectionChanged += LstFaktoren_CollectionChanged;
            }
        }

        /// <summary>
        /// Replaces the standard value and factors from a proposal. Each factor starts at 1 so that
        /// it is neutral until edited. The collection is built from a list, which raises no Add
        /// events, so the items are subscribed explicitly and the trailing row is added afterwards.
        /// </summary>
        public void UpdateVon(VergleichswertVorschlag vorschlag)
        {
            this.Standardwert = vorschlag.StandardWert;

            this.Faktoren = new ObservableCollection<VergleichswertAnpassungsfaktor>(

                vorschlag.VergleichswertVorschlagItems.lstVergleichsfaktoren.Select
                (x =>
                {
                    return new VergleichswertAnpassungsfaktor()
                    {
                        Bezeichnung = x.Bezeichnung,
                        Faktor = 1,
                        Beschreibung = string.Empty,
                        SubItems = GetVergleichswertAnpassungsfaktorSubItems(x)
                    };
                }).ToList()
            );

            foreach (VergleichswertAnpassungsfaktor vaf in this.Faktoren)
            {
                vaf.PropertyChanged += VergleichswertItem_PropertyChanged;
            }

            AddDummy();

        }

        /// <summary>
        /// Copies the proposal's sub-entries as factors that take their Faktor from the sub-entry's
        /// standard value.
        /// </summary>
        private ObservableCollection<VergleichswertAnpassungsfaktor> GetVergleichswertAnpassungsfaktorSubItems(VergleichswertFaktor vorschlag)
        {
            var subItems = new ObservableCollection<VergleichswertAnpassungsfaktor>();

            foreach (VergleichswertFaktor subItem in vorschlag.SubItems)
            {
                subItems.Add(new VergleichswertAnpassungsfaktor()
                {
                    Bezeichnung = subItem.Bezeichnung,
                    Faktor = subItem.StandardWert,
                    Beschreibung = string.Empty
                });
            }

            return subItems;
        }


        /// <summary>
        /// Builds a proposal from this entry. It keeps Standardwert, the factor names and their
        /// sub-items, but not the factors' own Faktor values.
        /// </summary>
        public VergleichswertVorschlag GetFaktorenAlsVorschlagsliste()
        {
            VergleichswertVorschlag ergebnis = new VergleichswertVorschlag();

            ergebnis.StandardWert = this.Standardwert;

            foreach (VergleichswertAnpassungsfaktor vaf in this.Faktoren)
            {
                ergebnis.VergleichswertVorschlagItems.lstVergleichsfaktoren.Add(new VergleichswertFaktor(vaf.Bezeichnung, vaf.SubItems.ToList()));
            }

            return ergebnis;
        }

        public ObservableCollection<VergleichswertZuschlag> Zuschläge1
        {
            get { return _lstZuschlag1; }
            set
            {
                SetDirtyProperty(ref _lstZuschlag1, value, nameof(Zuschläge1));
                this.ÄnderungenMelden();
            }
        }

        public ObservableCollection<VergleichswertZuschlag> Zuschläge2
        {
            get { return _lstZuschlag2; }
            set
            {
                SetDirtyProperty(ref _lstZuschlag2, value, nameof(Zuschläge2));
                this.ÄnderungenMelden();
            }
        }

        public decimal SummeZuschläge1
        {
            // Sum is 0 for an empty list, and negative amounts lower the value.
            get { return _lstZuschlag1.Select(x => x.Zuschlag).Sum(); }
        }

        public decimal SummeZuschläge2
        {
            get { return _lstZuschlag2.Select(x => x.Zuschlag).Sum(); }
        }

        public void AddDummy()
        {
            // Adds an empty factor only when the list is empty or its last entry is not a dummy,
            // so at most one trailing row is added per call.
            if (!Datei.WirdDeserialisiert)
            {
                if (!this.lstFaktoren.Any() || !this.lstFaktoren.Last().IstDummy())
                {
                    this.lstFaktoren.Add(new VergleichswertAnpassungsfaktor());
                }
            }
        }

        public void CheckDummy()
        {
            // ToList snapshots the dummies before removing them, because removing while
            // enumerating the live collection would throw. Afterwards exactly one trailing row is
            // added.
            foreach (VergleichswertAnpassungsfaktor vaf in this.lstFaktoren.Where(x => x.IstDummy()).ToList())
            {
                this.lstFaktoren.Remove(vaf);
            }
            AddDummy();
        }

        /// <summary>
        /// Inserts a blank factor before Position. Position must be in the list, because IndexOf
        /// returns -1 otherwise and Insert throws ArgumentOutOfRangeException.
        /// </summary>
        public void NeuenFaktorEinfügen(VergleichswertAnpassungsfaktor Position)
        {
            this.lstFaktoren.Insert(lstFaktoren.IndexOf(Position), new VergleichswertAnpassungsfaktor());

            Datei.SetDirty();
        }

        public void FaktorEntfernen(VergleichswertAnpassungsfaktor Faktor)
        {
            // The follow-up AddDummy restores the trailing row when the removed factor was that
            // row.
            this.lstFaktoren.Remove(Faktor);
            this.AddDummy();

            Datei.SetDirty();
        }


        public string GetVariablenErgebnis(string Variable)
        {
            // Variable names are matched case-insensitively by lowercasing them. Unknown names
            // yield an empty string.
            switch (Variable.ToLower())
            {
                case "bezeichnung":
                    return this.Bezeichnung;

                case "stdw":
                    return this.Standardwert.AlsBetragProQuadratmeter();

                case "vglw1":
                    return this.AngepassterStandardwert.AlsBetragProQuadratmeter();

                case "vglw2":
                    return this.AngepassterStandardwertMitZuschlag1.AlsBetragProQuadratmeter();

                case "vglw3":
                    return this.VorläufigerVergleichswert.AlsBetrag();

                case "vglw4":
                    return this.Vergleichswert.AlsBetrag();

                case "vglw":
                    // The printed value has the project's special features added to it. The
                    // stored Vergleichswert does not include them.
                    return (this.Vergleichswert + this.parent.parent.BesondereMerkmale.SummeBesondereMerkmale).AlsBetrag();


                case "sbm":
                    // The sign is printed separately from the absolute amount. For example, -1500
                    // prints as "- " followed by the formatted 1500.
                    decimal SummeBM = this.parent.parent.BesondereMerkmale.SummeBesondereMerkmale;
                    if (SummeBM >= 0)
                        return "+ " + SummeBM.AlsBetrag();
                    else
                        return "- " + SummeBM.AlsPositiverWert().AlsBetrag();

                case "whf":
                    return this.Wohnfläche.AlsFlaecheMitEinheit();

                case "stdbeschreibung":
                    return this.BegründungDesStandardWertes.TextMitLinebreakDekoriert;

                // The heading is printed only when the justification has visible text, so an empty
                // justification leaves no orphan heading.
                case "stdbeschreibungü":
                    if (!string.IsNullOrWhiteSpace(this.BegründungDesStandardWertes.Text))
                        return this.BegründungDesStandardWertes.Überschrift;
                    else
                        return string.Empty;

                case "zuschlag1":
                    if (this.SummeZuschläge1 >= 0)
                        return "+ " + this.SummeZuschläge1.AlsBetrag();
                    else
                        return "- " + this.SummeZuschläge1.AlsPositiverWert().AlsBetrag();

                case "zuschlag2":
                    if (this.SummeZuschläge2 >= 0)
                        return "+ " + this.SummeZuschläge2.AlsBetrag();
                    else
                        return "- " + this.SummeZuschläge2.AlsPositiverWert().AlsBetrag();

                default:
                    return string.Empty;
            }
        }

        public IEnumerable<IXRITRA.Druck.iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            if (TabellenName.ToLower() == "faktoren")
            {
                // Only the "faktoren" table is known, and it is printed without dummy rows. Any
                // other name returns null.
                return Faktoren.Where(x => !x.IstDummy()).ToList();
            }

            return null;
        }
    }
}
