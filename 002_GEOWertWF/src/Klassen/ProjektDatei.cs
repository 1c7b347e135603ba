/*
 * Wraps one project on disk: a .wertx file holding the serialized project and a sibling
 * "-Fotomappe.sqlite" database holding its photos. The Projekt property loads lazily, opens the
 * photo database, migrates any legacy LiteDB photo file and moves photos still embedded in the
 * project into the database, so afterwards the photo bytes live in SQLite. The save variants that
 * include photos copy database images back into each FotoItem, serialize, then clear them and
 * rewrite the .wertx without them. Schließen drops both the loaded project and the database
 * handle, and the next Projekt access reloads from disk.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.ComponentModel;
using GEOwert;
using Serilog;
using GEOwert.Mvvm;
using IXRITRA.Funktionen;
using IXRITRA.Funktionen.Datenbank.SQLite;
using IXRITRA.Funktionen.Datenbank.SQLite.FileStorage;
using System.Text.RegularExpressions;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;

namespace GEOWertWF.Klassen
{
	public class ProjektDatei 
	{
	  

        /// <summary>
        /// Loaded project; null until the Projekt getter first runs, and null again after
        /// Schließen.
        /// </summary>
        GEOwert.Projekt.Datei _Projekt = null;
        /// <summary>
        /// Handle to the photo database, opened together with _Projekt and closed by Schließen or
        /// replaced on the next load.
        /// </summary>
        GsSQLiteDatabase _dbFotomappe = null;

        public event EventHandler AufklappenEvent;
        /// <summary>
        /// Raises AufklappenEvent with this instance as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public void Aufklappen()
        {
            if (AufklappenEvent != null)
                AufklappenEvent(this, new EventArgs());
        }

        public event EventHandler ZuklappenEvent;
        /// <summary>
        /// Same pattern as Aufklappen, for ZuklappenEvent.
        /// </summary>
        public void Zuklappen()
        {
            if (ZuklappenEvent != null)
                ZuklappenEvent(this, new EventArgs());
        }


        /// <summary>
        /// Only stores the path; nothing is read from disk until Projekt or Fotomappe is accessed.
        /// </summary>
        public ProjektDatei(string WertxDateiPfad)
        {
            this.WertxDateiPfad = WertxDateiPfad;
        }

        public string Projektname
        {
            get
            {
                // The file name without its extension, e.g. "Haus.wertx" gives "Haus".
                return Path.GetFileNameWithoutExtension(WertxDateiPfad);
            }
        }

        public string ErstelltAm
        {
            get
            {
                // Creation time as day.month.two-digit-year hour:minute.
                return ErstelltAmDatum.ToString("dd.MM.yy HH:mm");
            }
        }

        public DateTime ErstelltAmDatum
        {
            get
            {
                // Local time, while BearbeitetAmDatum below is UTC; both are read from the file
                // system on every access.
                return File.GetCreationTime(WertxDateiPfad);
            }
        }


        public DateTime BearbeitetAmDatum
        {
            get
            {
                return File.GetLastWriteTimeUtc(WertxDateiPfad);
            }
        }

        /// <summary>
        /// Benennt die Projektdatei und die Fotomappe um
        /// </summary>
        /// <returns></returns>
        public async Task ProjektUmbenennenAsync()
        {
            try
            {
                // Only used to choose which message to show; the actual cleanup is done by
                // Dateisystem.BereinigeDateiname.
                var UngültigeDateinamenZeichen = @"[\\/:?*^""<>|]";  // Zeichen, die nicht im Dateinamen erlaubt sind

                string ordnerPfad = Path.GetDirectoryName(WertxDateiPfad);
                string neuerDateiname = Projektname;
                string neuerDateinamePfad;
                // Eine Schleife zur Gültigkeit der Dateinamenseingabe
                while (true)
                {
                    // The prompt is prefilled with the previous input, at first the current
                    // project name; Abbruch returns null, which ends the method with nothing
                    // changed.
                    var dialogResult = await Xamarin.Forms.Shell.Current.DisplayPromptAsync(string.Empty,
                        "Bitte geben Sie den neuen Projektnamen ein.", "OK", "Abbruch", "", 100, Xamarin.Forms.Keyboard.Default, neuerDateiname);
                    // dialogResult == null => abbrechen gedrückt
                    neuerDateiname = dialogResult;
                    if (string.IsNullOrEmpty(neuerDateiname))
                        return;

                    // Ungültige Sonderzeichen prüfen
                    bool enthaeltSonderzeichen = UngültigeDateinamenZeichen.Any(c => neuerDateiname.Contains(c));

                    // Sonderzeichen aus Dateinamen entfernen
                    neuerDateiname = Dateisystem.BereinigeDateiname(neuerDateiname);

                    // If cleaning leaves nothing but whitespace, the user is told so and asked
                    // again.
                    if (string.IsNullOrWhiteSpace(neuerDateiname))
                    {
                        await Xamarin.Forms.Shell.Current.DisplayAlert("Ungültiger Name", "Der Name darf nicht nur aus Sonderzeichen bestehen. Bitte geben Sie einen gültigen Namen ein.",
                            "OK");
                    }
                    else
                    {
                        // Überprüfen, ob der neue Dateiname bereits existiert
                        neuerDateinamePfad = Path.Combine(ordnerPfad, neuerDateiname) + ".wertx";

                        // Leaving the loop here is the only exit besides return, so
                        // neuerDateinamePfad is always assigned before the Move below.
                        if (!File.Exists(neuerDateinamePfad))
                            break;

                        var meldung = "Ein Projekt mit diesem Namen existiert bereits. Bitte wählen Sie einen anderen Namen.";
                        // When the input contained any of the listed characters, the message says
                        // the collision arose only after they were removed.
                        if (enthaeltSonderzeichen)
                            meldung = "Nach der Entfernung von Sonderzeichen ist der Name bereits vergeben. Bitte wählen Sie einen anderen Namen.";

                        await Xamarin.Forms.Shell.Current.DisplayAlert("Projektname existiert", meldung, "OK");
                    }
                }
                // The open project is let go, else OnSleep writes it back under the old name.
                if (App.Projekt?.WertxDateiPfad == WertxDateiPfad)
                {
                    // Closing also releases that instance's photo database handle before its file
                    // is moved below.
                    App.Projekt.Schließen();
                    App.Projekt = null;
                }

                // Projekt-Datei umbenennen

                File.Move(WertxDateiPfad, neuerDateinamePfad);
                File.Delete(WertxDateiPfad); // Alte Datei löschen

                // Fotomappe-Datei umbenennen
                string mediaDatei = Path.Combine(ordnerPfad, neuerDateiname) + "-Fotomappe.sqlite";
                // The photo database follows the same naming rule as FotomappeDateiPfad, so a
                // ProjektDatei for the new path finds it again.
                File.Move(this.FotomappeDateiPfad, mediaDatei);
                File.Delete(this.FotomappeDateiPfad); // Alte Datei löschen

            }
            catch (Exception ex)
            {
                // Any exception is only logged; one thrown after the first Move leaves the .wertx
                // renamed but the photo file still under the old name.
                Serilog.Log.ForContext<ProjektDatei>().Error(ex.ToString());
            }
        }




        /// <summary>
        /// Fixed for the lifetime of the instance; a rename does not update it.
        /// </summary>
        public string WertxDateiPfad { get; }

        public string FotomappeDateiPfad
        {
            get
            {
                // Example: ".../Projekte/Haus.wertx" gives ".../Projekte/Haus-Fotomappe.sqlite".
                return Path.Combine(Path.GetDirectoryName(WertxDateiPfad), Path.GetFileNameWithoutExtension(WertxDateiPfad)+"-Fotomappe.sqlite");
            }
        }

        [Obsolete("Wird nur noch zur konvertierung nach SQLite Datenbank benötigt")]
        public string FotomappeDateiPfadLiteDB
        {
            get
            {
                // Legacy LiteDB path built with the same naming rule; DbUpdate migrates and then
                // deletes this file when it exists.
                return Path.Combine(Path.GetDirectoryName(WertxDateiPfad), Path.GetFileNameWithoutExtension(WertxDateiPfad) + "-Fotomappe.litedb");
            }
        }



        public GEOwert.Projekt.Datei Projekt
        {
            get
            {
                // Loads on first access only; after that the cached instance is returned until
                // Schließen.
                if (_Projekt == null)
                {
                    

                    if (File.Exists(WertxDateiPfad))
                    {
                        // An existing file is parsed from its bytes; otherwise an empty project is
                        // created, which NeuesProjekt in ProjektManager relies on.
                        _Projekt = new GEOwert.Projekt.Datei(File.ReadAllBytes(WertxDateiPfad));
                    }
                    else
                    {
                        _Projekt = new GEOwert.Projekt.Datei();
                    }

                    _Projekt.PropertyChanged += _Projekt_PropertyChanged;
                    // A handle left from an earlier load is closed before the new one is opened.
                    if (_dbFotomappe != null)
                        _dbFotomappe.Close();
                    _dbFotomappe = GsSQLiteDatabase.OpenFromFile(FotomappeDateiPfad);

                    // Must run after the database is opened and _Projekt is set: migration and
                    // uploads write into _dbFotomappe, and the Fotomappe property would otherwise
                    // call back into this getter.
                    this.DbUpdate();

                    // The open project stays the model's Instanz when another is loaded, e.g. for
                    // rename, export or transfer from the list.
                    GEOwert.Projekt.Datei.Instanz = App.Projekt?._Projekt ?? _Projekt;

                    
                }

                return _Projekt;

            }

        }

        public void Schließen()
        {
            // With _Projekt null, the next Projekt access reloads the .wertx and reopens the
            // database.
            _Projekt = null;
            if (_dbFotomappe != null)
            {
                _dbFotomappe.Close();
                _dbFotomappe.Dispose();
                _dbFotomappe = null;
            }
        }


        /// <summary>
        /// Öffnet einen Stream zur sqlite Datenbank
        /// </summary>
        public  GsSQLiteFileStorage Fotomappe
        {
            get
            {
                // The discarded getter result only forces the lazy load so that _dbFotomappe is
                // open.
                if(_Projekt == null)
                    _= Projekt;
                return _dbFotomappe.FileStorage;
            }
        }

        /// <summary>
        /// Subscribed on every load but does no work.
        /// </summary>
        private void _Projekt_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public void SpeichernWennDirty()
        {
            // Writes only when the model reports unsaved changes.
            if (this.Projekt != null)
                if (this.Projekt.Dirty)
                {
                    this.Speichern();
                }
        }

        public byte[] Speichern()
        {
            if (Projekt != null)
            {
                // Serializes the model and overwrites the .wertx with exactly the bytes that are
                // returned.
                var b = Projekt.Speichern(false);
                File.WriteAllBytes(WertxDateiPfad, b);
                return b;
            }
            return null;
        }

        /// <summary>
        /// Bilderliste wird nicht mit gespeichert
        /// </summary>
        public byte[] SpeichernOhneFotos()
        {
            // The folder list is copied aside, emptied for one save, then refilled in its original
            // order.
            List<GEOwert.Projekt.Fotodokumentation.Fotomappe> Fotomappen = new();

            foreach (var item in this.Projekt.Information.Fotodokumentation.lstMappen)
            {
                Fotomappen.Add(item);
                
            }
            Projekt.Information.Fotodokumentation.lstMappen.Clear();

            // These bytes contain no photo folders at all and are what the method returns.
            var b= this.Speichern();
            foreach (var item in Fotomappen)
            {
                Projekt.Information.Fotodokumentation.lstMappen.Add(item);
            }
            // The second save restores the full project on disk, so only the returned bytes lack
            // the folders.
            this.Speichern();
            return b;
        }



        /// <summary>
        /// Bilderliste wird komischerweise samt den Bildern mit gespeichert.
        /// </summary>
        public async Task<byte[]> SpeichernMitFotosAsync()
        {
            // Lists all stored photos once; each FotoItem is then matched by the path
            // "{cBildverzeichnis}/{ID}.jpg", e.g. ID 7 is looked up as ".../7.jpg".
            List<GsSQLiteFileInfo> lstFotos = await Fotomappe.GetFilesAsync($"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/");


            // Fotos in die Datei bekommen
            foreach (var mappe in Projekt.Information.Fotodokumentation.lstMappen)
            {
                foreach (var fotoItem in mappe.lstFotos)
                {
                    var fotosImui = lstFotos.Find(X => X.FullName == $"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/{fotoItem.ID}.jpg");
                    if (fotosImui != null)
                    {
                        // Photos without a stored file keep their current originalImage.
                        fotoItem.originalImage = await fotosImui.ToArrayAsync();
                        
                    }
                }
            }
            // These bytes contain the images and are returned; the .wertx written below does not.
            byte[] b =  Projekt.Speichern(false);

            // danach Fotos wieder rausschmeissen, da die Fotos schon in der Datenbank sind
            foreach (var mappe in Projekt.Information.Fotodokumentation.lstMappen)
            {
                foreach (var fotoItem in mappe.lstFotos)
                {
                    // Images are dropped from memory again because the database already holds
                    // them.
                    fotoItem.originalImage = null;
                }
            }
            this.Speichern();
            return b;
        }

        public async Task SpeichernMitFotosAsStreamAsync(FileStream fs)
        {
            // Same flow as SpeichernMitFotosAsync, but photos are looked up under the literal
            // "/Fotomappe/" prefix and the result is written into the given stream instead of
            // being returned.
            List<GsSQLiteFileInfo> lstFotos = await Fotomappe.GetFilesAsync("/Fotomappe/");


            // Fotos in die Datei bekommen
            foreach (var mappe in Projekt.Information.Fotodokumentation.lstMappen)
            {
                foreach (var fotoItem in mappe.lstFotos)
                {
                    var fotosImui = lstFotos.Find(X => X.FullName == "/Fotomappe/" + fotoItem.ID + ".jpg");
                    if (fotosImui != null)
                    {
                        fotoItem.originalImage = await fotosImui.ToArrayAsync();
                    }
                }
            }

            Projekt.SpeichernAsStream(fs);

            // danach Fotos wieder rausschmeissen, da die Fotos schon in der Datenbank sind
            foreach (var mappe in Projekt.Information.Fotodokumentation.lstMappen)
            {
                foreach (var fotoItem in mappe.lstFotos)
                {
                    fotoItem.originalImage = null;
                }
            }
            // Rewrites the .wertx after the images were cleared, so the file on disk stays without
            // them.
            this.Speichern();


        }


        public async Task SpeichernNurFotos(string pfad, IXRITRA.XF.Forms.Progress.frmProgress frm = null)
        {
            // With no photos, nothing is written and no progress is reported.
            int anzahlfotos = this.Projekt.Information.Fotodokumentation.AnzahlFotos;
            if(anzahlfotos <= 0) return;
            ushort counter = 1;

            List<GsSQLiteFileInfo> lstFotos = await Fotomappe.GetFilesAsync($"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/");


            // Fotos in die Datei bekommen
            foreach (var mappe in Projekt.Information.Fotodokumentation.lstMappen)
            {
                foreach (var fotoItem in mappe.lstFotos)
                {
                    var fotosImui = lstFotos.Find(X => X.FullName == $"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/{fotoItem.ID}.jpg");
                    if (fotosImui != null)
                    {
                        // Progress is counter over total as a percentage, e.g. 4 photos report 25,
                        // 50, 75, 100; counter only advances for photos that were found in the
                        // database.
                        if (frm != null)
                            frm.PerformStep(100 * counter++ / anzahlfotos);


                        // Characters from _IllegaleZeichen become "_", e.g. "Küche: Nord" becomes
                        // "Küche_ Nord".
                        var bezeichner = _Regex_BereinigePfad.Replace(fotoItem.Bezeichnung, "_");
                        var zusatz = "";
                        // Without a creation time the suffix is empty, giving "Bezeichnung_.jpg";
                        // photos with the same name and suffix end up at one path, and the later
                        // write replaces the earlier file.
                        if (fotosImui.CreationTimeUtc.HasValue) 
                            zusatz = fotosImui.CreationTimeUtc.Value.ToLocalTime().ToString("yyMMdd-HHmmss");
                        var p = System.IO.Path.Combine(pfad, $"{bezeichner}_{zusatz}.jpg");
                        var content = await fotosImui.ToArrayAsync();
                        System.IO.File.WriteAllBytes(p, content);
                    }
                }
            }

        }



        public override string ToString()
        {
            return Projektname;
        }



        /// <summary>
        /// Characters replaced in export file names, including the NUL character.
        /// </summary>
        private static readonly string _IllegaleZeichen = "\0/?:*<>\"\\|";
        /// <summary>
        /// Builds a character class from the escaped list, so the regex matches any single one of
        /// those characters.
        /// </summary>
        private static readonly Regex _Regex_BereinigePfad = new Regex(string.Format("[{0}]", Regex.Escape(_IllegaleZeichen)));


        /// <summary>
        /// Einige Dinge neu initialisieren falls noch nicht passiert
        /// </summary>
        private void DbUpdate()
        {
            // Das hier nur für den Update, wird bei Bedarf ausgeführt
            if (File.Exists(FotomappeDateiPfadLiteDB))
            {

                // Runs only while a LiteDB photo file exists; its photos are copied into the open
                // SQLite database and the file is deleted, so this happens once per project.
                GEOwert.Log.Standard.Information("Migriere vorhandene liteDB Fotomappe in SQLlite Fotomappe");
                using (GsLiteDatabase db = new GsLiteDatabase(FotomappeDateiPfadLiteDB))
                {
                    int count = db.FileStorage.MigrateToSQLite(_dbFotomappe);
                    GEOwert.Log.Standard.Debug("Es wurde {0} Fotos umkopiert", count);
                    db.Close();
                }
                File.Delete(FotomappeDateiPfadLiteDB);
            }

            // Set when any embedded image is handled, so the .wertx is rewritten without the image
            // bytes.
            bool neuspeichern_des_wertx = false;
            if (this._Projekt.Information.Fotodokumentation != null)
            {
                if (this._Projekt.Information.Fotodokumentation.lstMappen != null)
                {
                    // The database listing is fetched once, and only if some photo still carries
                    // embedded bytes.
                    List<GsSQLiteFileInfo> dateien = null;
                    // One timestamp for every upload in this pass, used as both creation and
                    // modification time.
                    DateTime now = DateTime.UtcNow;
                    foreach (GEOwert.Projekt.Fotodokumentation.Fotomappe mappe in this._Projekt.Information.Fotodokumentation.lstMappen)
                    {
                        foreach (GEOwert.Projekt.Fotodokumentation.FotoItem foto in mappe.lstFotos)
                        {
                            if (foto.originalImage != null && foto.originalImage.Length > 0)
                            {
                                if (dateien == null)
                                    dateien = this.Fotomappe.GetFiles($"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/");
                                // A stored file with the same ID is kept as it is; the embedded
                                // copy is then only dropped.
                                if (!dateien.Where(x => x.FullName == $"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/" + foto.ID + ".jpg").Any())
                                {
                                    this.Fotomappe.Upload($"{GEOwert.Projekt.Fotodokumentation.FotoHandling.cBildverzeichnis}/" + foto.ID + ".jpg", now, now, foto.originalImage);
                                }
                                foto.originalImage = null;
                                neuspeichern_des_wertx = true;

                            }
                        }
                    }
                }

            }

            if (neuspeichern_des_wertx)
            {
                // Written once, after all photos are handled, now without the moved image bytes.
                File.WriteAllBytes(WertxDateiPfad, this._Projekt.Speichern(false));
            }


        }


    }
}
