/*
 * Wraps a rent-adjustment value, its kind and its justification so they can be read as text
 * through named print variables. GetVariablenErgebnis turns each known name into a string, and how
 * the value is formatted depends on the kind. Factor and percent use format strings from the
 * current GEOwertParameter, while any other kind is shown as an amount per square metre.
 */
using GEOwert.Projekt.Berechnungen.Taschenrechner;
using System;
using System.Collections.Generic;

namespace GEOwert.Projekt.Berechnungen.Taschenrechner
{
    public class MietAnpassungFaktorDruck : IXRITRA.Druck.iDruckObjekt
    {
        /// <summary>
        /// Erst einmal natürlich die Begründung.
        /// </summary>
        public Begründung Begründung{ get; set; }
        public decimal Faktor { get; set; }
        public MietanpassungBerechnung.eMietanpassungBerechnungsArt Art { get; set; }

        public MietAnpassungFaktorDruck(Begründung Begründung, MietanpassungBerechnung.eMietanpassungBerechnungsArt art, decimal Faktor)
        {
            this.Begründung = Begründung;
            this.Faktor = Faktor;
            this.Art = art;
        }

        public string GetVariablenErgebnis(string Variable)
        {
            // Names are lower-cased before matching, so "Faktor" and "FAKTOR" both hit the same
            // case; a null name throws here.
            switch(Variable.ToLower())
            {
                case "begründungü":
                    return this.Begründung.Überschrift;
                case "begründung":
                    return this.Begründung.GetTextMitStartenderLeerzeile();
                case "faktor":
                    if (Art == MietanpassungBerechnung.eMietanpassungBerechnungsArt.Faktor)
                        return this.Faktor.ToString(GEOwertParameter.Current.StringFormatFürFaktor);
                    else
                        if (Art == MietanpassungBerechnung.eMietanpassungBerechnungsArt.Prozent)
                       return this.Faktor.ToString(GEOwertParameter.Current.StringFormatFürProzent);
                    else
                        if (this.Faktor > 0)
                            return "+" + this.Faktor.AlsBetragProQuadratmeter();
                        else
                        return this.Faktor.AlsBetragProQuadratmeter();
                case "art":
                    if (Art == MietanpassungBerechnung.eMietanpassungBerechnungsArt.Faktor)
                        return "Faktor";
                    else
                        if(Art== MietanpassungBerechnung.eMietanpassungBerechnungsArt.Prozent)
                        return "Prozent";
                    else return "Betrag";
                // Only the factor kind gets a "* " prefix; every other kind yields an empty
                // string.
                case "zeichen":
                    if (Art == MietanpassungBerechnung.eMietanpassungBerechnungsArt.Faktor)
                        return "* ";
                    return "";
                // Unknown names yield an empty string instead of throwing.
                default: return System.String.Empty;
            }
        }

        /// <summary>
        /// Returns null rather than an empty sequence for every table name, so callers must check
        /// for null.
        /// </summary>
        public IEnumerable<IXRITRA.Druck.iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }
}
