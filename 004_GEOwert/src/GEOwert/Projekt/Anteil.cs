using System.Collections.Generic;
using System.Linq;

namespace GEOwert.Projekt
{
    /// <summary>
    /// Shares of the buildings for Wohnungs- und Teileigentum: one <see cref="AnteilBerechnung"/>
    /// per kind of share.
    /// </summary>
    public class Anteil
    {
        public enum eArtDerGebäudeAnteilberechnung
        {
            Anteil_am_Miteigentum,
            Tatsächlicher_Anteil,
            Anteil_Am_Flurstueck,
            ohne_Abzug
        }

        public List<AnteilBerechnung> lstAnteile { get; set; } = new List<AnteilBerechnung>();

        /// <summary>
        /// The share of this kind; null when none is defined.
        /// </summary>
        public AnteilBerechnung GetAnteilBerechnung(eArtDerGebäudeAnteilberechnung Art)
        {
            return lstAnteile.FirstOrDefault(x => x.Art == Art);
        }

        /// <summary>
        /// Multiplier of the share of this kind; 1 (the whole) when none is defined.
        /// </summary>
        public decimal GetMultiplikator(eArtDerGebäudeAnteilberechnung Art)
        {
            return GetAnteilBerechnung(Art)?.GetMultiplikator() ?? 1;
        }
    }
}
