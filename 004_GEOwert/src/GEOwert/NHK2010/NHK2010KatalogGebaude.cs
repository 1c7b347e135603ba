/*
 * Describes the building catalogue as a two-level tree: a main category holds its building types
 * in GebäudeTypen, and each type carries an equipment table, standard equipment entries and an
 * image. The Hauptkategorie flag set in the constructor decides which accessors answer.
 * NHK2010KatalogAusstattung is one equipment level with a value and a total useful life.
 */
using System.Collections.Generic;

namespace GEOwert.NHK2010
{
    public class NHK2010KatalogGebaude
    {
        public List<NHK2010KatalogGebaude> GebäudeTypen { get; set; } = new List<NHK2010KatalogGebaude>();

        public List<NHK2010KatalogAusstattung> Standardausstattungen { get; set; } = new List<NHK2010KatalogAusstattung>();

        public NHK2010KatalogGebaude(bool Hauptkategorie)
        {
            this.Hauptkategorie = Hauptkategorie;
        }

        /// <summary>
        /// For a main category this returns the category followed by its types, e.g. a category
        /// with three types gives four entries; for a type it returns null, not an empty list.
        /// </summary>
        public List<NHK2010KatalogGebaude> AlsGebäudeListe()
        {
            if (Hauptkategorie)
            {
                List<NHK2010KatalogGebaude> List = new List<NHK2010KatalogGebaude>
                {
                    this
                };
                List.AddRange(GebäudeTypen);
                return List;
            }
            return null;
        }

        public bool Hauptkategorie { get; set; }

        public string ID { get; set; }
        public string Bezeichnung { get; set; }

        public string GebäudeArt { get; set; }
        public override string ToString()
        {
            return ID + " " + Bezeichnung;
        }


        public NHK2010GebaudeAusstattungstabelle _Ausstattungstabelle { get; set; }
        /// <summary>
        /// Main categories return null even when _Ausstattungstabelle is set; only types expose
        /// their table.
        /// </summary>
        public NHK2010GebaudeAusstattungstabelle GetAusstattungstabelle()
        {
            if (Hauptkategorie)
            {
                return null;
            }
            return _Ausstattungstabelle;
        }

        public byte[] Grafik { get; set; }
    }

    public class NHK2010KatalogAusstattung
    {
        public NHK2010KatalogAusstattung()
        {
        }
        /// <summary>
        /// Leaves GNDImmowertV_2021 at 0, so it must be set separately.
        /// </summary>
        public NHK2010KatalogAusstattung(string Bezeichnung, decimal Wert, int GND)
        {
            this.Bezeichnung = Bezeichnung;
            this.Wert = Wert;
            this.GND = GND;
        }
        public string Bezeichnung { get; set; }
        public decimal Wert { get; set; }
        public int GND { get; set; }
        public int GNDImmowertV_2021 { get; set; }
        public bool Standard
        {
            get
            {
                //Ausstattung 3 ist immer die Standardausstattung!
                if (Bezeichnung == "3")
                {
                    return true;
                }
                return false;
            }
        }
        public override string ToString()
        {
            return Bezeichnung;
        }
    }
}
