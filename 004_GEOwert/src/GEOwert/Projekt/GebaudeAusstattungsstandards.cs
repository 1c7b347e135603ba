/*
 * Loads and saves the list of weighting entries to the file named by _datenPfad, with the
 * Serialisierer helper producing and reading the bytes. It also looks an entry up by the first
 * part of a dotted id. Laden and Speichern both do nothing when the path is blank or whitespace.
 */
using GEOwert.Serialisierer;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GEOwert.Projekt
{
    public class GebaudeAusstattungsstandards
    {
        /// <summary>
        /// Laden copies only Wagungsanteile from the loaded object, so this path stays as the
        /// caller set it.
        /// </summary>
        [XmlIgnore] public string _datenPfad { get; set; }

        public void Speichern()
        {
            if (!string.IsNullOrWhiteSpace(_datenPfad))
            {
                var bytes = Serialisierer.Serialisierer.getBytes(this);
                System.IO.File.WriteAllBytes(_datenPfad, bytes);
            }
        }
        public void Laden()
        {
            if (!string.IsNullOrWhiteSpace(_datenPfad) && System.IO.File.Exists(_datenPfad))
            {
                var geladen = Serialisierer.Serialisierer.Laden<GebaudeAusstattungsstandards>(System.IO.File.ReadAllBytes(_datenPfad));
                if (geladen != null)
                {
                    Wagungsanteile = geladen.Wagungsanteile;
                }
            }
        }

        public GebaudeAusstattungsstandardsWagungsanteile GetWagungsanteile(string Id)
        {
            // Only the part before the first dot counts, e.g. "3.2" looks up MainId "3". No match
            // returns null, and a null Id throws.
            string tmpId = Id.Split('.')[0];
            return Wagungsanteile.Where(x => x.MainId == tmpId).FirstOrDefault();
        }

        public List<GebaudeAusstattungsstandardsWagungsanteile> Wagungsanteile { get; set; } = new List<GebaudeAusstattungsstandardsWagungsanteile>();
    }

    public class GebaudeAusstattungsstandardsWagungsanteile
    {
        public string MainId { get; set; }
        public decimal[] Values { get; set; }
    }
}
