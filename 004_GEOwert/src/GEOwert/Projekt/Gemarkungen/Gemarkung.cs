/*
 * Describes cadastral district records and loads the full list of them from a zip archive embedded
 * in the assembly. LadenAsync opens the archive's first entry on a thread-pool task, deserializes
 * it as a whole Gemarkungsverwaltung, and takes that object's Gemarkungen list, replacing this
 * instance's list. Each record derives a numeric state code from its LandKurz text.
 */
using GEOwert.Serialisierer;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading.Tasks;

namespace GEOwert.Projekt.Gemarkungen
{
    public class Gemarkung
    {
        public int Landeskennzahl
        {
            get
            {
                // Stays 0 when LandKurz matches none of the cases, including null or different
                // letter case, since the string switch compares exactly; "by" yields 0 while "BY"
                // yields 9.
                int Resultat = 0;
                switch (LandKurz)
                {
                    case "BY":
                        Resultat = 9;
                        break;

                    case "BB":
                        Resultat = 12;
                        break;

                    case "BE":
                        Resultat = 11;
                        break;

                    case "BW":
                        Resultat = 8;
                        break;

                    case "HB":
                        Resultat = 4;
                        break;

                    case "HE":
                        Resultat = 6;
                        break;

                    case "HH":
                        Resultat = 2;
                        break;

                    case "MV":
                        Resultat = 13;
                        break;

                    case "NDS":
                        Resultat = 3;
                        break;

                    case "NW":
                        Resultat = 5;
                        break;

                    case "RPF":
                        Resultat = 7;
                        break;

                    case "SA":
                        Resultat = 14;
                        break;

                    case "SAA":
                        Resultat = 15;
                        break;

                    case "SH":
                        Resultat = 1;
                        break;

                    case "SL":
                        Resultat = 10;
                        break;

                    case "TH":
                        Resultat = 16;
                        break;
                }

                return Resultat;
            }
        }
        public string LandKurz { get; set; }
        public string Land { get; set; }
        public string Bezirk { get; set; }
        public string Kreis { get; set; }
        public string Gemeinde { get; set; }
        public string Gemarkungsbezeichung { get; set; }
        public string GemarkungNr { get; set; }
    }

    public class Gemarkungsverwaltung
    {
        public async Task LadenAsync()
        {
            await Task.Run(new Action(() =>
            {
                // The resource is looked up in the assembly that defines NHK2010, so the zip must
                // be embedded there under this exact name; only the first entry is read, so the
                // data file must come first in the archive.
                ZipArchive Archive = new ZipArchive(typeof(NHK2010.NHK2010).Assembly.GetManifestResourceStream("GEOwert.Projekt.Daten.Gemarkungen.zip"));
                using (System.IO.Stream Datei = Archive.Entries[0].Open())
                {
                    // The stream holds a serialized Gemarkungsverwaltung rather than a bare list,
                    // and only its Gemarkungen property is kept.
                    Gemarkungen = Serialisierer.Serialisierer.Laden<Gemarkungsverwaltung>(Datei).Gemarkungen;
                }
            }));
        }

        /// <summary>
        /// Starts as an empty list, so it can be enumerated before LadenAsync has finished.
        /// </summary>
        public List<Gemarkung> Gemarkungen { get; set; } = new List<Gemarkung>();
    }
}
