using System.Collections.Generic;
using System.Linq;

namespace GEOwert.Projekt.Gebaude
{
    /// <summary>
    /// Chosen standard of the twelve NHK 2010 fittings elements: per element the shares of the
    /// stages 1 to 5.
    /// </summary>
    public class AusstattungsstandardNHK2010
    {
        public AusstattungsstandardNHK2010()
        {
        }

        /// <summary>
        /// Every element fully at this stage.
        /// </summary>
        public AusstattungsstandardNHK2010(int Stufe)
        {
            foreach (var item in GetListe())
                item.Werte[Stufe - 1] = 1;
        }

        public AusstattungsstandardNHK2010Item Item1 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item2 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item3 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item4 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item5 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item6 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item7 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item8 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item9 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item10 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item11 { get; set; } = new AusstattungsstandardNHK2010Item();
        public AusstattungsstandardNHK2010Item Item12 { get; set; } = new AusstattungsstandardNHK2010Item();

        public IEnumerable<AusstattungsstandardNHK2010Item> GetListe()
        {
            return new[] { Item1, Item2, Item3, Item4, Item5, Item6, Item7, Item8, Item9, Item10, Item11, Item12 };
        }

        /// <summary>
        /// True once any element has a share in any stage.
        /// </summary>
        public bool istDefiniert()
        {
            return GetListe().Any(x => x.Werte.Any(w => w != 0));
        }
    }

    /// <summary>
    /// Shares of the stages 1 to 5 for one fittings element, e.g. 0.5 in stage 2 and 0.5 in stage 3.
    /// </summary>
    public class AusstattungsstandardNHK2010Item
    {
        public decimal[] Werte { get; set; } = new decimal[5];

        public decimal GetWert(int Stufe)
        {
            return Werte[Stufe - 1];
        }
    }
}
