/*
 * Takes photos and stores them in the first photo folder of the open project, through a single
 * instance created on first access to Current.Value. TakePhotoAsync picks one of two paths by the
 * preference "LokaleEinstellungen.NeueFotoFunktion". The new path saves a list of files returned
 * by KameraOS. The old path saves a single photo and then calls itself again, so the camera
 * reopens until the user cancels. Both paths read each image, get its rotation and next label,
 * build a thumbnail, upload the full image under /Fotomappe/{ID}.jpg, and then add a FotoItem to
 * the folder's list, showing a progress form while they do.
 */
using IXRITRA.Logging;
using IXRITRA.XF.Forms.Progress;
using IXRITRA.XF.Funktionen;
using GEOwert.Projekt.Fotodokumentation;
using GEOWertWF.KameraOS;
using GEOWertWF.Klassen.Konstanten;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GEOWertWF.Foto
{
    public class Kamera
    {
        /// <summary>
        /// Lazy defers building until the first Current.Value and, with default thread-safety,
        /// builds one instance; the private constructor keeps any other instance from being made.
        /// </summary>
        public static readonly Lazy<Kamera> Current = new Lazy<Kamera>(() =>
        {
            return new Kamera();
        });

        private static Kamera _kamera;

        private Kamera()
        {
            Logger = Log.Logger.ForContext<Kamera>();
            // Makes sure lstMappen[0] exists, because TakePhotoAsync accesses it.
            ErstelleFotomappe();
        }

        private ILogger Logger { get; set; }


        /// <summary>
        /// Fotoaufnahme und Speicherung in der Fotomappe des Projekts
        /// </summary>
        /// <param name="Herkunft"></param>
        public async Task TakePhotoAsync(Guid Herkunft)
        {
            Logger.TraceStart("TakePhotoAsync");
            // Again for each project: this instance outlives the project it was made for, and an
            // older project file may have no folder.
            ErstelleFotomappe();

            // The default of true selects the new path unless the preference has been set to
            // false.
            if (Preferences.Get("LokaleEinstellungen.NeueFotoFunktion", true))
            {
                List<string> bilder = await KameraOS.KameraOS.Current.StarteKameraFunktion();

                // A null list returns without a progress form; an empty list shows the form and
                // disposes it again.
                if (bilder != null)
                {
                    frmProgress frmp = new();

                    try
                    {
                        frmp.Show("Bitte warten, Foto wird gespeichert...");

                        // Awaiting the main-thread work keeps the progress form shown until every
                        // file has been handled; an exception stops the remaining files, while
                        // photos already added stay in the folder.
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            try
                            {
                                foreach (string datei in bilder)
                                {
                                    Logger.Verbose("Inner TakePhotoAsync");

                                    byte[] img = await File.ReadAllBytesAsync(datei);

                                    int orientation = Bildbearbeitung.GetImageRotation(datei);

                                    string bezeichnung = App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].GetNächsteFotoBezeichnung(Herkunft);
                                    // Only the thumbnail goes into the FotoItem; the full-size
                                    // bytes are stored separately by the upload below.
                                    byte[] thumbnail = Bildbearbeitung.ResizeImage(img, 90, 500, orientation);

                                    FotoItem foto = new FotoItem(Herkunft, thumbnail, bezeichnung, orientation);

                                    // The path is keyed by the item's ID, and the gallery's delete
                                    // looks up this same path.
                                    await App.Projekt.Fotomappe.UploadAsync($"/Fotomappe/{foto.ID}.jpg", img);

                                    // Added only after the upload completes, so a failed upload
                                    // leaves no list entry; this Add raises the CollectionChanged
                                    // event the gallery mirrors.
                                    App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].lstFotos.Add(foto);

                                    thumbnail = null;
                                    img = null;

                                    // Temporäres Foto freigeben
                                    try
                                    {
                                        // A failed delete of the temporary file is ignored so the
                                        // remaining photos still get saved.
                                        File.Delete(datei);
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                            }
                        });
                    }
                    finally
                    {
                        frmp?.Dispose();
                    }
                }
            }
            else
            {
                Logger.Debug("Alte Foto Funktion aktiviert, wechsle zu Kamera1");

                try
                {
                    Logger.Verbose("FotoAufnehmenAsync");

                    FileResult file = await IXRITRA.XF.Funktionen.Kamera.FotoAufnehmenAsync(IXRITRA.XF.Funktionen.Kamera.eAuflösung.Hoch, IXRITRA.XF.Funktionen.Kamera.eJpgQualität.Mittel);
                    // A null result means no photo was taken; returning here also ends the repeat
                    // started below.
                    if (file == null)
                        return;

                    frmProgress frmp = new();

                    try
                    {
                        frmp.Show("Bitte warten, Foto wird gespeichert");

                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            try
                            {
                                Logger.Verbose("Inner TakePhotoAsync");

                                byte[] img = await File.ReadAllBytesAsync(file.FullPath);

                                int orientation = Bildbearbeitung.GetImageRotation(file.FullPath);

                                string bezeichnung = App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].GetNächsteFotoBezeichnung(Herkunft);
                                byte[] thumbnail = Bildbearbeitung.ResizeImage(img, 90, 500, orientation);

                                FotoItem foto = new FotoItem(Herkunft, thumbnail, bezeichnung, orientation);


                                await App.Projekt.Fotomappe.UploadAsync($"/Fotomappe/{foto.ID}.jpg", img);
                                // Unlike the new path, a failed delete here jumps to the catch
                                // before the item is added to the list.
                                File.Delete(file.FullPath);

                                App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].lstFotos.Add(foto);

                                thumbnail = null;
                                img = null;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                            }
                        });
                    }
                    finally
                    {
                        frmp?.Dispose();
                    }

                    // Restarting the whole method re-reads the preference and reopens the camera,
                    // so photos are taken one after another until the camera returns null.
                    await TakePhotoAsync(Herkunft);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Adds a folder carrying the default label only when the list is empty, leaving existing
        /// folders untouched.
        /// </summary>
        internal void ErstelleFotomappe()
        {
            Logger.TraceStart("ErstelleFotomappe");

            //Fotomappe erstellen, falls sie nicht vorhanden ist
            if (App.Projekt.Projekt.Information.Fotodokumentation.lstMappen.Count == 0)
            {
                App.Projekt.Projekt.Information.Fotodokumentation.lstMappen.Add(new Fotomappe() { Bezeichnung = Texte.NeueMappeBezeichnung });

            }
        }
    }
}
