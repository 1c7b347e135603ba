/*
 * Supplies a component's label, production cost and current value as text for named variables,
 * returning an empty string when a cost is unset and null for unknown names.
 */
using System;
using System.Collections.Generic;

namespace GEOwert.Projekt.Gebaude
{
    public class BauteilDruck : IXRITRA.Druck.iDruckObjekt
    {
        public string Bezeichnung { set; get; } = "";
        public decimal Herstellungskosten { get; set; }
        public decimal Zeitwert { get; set; }

        public string GetVariablenErgebnis(string Variable)
        {
            switch (Variable.ToLower())
            {
                case "bauteil":
                    return Bezeichnung;
                case "hk":
                case "herstellungskosten":
                    // A zero cost takes the break and yields an empty string, while negative costs
                    // are still formatted.
                    if (Herstellungskosten != decimal.Zero)
                        return Herstellungskosten.AlsBetrag();
                    break;
                case "zw":
                case "zeitwert":
                    // Unlike the cost, only positive values are formatted; zero or negative values
                    // fall through to the empty string.
                    if (Zeitwert > decimal.Zero)
                        return Zeitwert.AlsBetrag();
                    break;
                default:
                    return null;
            }
            return string.Empty;
        }

        public IEnumerable<IXRITRA.Druck.iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }
}
