/*
 * Manages the app's project folder through a single instance held in a static field: its
 * constructor starts logging, GetProjekte lists the .wertx files in the Projekte folder, and
 * NeuesProjekt creates and saves a new one there. Each folder property creates its directory on
 * every access if it is missing, so callers can use the returned paths directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Xamarin.Forms;
using Xamarin.Essentials;
using IXRITRA.XF.Funktionen;
using IXRITRA.Funktionen;
using GEOwert.Projekt.Fotodokumentation;
using GEOwert.Projekt;
using IXRITRA.Funktionen.Datenbank.SQLite;
using Serilog;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;

namespace GEOWertWF.Klassen
{
    public class ProjektManager
    {
        // EINFACH Singleton
        public static ProjektManager Current
        {
            get
            {
                // Returns the instance created by the static field initializer at the end of the
                // class.
                return _Current;
            }
        }


        public string GEOWertVerzeichnis
        {
            get
            {
                // Projekte and Log are subfolders of this app-data folder.
                string directory = IXRITRA.XF.Funktionen.Dateisystem.GetAppdataPath();
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public string ProjektVerzeichnis
        {
            get
            {
                string directory = Path.Combine(GEOWertVerzeichnis, "Projekte");
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public string LogVerzeichnis
        {
            get
            {
                string directory = Path.Combine(GEOWertVerzeichnis, "Log");
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public ProjektManager()
        {
            // Reading LogVerzeichnis creates the app-data and Log folders before logging is
            // initialized with the app version.
            GEOwert.Log.InitLog(LogVerzeichnis, AppInfo.Version, "<SENTRY_DSN>");
        }

        public List<ProjektDatei> GetProjekte()
        {
            List<ProjektDatei> files = new List<ProjektDatei>();

            // Only top-level *.wertx files count; the photo databases next to them are not listed.
            string[] filePaths = Directory.GetFiles(ProjektVerzeichnis, "*.wertx", SearchOption.TopDirectoryOnly);
            foreach (string file in filePaths)
            {
                files.Add(new ProjektDatei(file));

            }
            // Newest first by file creation time, which is read from disk again for each file.
            files = files.OrderByDescending(x => File.GetCreationTime(x.WertxDateiPfad)).ToList();
            return files;

        }

        public ProjektDatei NeuesProjekt(string Bezeichnung)
        {

            // The cleaned name plus ".wertx" is passed to GetNächstenFreienDateiNamen, whose
            // result becomes the project path.
            Bezeichnung = IXRITRA.Funktionen.Dateisystem.BereinigeDateiname(Bezeichnung);
            var _NeuesProjekt = new ProjektDatei(IXRITRA.Funktionen.Dateisystem.GetNächstenFreienDateiNamen(Path.Combine(ProjektVerzeichnis, Bezeichnung + ".wertx")))
            {
                // This nested initializer reads the lazy Projekt property, which creates an empty
                // project if the file does not exist yet and opens its photo database; the inner
                // braces call Add on the existing lstMappen rather than assigning a new list.
                Projekt =
                {
                    Information = { Fotodokumentation =
                                                { lstMappen =
                                                                    { new Fotomappe() { Bezeichnung = Konstanten.Texte.NeueMappeBezeichnung } }
                                                }
                                }

                }
            };


            // The first save writes the .wertx containing that single folder.
            _NeuesProjekt.Speichern();
            return _NeuesProjekt;

        }

        static ProjektManager _Current = new ProjektManager();

    }

}
