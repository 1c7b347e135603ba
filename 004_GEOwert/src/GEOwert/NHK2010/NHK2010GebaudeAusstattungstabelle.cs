/*
 * Models one equipment table of the building catalogue: a set of numbers the table applies to, a
 * title and twelve fixed element slots. Each element carries a weighting share and up to five
 * level descriptions. AlsListe turns the slots into a list for iteration. istDefiniert and
 * GetStufe let callers skip unused elements and read a level by its number.
 */
using System.Collections.Generic;

namespace GEOwert.NHK2010
{
    public class NHK2010GebaudeAusstattungstabelle
    {
        public NHK2010GebaudeAusstattungstabelle()
        {
            // Starts with an empty set, so Nummern is not null after the parameterless
            // constructor.
            Nummern = new HashSet<string>();
        }

        public NHK2010GebaudeAusstattungstabelle(List<string> Tarifstellen)
        {
            // Copies the given numbers into a set and drops duplicates; a null list makes the
            // HashSet constructor throw.
            Nummern = new HashSet<string>(Tarifstellen);
        }

        public HashSet<string> Nummern { get; set; }
        public string TabellenBezeichnung { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element1 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element2 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element3 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element4 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element5 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element6 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element7 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element8 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element9 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element10 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element11 { get; set; }
        public NHK2010GebaudeAusstattungstabelleElement Element12 { get; set; }

        /// <summary>
        /// Always returns exactly twelve entries in slot order; slots that were never assigned
        /// appear as null, so callers must check each entry before use.
        /// </summary>
        public List<NHK2010GebaudeAusstattungstabelleElement> AlsListe()
        {
            return new List<NHK2010GebaudeAusstattungstabelleElement>()
            {
                Element1,
                Element2,
                Element3,
                Element4,
                Element5,
                Element6,
                Element7,
                Element8,
                Element9,
                Element10,
                Element11,
                Element12
            };
        }
    }

    public class NHK2010GebaudeAusstattungstabelleElement
    {
        public string Bezeichnung { get; set; }
        public decimal Wägungsanteil { get; set; }
        public string Stufe1 { get; set; }
        public string Stufe2 { get; set; }
        public string Stufe3 { get; set; }
        public string Stufe4 { get; set; }
        public string Stufe5 { get; set; }

        /// <summary>
        /// Only Stufe4 decides: an element counts as defined when its fourth level text is
        /// non-blank, whatever the other levels hold.
        /// </summary>
        public bool istDefiniert()
        {
            if (string.IsNullOrWhiteSpace(Stufe4))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The index is 1-based; any value outside 1 to 5, including 0, yields null, the same as an
        /// unset level.
        /// </summary>
        public string GetStufe(int index)
        {
            switch (index)
            {
                case 1:
                    {
                        return Stufe1;
                    }
                case 2:
                    {
                        return Stufe2;
                    }
                case 3:
                    {
                        return Stufe3;
                    }
                case 4:
                    {
                        return Stufe4;
                    }
                case 5:
                    {
                        return Stufe5;
                    }
            }
            return null;
        }
    }
}
