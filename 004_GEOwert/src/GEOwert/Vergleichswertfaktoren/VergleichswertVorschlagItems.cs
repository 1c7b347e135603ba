/*
 * Data shapes for suggested comparative value factors: a container list and a factor that can hold
 * child factors, forming a tree that is serialized as XML.
 */
using System.Collections.Generic;

namespace GEOwert.Vergleichswertfaktoren
{
    public class VergleichswertVorschlagItems
    {
        public VergleichswertVorschlagItems()
        {
            this.lstVergleichsfaktoren = new System.Collections.Generic.List<VergleichswertFaktor>();
        }

        public List<VergleichswertFaktor> lstVergleichsfaktoren { get; set; }
    }

    public class VergleichswertFaktor
    {
        public List<VergleichswertFaktor> SubItems { get; set; } = new List<VergleichswertFaktor>();

        public VergleichswertFaktor()
        {
        }

        public VergleichswertFaktor(string Bezeichnung)
        {
            this.Bezeichnung = Bezeichnung;
        }

        /// <summary>
        /// Copies each adjustment factor's Bezeichnung and Faktor into a new child, one level deep;
        /// a null subItems throws.
        /// </summary>
        public VergleichswertFaktor(string Bezeichnung, List<GEOwert.Projekt.Vergleichswert.VergleichswertAnpassungsfaktor> subItems)
        {
            this.Bezeichnung = Bezeichnung;
            subItems.ForEach(item => { SubItems.Add(new VergleichswertFaktor(item.Bezeichnung) { StandardWert = item.Faktor }); });
        }

        public string Bezeichnung { get; set; }
        public decimal StandardWert { get; set; }

        /// <summary>
        /// The text form of a factor is its label, which is null when Bezeichnung is unset.
        /// </summary>
        public override string ToString()
        {
            return this.Bezeichnung;
        }
    }
}
