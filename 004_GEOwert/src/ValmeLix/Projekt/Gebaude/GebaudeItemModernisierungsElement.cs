/*
 * Holds one modernisation entry (its points, kind and justification) and answers case-insensitive
 * variable lookups with these values, returning null for unrecognised names; it exposes no tables.
 */
using GEOwert.Mvvm;
using IXRITRA.Druck;
using System;
using System.Collections.Generic;

namespace GEOwert.Projekt.Gebaude
{
    public class GebaudeItemModernisierungsElement : BindableBase, iDruckObjekt
    {
        public decimal Punkte { get; set; }
        public string ArtDerModernisierung { get; set; }
        public string Begründung { get; set; }

        public string GetVariablenErgebnis(string Variable)
        {
            switch (Variable.ToLower())
            {
                case "begründung":
                    return Begründung;
                case "punkte":
                    // Points show at most one decimal place, so 3.0 prints as 3 while 2.5 keeps
                    // its fraction.
                    return Punkte.ToString("0.#");
                case "artdermodernisierung":
                    return ArtDerModernisierung;
                default:
                    return null;
            }
        }

        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }
}
