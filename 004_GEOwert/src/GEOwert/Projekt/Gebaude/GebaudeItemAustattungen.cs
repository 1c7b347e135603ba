using System.Collections.Generic;
using IXRITRA.Druck;
using GEOwert.NHK2010;

namespace GEOwert.Projekt.Gebaude
{
    /// <summary>
    /// Print row of the standard table: one fittings element of the catalogue with the chosen
    /// stage shares.
    /// </summary>
    public class GebaudeItemAustattungen : iDruckObjekt
    {
        public GebaudeItemAustattungen(NHK2010GebaudeAusstattungstabelleElement AustattungsElementBeschreibung, AusstattungsstandardNHK2010Item Werte)
        {
            this.AustattungsElementBeschreibung = AustattungsElementBeschreibung;
            this.Werte = Werte;
        }

        public NHK2010GebaudeAusstattungstabelleElement AustattungsElementBeschreibung { get; }
        public AusstattungsstandardNHK2010Item Werte { get; }

        /// <summary>
        /// "bezeichnung", "wägungsanteil" and "stufe1" … "stufe5" (share of that stage).
        /// </summary>
        public string GetVariablenErgebnis(string Variable)
        {
            var v = Variable.ToLower();
            if (v == "bezeichnung")
                return AustattungsElementBeschreibung.Bezeichnung;
            if (v == "wägungsanteil")
                return AustattungsElementBeschreibung.Wägungsanteil.AlsProzent(false);
            if (v.Length == 6 && v.StartsWith("stufe") && int.TryParse(v.Substring(5), out int stufe) && stufe >= 1 && stufe <= 5)
                return Werte.GetWert(stufe).AlsProzent(false);
            return null;
        }

        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }
}
