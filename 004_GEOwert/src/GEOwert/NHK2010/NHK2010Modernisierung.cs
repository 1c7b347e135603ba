/*
 * Computes the remaining useful life of a modernised building from its total useful life, age and
 * modernisation points. When the project's GND calculation mode is ImmoWertV_2021,
 * BerechneErweiterteRestnutzungsDauer delegates to RestnutzungsDauerRechner. Otherwise it picks
 * one of the loaded tables and reads it through getMRND. Tables hold rows per 5-year age class and
 * per points level, and values between rows are interpolated first over points, then over age.
 * GetModernisierungsGrad maps a points total to a descriptive text.
 */
using GEOwert.ImmowertV2021.RestnutzungsDauer;
using GEOwert.Projekt;
using static GEOwert.Projekt.Information;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GEOwert.NHK2010
{
    public class NHK2010Modernisierung
    {
        public NHK2010Modernisierung()
        {
            Elemente = new List<NHK2010ModernisierungsElemente>();
            Tabelle = new List<NHK2010ModernisierungsTabelle>();
        }
        public List<NHK2010ModernisierungsElemente> Elemente { get; set; }
        public List<NHK2010ModernisierungsTabelle> Tabelle { get; set; }

        /// <summary>
        /// Berechnung manche Wert mit Math.ceiling damit immer aufgerundet wird.
        /// </summary>
        public int BerechneErweiterteRestnutzungsDauer(int Gesamtnutzungsdauer, int Alter, decimal Modernisierung)
        {

            // Rounds up to the next multiple of 5, e.g. 72 becomes 75 and 80 stays 80; only the
            // table lookup uses this value.
            int GerundeteGesamtnutzungsdauer = ((int)Math.Ceiling(Gesamtnutzungsdauer / 5m)) * 5;

            // The mode is read from the global Datei.Instanz, so results depend on the currently
            // loaded project; this branch gets the unrounded total life.
            if (Datei.Instanz.Information.BerechnungsartGND == Information.eBerechnungsArtGND.ImmoWertV_2021)
            {
                return RestnutzungsDauerRechner.BerechneErweiterteRestnutzungsDauer(Gesamtnutzungsdauer, Alter, Modernisierung);
            }
            else
            {
                // Takes the table with the largest total life not above the rounded value, e.g.
                // tables for 60, 70 and 80 with a rounded 75 select 70.
                NHK2010ModernisierungsTabelle ModtabelleMitDieserGesamtNutzungsdauer = Tabelle.Where(x => GerundeteGesamtnutzungsdauer >= x.Gesamtnutzungsdauer).OrderBy(x => x.Gesamtnutzungsdauer).LastOrDefault(); //gibt es nicht für jede Gesamtnutzungsdauer eine Modernisierungstabelle
                // If no table lies at or below the rounded total life, there is no result and 0 is
                // returned.
                if (ModtabelleMitDieserGesamtNutzungsdauer == null)
                {
                    return 0;
                }

                // The age is rounded down to its 5-year class, e.g. 47 becomes 45.
                int GenullterWertFürAlter = ((int)Math.Floor(Alter / 5m)) * 5;

                //Mr/nd aus Tabelle holen
                decimal RestnutzungsDauerUntereTabelle = ModtabelleMitDieserGesamtNutzungsdauer.getMRND(Alter, Modernisierung); //positive hier oben (wichtig für Interpolation unten)

                // An age on a class boundary needs no age interpolation; Convert.ToInt32 rounds
                // the decimal to the nearest integer, with halves going to even.
                if (Alter == GenullterWertFürAlter)
                {
                    return Convert.ToInt32(RestnutzungsDauerUntereTabelle);
                }
                else
                {
                    int ObereKlassierung = ((int)Math.Ceiling(Alter / 5m)) * 5;
                    decimal RestnutzungsDauerObereTabelle = ModtabelleMitDieserGesamtNutzungsdauer.getMRND(ObereKlassierung, Modernisierung); //positive hier oben (wichtig für Interpolation unten)
                    // Age 47 reads the classes 45 and 50, then passes both results with the bounds
                    // and 47 to Interpolation; that result is converted the same way as above.
                    return Convert.ToInt32(KlassenUndFunktionen.Math.Interpolation(GenullterWertFürAlter, RestnutzungsDauerUntereTabelle, ObereKlassierung, RestnutzungsDauerObereTabelle, Alter));
                }
            }
        }
        /// <summary>
        /// The bands are closed at the top, so 1 point is still "nicht modernisiert" and 5 points
        /// the small level; negative totals or totals above 20 yield an empty string.
        /// </summary>
        public static string GetModernisierungsGrad(decimal AnzahlPunkte)
        {
            if (AnzahlPunkte >= 0 && AnzahlPunkte <= 1)
            {
                return "nicht modernisiert";
            }
            else if (AnzahlPunkte > 1 && AnzahlPunkte <= 5)
            {
                return "kleine Modernisierung im Rahmen der Instandhaltung";
            }
            else if (AnzahlPunkte > 5 && AnzahlPunkte <= 10)
            {
                return "mittlerer Modernisierungsgrad";
            }
            else if (AnzahlPunkte > 10 && AnzahlPunkte <= 17)
            {
                return "überwiegend modernisiert";
            }
            else if (AnzahlPunkte > 17 && AnzahlPunkte <= 20)
            {
                return "umfassend modernisiert";
            }
            return string.Empty;
        }
    }
    public class NHK2010ModernisierungsElemente
    {
        public string Bezeichnung { get; set; }
        public double MaxPunkte { get; set; }
    }
    public class NHK2010ModernisierungsTabelle
    {
        public NHK2010ModernisierungsTabelle(int Gesamtnutzungsdauer)
        {
            Items = new List<NHK2010ModernisierungsTabellenItems>();
            this.Gesamtnutzungsdauer = Gesamtnutzungsdauer;
        }
        public override string ToString()
        {
            return "Tabelle GND: " + Gesamtnutzungsdauer.ToString();
        }
        public int Gesamtnutzungsdauer { get; set; }
        public List<NHK2010ModernisierungsTabellenItems> Items { get; set; }

        public decimal getMRND(int Gebäudealter, decimal Modernisierung)
        {
            // Floors the age to its 5-year class and clamps it to the age of the last item, which
            // assumes Items is sorted by age and not empty; an empty list makes Last throw.
            int GerundetesAlter = (int)(Math.Floor(Gebäudealter / 5m) * 5);
            if (GerundetesAlter > Items.Last().Gebäudealter)
            {
                GerundetesAlter = Items.Last().Gebäudealter;
            }

            // These are the rows for that age, sorted by points; the indexing below expects at
            // least five of them.
            List<NHK2010ModernisierungsTabellenItems> itemlist = Items.Where(x => x.Gebäudealter == GerundetesAlter).OrderBy(x => x.Punkte).ToList();
            if (itemlist == null || !itemlist.Any())
            {
                return 0m;
            }
            // Up to 1 point the lowest row is used unchanged, and from 18 points the highest.
            if (Modernisierung <= 1)
            {
                return itemlist.First().RND;
            }
            if (Modernisierung >= 18)
            {
                return itemlist.Last().RND;
            }

            NHK2010ModernisierungsTabellenItems UntereTabelle = null;
            NHK2010ModernisierungsTabellenItems ObereTabelle = null;

            // With 0-based indexing, 4, 8 and 13 points hit rows 1, 2 and 3 exactly; between these
            // values the two neighbouring rows are chosen, e.g. 6 points uses rows 1 and 2.
            if (Modernisierung > 1 && Modernisierung < 4)
            {
                UntereTabelle = itemlist[0];
                ObereTabelle = itemlist[1];
            }
            else if (Modernisierung == 4)
            {
                UntereTabelle = itemlist[1];
            }
            else if (Modernisierung > 4 && Modernisierung < 8)
            {
                UntereTabelle = itemlist[1];
                ObereTabelle = itemlist[2];
            }
            else if (Modernisierung == 8)
            {
                UntereTabelle = itemlist[2];
            }
            else if (Modernisierung > 8 && Modernisierung < 13)
            {
                UntereTabelle = itemlist[2];
                ObereTabelle = itemlist[3];
            }
            else if (Modernisierung == 13)
            {
                UntereTabelle = itemlist[3];
            }
            else if (Modernisierung > 13 && Modernisierung < 18)
            {
                UntereTabelle = itemlist[3];
                ObereTabelle = itemlist[4];
            }
            else if (Modernisierung >= 18)
            {
                UntereTabelle = itemlist[4];
            }

            if (UntereTabelle != null && ObereTabelle == null)
            {
                return UntereTabelle.RND;
            }
            else if (UntereTabelle != null && ObereTabelle != null)
            {
                // Equal neighbours skip interpolation; otherwise RND is interpolated over the two
                // rows' Punkte values at the given points.
                if (UntereTabelle.RND == ObereTabelle.RND)
                {
                    return UntereTabelle.RND;
                }
                return KlassenUndFunktionen.Math.Interpolation(UntereTabelle.Punkte, UntereTabelle.RND, ObereTabelle.Punkte, ObereTabelle.RND, Modernisierung);
            }
            return 0;
        }
    }
    public class NHK2010ModernisierungsTabellenItems
    {
        public override string ToString()
        {
            return "Alter: " + Gebäudealter.ToString() + " Punkte: " + Punkte.ToString() + " RND: " + RND.ToString();
        }
        public int Gebäudealter { get; set; }
        public int Punkte { get; set; }
        public int RND { get; set; }
    }
}
