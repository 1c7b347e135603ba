using IXRITRA.Druck;
using GEOwert.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace GEOwert.Projekt.Gebaude.Flaechenberechnung
{
    /// <summary>
    /// Objekt mit dem sich eine Flächenberechnung gemacht werden kann.
    /// Das BerechnungsProjekt kann beliebig viele Projekte enthalten
    /// Die Bruttogrundfläche für ein Gebäude, die Wohnfläche oder die Nutzfläche
    /// </summary>
    public class BerechnungsProjekt : BindableBase, iDruckObjekt
    {
        /// <summary>
        /// Projektbezeichnung
        /// </summary>
        public const string ProjektBezeichnungBruttogrundfläche = "Berechnung";
        /// <summary>
        /// Used for the projects when WFBerechnung is set. The other constant applies otherwise.
        /// </summary>
        public const string ProjektBezeichnungWohnfläche = "Wohnung";
        /// <summary>
        /// Bezeichnung für die Variablenersetzung
        /// </summary>
        public const string ProjektBezeichnung2Bruttogrundfläche = "Geschoss";
        /// <summary>
        /// Bezeichnung für die Variablenersetzung für die Wohnflächenberechnung
        /// </summary>
        public const string ProjektBezeichnung2Wohnfläche = "Raum";

        /// <summary>
        /// Items must be added through this collection so they get their parent and change
        /// forwarding. Replacing the collection bypasses the handler attached in the constructor.
        /// </summary>
        public ObservableCollection<Geschoss> Projekte { get; set; } = new ObservableCollection<Geschoss>();

        /// <summary>
        /// gibt an, ob die Flächen für die Wohnflächenberechnung verwendet werden
        /// </summary>
        private bool _WFBerechnung;

        public BerechnungsProjekt()
        {
            Projekte.CollectionChanged += Projekte_CollectionChanged;
        }

        /// <summary>
        /// Projektbezeichnung ist abhängig von angewählter Variante
        /// </summary>
        /// <returns></returns>
        public string GetProjektBezeichnung()
        {
            if (WFBerechnung)
                return ProjektBezeichnungWohnfläche;
            else
                return ProjektBezeichnungBruttogrundfläche;
        }
        /// <summary>
        /// Projektbezeichnung ist abhängig von angewählter Variante
        /// </summary>
        /// <returns></returns>
        public string GetProjektBezeichnung2()
        {
            if (WFBerechnung)
                return ProjektBezeichnung2Wohnfläche;
            else
                return ProjektBezeichnung2Bruttogrundfläche;
        }
        /// <summary>
        /// es wird ein Standardobjekt erstellt
        /// </summary>
        public void StandardErstellen()
        {
            Projekte.Clear();

            // Runs exactly once, so the standard object always holds a single entry numbered 1.
            for(int i = 1; i <= 1; i++)
            {
                Projekte.Add(new Geschoss());
                if (WFBerechnung)
                    Projekte.Last().Bezeichnung = "Wohnung " + i;
                else
                    Projekte.Last().Bezeichnung = "Berechnung " + i;
            }

        }

        /// <summary>
        /// Only the first new item is wired up. Items added in one batch of several get no parent
        /// or forwarding. Removed items keep their subscription.
        /// </summary>
        private void Projekte_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                (e.NewItems[0] as Geschoss).SetParent(this);
                (e.NewItems[0] as Geschoss).PropertyChanged += BerechnungsProjekt_PropertyChanged;
            }
        }

        /// <summary>
        /// Re-raises selected child changes under this object's own property names, so bindings to
        /// the totals refresh. Names are compared lower-case, so "GesamtFlaeche" without umlaut is
        /// not forwarded.
        /// </summary>
        private void BerechnungsProjekt_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName.ToLower())
            {
                case "gesamtfläche":
                    RaisePropertyChanged("GesamtFläche");
                    break;
                case "nettokaltmiete":
                    RaisePropertyChanged("NettoKaltmiete");
                    break;
                case "instandhaltungskostenberechnen":
                    RaisePropertyChanged("InstandhaltungsKostenBerechnen");
                    break;
                // Both photo notifications map to the one total, AnzahlFotos.
                case "anzahlfotos":
                case "hatfotos":
                    RaisePropertyChanged("AnzahlFotos");
                    break;
                default:
                    break;
            }
        }

        public int AnzahlFotos { get => Projekte.Select(x => x.AnzahlFotos).Sum(); }
               
        public decimal GesamtFläche { get => Projekte.Select(p => p.GesamtFläche).Sum(); }

        public string GesamtFlächeAlsFläche { get => Projekte.Select(p => p.GesamtFläche).Sum().AlsFlaecheMitEinheit(); }

        /// <summary>
        /// Entries whose use type is neither Nutzfläche nor Wohnfläche count toward GesamtFläche
        /// only.
        /// </summary>
        public decimal Nutzfläche { get => Projekte.Where(p=>p.ArtDerFlächennutzung == eArtDerFlaechenNutzung.Nutzfläche).Select(p => p.GesamtFläche).Sum(); }

        public decimal Wohnfläche { get => Projekte.Where(p => p.ArtDerFlächennutzung == eArtDerFlaechenNutzung.Wohnfläche).Select(p => p.GesamtFläche).Sum(); }

        /// <summary>
        /// Wird immer auf 2 Stellen gerundet, sonst wird es auf dem Ertragswertbmödul falsch ausgegeben
        /// beispiel: Wohnung 1, WF 72,343; 5,-; Wohnung 2, WF 77,601 5,-€ = Rohernte früher 758,28 heute 753,03
        /// </summary>
        public decimal SummeRohertragMonat { get => Projekte.Select(p => p.RohertragMonat.KaufmännischRunden()).Sum(); }

        /// <summary>
        /// Wird immer auf 2 Stellen gerundet, sonst wird es auf dem Ertragswertbmödul falsch ausgegeben
        /// wird für die Ertragswertberechnung benötigt. Der Kunde will runden, bevor er mit 12 multipliziert. Im ersten Schritt
        /// wird in der Geschoss Klasse auf den gerundeten Monatswert eine Multiplikation mit 12 ausgeführt
        /// </summary>
        public decimal SummeRohertragJahr { get => Projekte.Select(p => p.RohertragMonat * 12).Sum().KaufmännischRunden(); }

        /// <summary>
        /// es wird ein Projekt erzeugt
        /// </summary>
        public Geschoss NeuesProjekt(bool mitErsteBerechnung = true)
        {
            eArtDerFlächenberechnung ArtDerBerechnung = eArtDerFlächenberechnung.Pauschal;
            // A new entry copies the calculation type of the first entry's first calculation, so
            // all entries stay consistent. Without such a calculation, Pauschal is used.
            if(Projekte.Any() && Projekte.First().Berechnungen.Any())
            {
                ArtDerBerechnung = Projekte.First().Berechnungen.First().ArtDerBerechnung;
            }

            // The number comes from the count before the add, so with two entries the new one is
            // "3.". After a deletion, numbers can repeat.
            Projekte.Add(new Geschoss() { Bezeichnung = (Projekte.Count + 1).ToString() + ". " + GetProjektBezeichnung() });
            if (mitErsteBerechnung)
                Projekte.Last().Berechnungen.Add(new Berechnung() { Bezeichnung = "1. " + GetProjektBezeichnung2(), ArtDerBerechnung = ArtDerBerechnung });
            return Projekte.Last();
        }

        /// <summary>
        /// Es wird ein pauschales Objekt erstellt
        /// </summary>
        /// <returns></returns>
        public Geschoss NeuesPauschalProjekt()
        {
            eArtDerFlächenberechnung ArtDerBerechnung = eArtDerFlächenberechnung.Pauschal;

            Projekte.Add(new Geschoss() { Bezeichnung = (Projekte.Count + 1).ToString() + ". " + GetProjektBezeichnung() });
            Projekte.Last().Berechnungen.Add(new Berechnung() { Bezeichnung = "1. " + GetProjektBezeichnung2(), ArtDerBerechnung = ArtDerBerechnung });
            // A flat-rate entry gets one empty calculation line at once, so an amount can be
            // entered without adding a row first.
            Projekte.Last().Berechnungen.Last().lstBerechnungsAnsätze.Add(new BerechnungsAnsatz());

            return Projekte.Last();
        }

        /// <summary>
        /// Set this before StandardErstellen or NeuesProjekt, since the labels are read from it
        /// when entries are created.
        /// </summary>
        public bool WFBerechnung { get => _WFBerechnung; set => _WFBerechnung = value; }

        /// <summary>
        /// Entfernt alle leeren Berechnungen
        /// </summary>
        public void LeereBerechnungenEntfernen()
        {
            foreach (var item in Projekte)
            {
                item.LeereBerechnungenEntfernen();
            }
        }

        /// <summary>
        /// Wird zur Variablenersetzung benötigt
        /// </summary>
        /// <param name="Variable"></param>
        /// <returns></returns>
        public string GetVariablenErgebnis(string Variable)
        {
            // The calculation project supplies no placeholders or tables itself. Callers must
            // handle null.
            return null;
        }

        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }    
}
