/*
 * Carries a standard level, its sub-level and its description, all set through the constructor,
 * and answers variable lookups through an explicitly implemented interface, so callers must hold
 * it as that interface type.
 */
using IXRITRA.Druck;
using System;
using System.Collections.Generic;

namespace GEOwert.Projekt.Gebaude
{
    public class GebaudeItemStandardStufenBeschreibung : iDruckObjekt
    {
        public string Stufe { set; get; }
        public string Beschreibung { set; get; }
        public string Standardstufe { set; get; }

        public GebaudeItemStandardStufenBeschreibung(string Standardstufe, string Stufe, string Beschreibung)
        {
            this.Stufe = Stufe;
            this.Beschreibung = Beschreibung;
            this.Standardstufe = Standardstufe;
        }

        string iDruckObjekt.GetVariablenErgebnis(string Variable)
        {
            switch (Variable.ToLower())
            {
                case "standardstufe":
                    // A blank or whitespace-only level becomes an empty string; otherwise the
                    // break leads to the raw value being returned below.
                    if (string.IsNullOrWhiteSpace(Standardstufe))
                        return string.Empty;
                    break;
                case "stufe":
                    return Stufe;
                case "beschreibung":
                    return Beschreibung;
                // Unknown names yield an empty string here, not null.
                default:
                    return string.Empty;
            }
            return Standardstufe;
        }

        IEnumerable<iDruckObjekt> iDruckObjekt.TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }
}
