using GEOwert.Serialisierer;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading.Tasks;

namespace GEOwert.Projekt.Gemarkungen
{
    public class Gemarkung
    {
        /// <summary>
        /// Maps LandKurz to the numeric state key; codes are matched case-sensitively and any value
        /// not listed, including null, yields 0.
        /// </summary>
        public int Landeskennzahl
        {
            get
            {
                int Resulatat = 0;
                switch (LandKurz)
                {
                    case "BY":
                        Resulatat = 9;
                        break;

                    case "BB":
                        Resulatat = 12;
                        break;

                    case "BE":
                        Resulatat = 11;
                        break;

                    case "BW":
                        Resulatat = 8;
                        break;

                    case "HB":
                        Resulatat = 4;
                        break;

                    case "HE":
                        Resulatat = 6;
                        break;

                    case "HH":
                        Resulatat = 2;
                        break;

                    case "MV":
                        Resulatat = 13;
                        break;

                    case "NDS":
                        Resulatat = 3;
                        break;

                    case "NW":
                        Resulatat = 5;
                        break;

                    case "RPF":
                        Resulatat = 7;
                        break;

                    case "SA":
                        Resulatat = 14;
                        break;

                    case "SAA":
                        Resulatat = 15;
                        break;

                    case "SH":
                        Resulatat = 1;
                        break;

                    case "SL":
                        Resulatat = 10;
                        break;

                    case "TH":
                        Resulatat = 16;
                        break;
                }

                return Resulatat;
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
                // The data ships as an embedded zip resource found via the assembly of NHK2010;
                // renaming the resource or its namespace makes the stream lookup fail.
                ZipArchive Archive = new ZipArchive(typeof(NHK2010.NHK2010).Assembly.GetManifestResourceStream("GEOwert.Projekt.Daten.Gemarkungen.zip"));
                // Only the first archive entry is read, so the zip must keep the data file as its
                // sole or first entry.
                using (System.IO.Stream Datei = Archive.Entries[0].Open())
                {
                    // The file deserializes as a whole Gemarkungsverwaltung and only its list is
                    // taken; the list is replaced at the end, so it stays empty until loading
                    // completes.
                    Gemarkungen = Serialisierer.Serialisierer.Laden<Gemarkungsverwaltung>(Datei).Gemarkungen;
                }
            }));
        }

        /// <summary>
        /// Starts as an empty list so callers can enumerate it before LadenAsync finishes.
        /// </summary>
        public List<Gemarkung> Gemarkungen { get; set; } = new List<Gemarkung>();
    }
}
