using System;
using System.Collections.Generic;

namespace GEOwert.Projekt.Berechnungen.Taschenrechner
{
    /// <summary>
    /// One adjusted rent; floors refer to it by ID and take its result as their net rent.
    /// </summary>
    public class MietanpassungBerechnung
    {
        public enum eMietanpassungBerechnungsArt
        {
            Faktor,
            Prozent
        }

        public Guid ID { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Adjusted rent in €/m².
        /// </summary>
        public decimal Ergebnis { get; set; }
    }

    /// <summary>
    /// The rent adjustments of a project.
    /// </summary>
    public class MietpreisAnpassung
    {
        public List<MietanpassungBerechnung> Mietanpassungen { get; set; } = new List<MietanpassungBerechnung>();
    }
}
