/*
 * Holds the printed values of one rental unit (name, area, net cold rent and rent mode) and
 * answers print variables for it. When the parent GebaudeItem uses detailed valuation, the unit
 * computes its own rent texts; otherwise, and for any unknown variable name, it hands the request
 * to the parent.
 */
using IXRITRA.Druck;
using System.Collections.Generic;
using static GEOwert.Projekt.Gebaude.Flaechenberechnung.Geschoss;

namespace GEOwert.Projekt.Gebaude
{
    public class Mieteinheit : iDruckObjekt
    {
        /// <summary>
        /// Must be set before any variable lookup, because every branch reads it.
        /// </summary>
        public GebaudeItem Parent { get; set; }

        #region Eigenschaften

        public Mieteinheit(GebaudeItem Parent, string MieteinheitBezeichnung, decimal Fläche, decimal NettoKaltMiete, Flaechenberechnung.eArtDerNettoKaltmiete ArtDerNettoKaltmiete)
        {
            this.Parent = Parent;
            this.MieteinheitBezeichnung = MieteinheitBezeichnung;
            this.Fläche = Fläche;
            this.NettoKaltMiete = NettoKaltMiete;
            this.ArtDerNettoKaltmiete = ArtDerNettoKaltmiete;
        }
        public string MieteinheitBezeichnung { get; set; }
        public decimal Fläche { get; set; }
        public decimal NettoKaltMiete { get; set; }
        public Flaechenberechnung.eArtDerNettoKaltmiete ArtDerNettoKaltmiete { get; set; }
        #endregion
        /// <summary>
        /// Names are matched after ToLower, so Variable must not be null.
        /// </summary>
        string iDruckObjekt.GetVariablenErgebnis(string Variable)
        {
            switch (Variable.ToLower())
            {
                case "einheit":
                    return MieteinheitBezeichnung;
                // Shows the rent per square metre, or "pauschal" when the rent is a lump sum.
                case "gb":
                    if(Parent.ArtDerErtragswertermittlung == GebaudeItem.eArtDerGebaudewertErmittlung.Detailiert)
                    {
                        if(ArtDerNettoKaltmiete == Flaechenberechnung.eArtDerNettoKaltmiete.NachFlaechenberechnung)
                            return NettoKaltMiete.AlsBetrag();
                        else
                            return "pauschal";
                    }
                    else
                        return Parent.GetVariablenErgebnis(Variable);

                case "wf":
                    if(Parent.ArtDerErtragswertermittlung == GebaudeItem.eArtDerGebaudewertErmittlung.Detailiert)
                        return Fläche.AlsFlaeche() + " m²";
                    else
                        return Parent.GetVariablenErgebnis(Variable);
                case "kaltmiete":
                    if(Parent.ArtDerErtragswertermittlung == GebaudeItem.eArtDerGebaudewertErmittlung.Detailiert)
                    {
                        // Per area, the monthly rent is area times rate, rounded: 50 m² at 7.00
                        // gives 350.00.
                        if(ArtDerNettoKaltmiete == Flaechenberechnung.eArtDerNettoKaltmiete.NachFlaechenberechnung)
                            return (Fläche * NettoKaltMiete).KaufmännischRunden().AlsBetrag();
                        else
                            return NettoKaltMiete.AlsBetrag();
                    }
                    else
                        return Parent.GetVariablenErgebnis(Variable);
                case "kaltmiete12":
                    if(Parent.ArtDerErtragswertermittlung == GebaudeItem.eArtDerGebaudewertErmittlung.Detailiert)
                    {
                        // Per area, the monthly amount is rounded before multiplying by 12, so
                        // 350.00 gives 4200.00; a lump sum is multiplied first and then rounded.
                        if(ArtDerNettoKaltmiete == Flaechenberechnung.eArtDerNettoKaltmiete.NachFlaechenberechnung)
                            return (12 * (Fläche * NettoKaltMiete).KaufmännischRunden()).AlsBetrag();
                        else
                            return (12 * NettoKaltMiete).KaufmännischRunden().AlsBetrag();
                    }
                    else
                        return Parent.GetVariablenErgebnis(Variable);
                // Any other name is answered by the parent GebaudeItem.
                default:
                    return Parent.GetVariablenErgebnis(Variable);
            }
        }

        /// <summary>
        /// Returns null for every table name.
        /// </summary>
        IEnumerable<iDruckObjekt> iDruckObjekt.TabelleAbfragen(string TabellenName)
        {
            // aktuell gibt es in der Mieteinheit keine Tabelle.
            return null;
        }
    }
}
