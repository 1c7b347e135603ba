/*
 * Lists the stored projects and lets the user open, create, delete or transfer them, keeping one
 * active project in App.Projekt. Project files come from ProjektManager.Current into an observable
 * list that backs the collection view, and every delete or create edits that list. Loading a
 * project pops all pages above the root, saves and closes the old project, then sets App.Projekt
 * and pushes a new frmProjekt. Transfer scans a QR code, serializes the project with or without
 * photos, tries a JSON-RPC send over Wi-Fi and otherwise uploads through QrCodeAustausch. The
 * static Current points at the most recently built instance, which static and external callers
 * use.
 */
using DevExpress.XamarinForms.CollectionView;
using IXRITRA.Funktionen.QrCodeAustausch;
using IXRITRA.Funktionen.WebApi.BlobStorage;
using IXRITRA.XF;
using IXRITRA.XF.Controls;
using IXRITRA.XF.Forms.Progress;
using IXRITRA.XF.Funktionen.Netzwerk;
using GEOWertWF.Klassen;
using GEOWertWF.Klassen.Konstanten;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;

namespace GEOWertWF.Views
{
    
    [DesignTimeVisible(false)]
    public partial class frmProjektauswahl : GsStandardContentPage
    {
        /// <summary>
        /// Set in the constructor to the latest instance; CtrlProjekte_ShareEvent and the button
        /// handler hookup go through it, so they act on the newest page.
        /// </summary>
        public static frmProjektauswahl Current;

        #region Variablen

        private frmProjekt frmProjekt;
        /// <summary>
        /// Backing list of the collection view; its CollectionChanged handler keeps the delete
        /// toolbar item enabled only while it holds at least one project.
        /// </summary>
        private ObservableCollection<ProjektDatei> lstAlleProjekte = new ObservableCollection<ProjektDatei>();
        private ToolbarItem tbiProjekteLöschen;

        #endregion Variablen

        #region initialisierung, unterseite schliessem

        public frmProjektauswahl()
        {
            InitializeComponent();

            Current = this;
            lstAlleProjekte.CollectionChanged += LstPs_CollectionChanged;

            // Toolbar erstellen
            tbiProjekteLöschen = new ToolbarItem(string.Format("Projekte älter als {0} Tage löschen", 30), string.Empty, async () => { await ProjekteLöschen(); }, ToolbarItemOrder.Secondary, 0);
            // The toolbar item runs ProjekteLöschen, which selects projects by the same 30-day age
            // shown in its label.
            ToolbarItems.Add(tbiProjekteLöschen);
            lstProjekte.SelectionMode = Xamarin.Forms.SelectionMode.Single;

            // Initial fill from ProjektManager; it happens after CollectionChanged is hooked, so
            // the delete item's enabled state is already set from these adds.
            foreach (ProjektDatei ProjPfad in ProjektManager.Current.GetProjekte())
            {
                this.lstAlleProjekte.Add(ProjPfad);
            }

            lstProjekte.ItemsSource = lstAlleProjekte;

            // The floating button is added in code rather than XAML, and its Clicked handler
            // starts the new-project prompt.
            var btnNeuesProjekt = new GsFloatingActionButtonExtended(Icons.Plus.Hell, "Neues Projekt", Farben.TextHell, Farben.DetailColor, Farben.Schwarz)
            {
                Padding = new Thickness(8)
            };
            stackLayout.Children.Add(btnNeuesProjekt);

            //Events
            btnNeuesProjekt.Clicked += Current.btnNeuesProjekt_Clicked;
        }

        private void LstPs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Wenn der Datensatz empty ist, Löschen deaktivieren
            tbiProjekteLöschen.IsEnabled = lstAlleProjekte.Any();
        }

        /// <summary>
        /// Finds every project older than 30 days, asks once for confirmation, deletes them one by
        /// one behind a progress form, then reloads the whole list from ProjektManager.
        /// </summary>
        private async Task ProjekteLöschen()
        {
            // Selects projects last edited at least 30 days ago; BearbeitetAmDatum is UTC, so it is
            // measured from the current UTC time.
            List<ProjektDatei> ps = lstAlleProjekte.Where(x => x.BearbeitetAmDatum <= DateTime.UtcNow.AddDays(-30)).ToList();

            if (ps.Any())
            {
                var anzahl = ps.Count;

                // The message shows the old-project count twice, plus the total and the age in
                // days.
                if (await DisplayAlert(string.Empty, string.Format("Es sind {0} von {1} Projekte älter als {2} Tage.\n\nAlle {0} Projekte löschen?", anzahl, lstAlleProjekte.Count(), 30), "Ja, endgültig löschen", "Abbruch"))
                {
                    using (frmProgress frmp = new frmProgress())
                    {
                        frmp.Titel = "Bitte warten, Projekte werden gelöscht...";
                        frmp.Show();

                        // Each deletion is awaited before the next starts; once cancel is
                        // requested, the remaining indices are skipped rather than the loop being
                        // left.
                        for (var i = 0; i < anzahl; i++)
                        {
                            if (!frmp.CancellationTokenSource.IsCancellationRequested)
                            {
                                // Progress is the share done before this item, so with 4 projects
                                // the steps are 0, 25, 50 and 75.
                                frmp.PerformStep(100 * i / anzahl);
                                await Task.Run(() => { ProjektLöschen(ps[i]); });
                            }
                        }
                    }
                }
                // This rebuild runs whether or not the user confirmed, so the list always matches
                // what ProjektManager reports afterwards.
                lstAlleProjekte.Clear();
                foreach (var Prj in ProjektManager.Current.GetProjekte())
                {
                    this.lstAlleProjekte.Add(Prj);
                }
            }
        }

        /// <summary>
        /// Static share handler: the sender must be the ProjektDatei to transfer, and the work runs
        /// on the page in Current.
        /// </summary>
        public static void CtrlProjekte_ShareEvent(object sender, EventArgs e)
        {
            Current.ProjektÜbertragen((ProjektDatei)sender);
        }

        /// <summary>
        /// The dialog names the project through its string form; after confirmation the deletion
        /// runs on a worker thread.
        /// </summary>
        public async void ProjektLöschenMitAbfrage(ProjektDatei projektDatei)
        {
            if (projektDatei == null)
                return;

            if (await Shell.Current.DisplayAlert(string.Empty, string.Format("Projekt '{0}' wirklich löschen?", projektDatei), "Ja", "Nein"))
            {
                await Task.Run(() => { ProjektLöschen(projektDatei); });
            }
        }

        /// <summary>
        /// Called from worker threads, so the list removal and ItemsSource reset are posted to the
        /// main thread, while the file deletions run on the calling thread.
        /// </summary>
        private void ProjektLöschen(ProjektDatei projektDatei)
        {
            Device.BeginInvokeOnMainThread(delegate
            {
                lstAlleProjekte.Remove(lstAlleProjekte[lstAlleProjekte.IndexOf(projektDatei)]);
                lstProjekte.ItemsSource = lstAlleProjekte;
            });

            // The open project is let go too, else OnSleep writes the deleted project back.
            if (App.Projekt?.WertxDateiPfad == projektDatei.WertxDateiPfad)
                App.Projekt = null;

            if (System.IO.File.Exists(projektDatei.WertxDateiPfad))
            {
                // GEOWert-Datei löschen
                System.IO.File.Delete(projektDatei.WertxDateiPfad);
            }

            // Runs after the project file is gone and before the photo folder file is removed.
            projektDatei.Schließen();

            if (System.IO.File.Exists(projektDatei.FotomappeDateiPfad))
            {
                // Fotomappe löschen
                System.IO.File.Delete(projektDatei.FotomappeDateiPfad);
            }
        }

        /// <summary>
        /// Saves, closes and clears the active project on a worker thread; does nothing when no
        /// project is active.
        /// </summary>
        private async Task geladenesProjektSpeichernSchliessen()
        {
            await Task.Run(() =>
            {
                if (App.Projekt != null)
                {
                    App.Projekt.Speichern();
                    App.Projekt.Schließen();
                    App.Projekt = null;
                }
            });
        }

        /// <summary>
        /// Pops pages without animation until only the root page remains, with a 5 ms pause between
        /// pops.
        /// </summary>
        private async Task alleUnterseiteSchliessen()
        {
            while (Shell.Current.Navigation.NavigationStack.Count > 1)
            {
                await Shell.Current.Navigation.PopAsync(false);
                await Task.Delay(5);
            }
        }

        /// <summary>
        /// Callers do not await this async void method, so exceptions cannot reach them.
        /// </summary>
        public async void ProjektLaden(ProjektDatei projektDatei)
        {
            if (projektDatei == null)
                return;
            using (frmProgress frmp = new frmProgress())
            {
                frmp.Titel = "Projekt wird geladen, bitte warten";

                // Pages go first, and the old project is saved while App.Projekt still refers to
                // it; assigning the new project earlier would make the next call save and close
                // the new one instead.
                await alleUnterseiteSchliessen();

                // laufendes Projekt schließen falls vorhanden
                await geladenesProjektSpeichernSchliessen();

                // Set active Projekt
                App.Projekt = projektDatei;

                // The page is created and pushed on the main thread because the preceding steps
                // may have resumed elsewhere.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    frmProjekt = new frmProjekt();
                    await Shell.Current.Navigation.PushAsync(frmProjekt);
                });
            }
        }

        #region Barcodescanner

        /// <summary>
        /// Turns the torch on and, if it did not report being on, tries once more before setting
        /// the overlay texts.
        /// </summary>
        private MobileBarcodeScanner GetMobileBarcodeScanner(string TopText, string BottomText)
        {
            var scanner = new MobileBarcodeScanner();
            scanner.Torch(true);
            scanner.FlashButtonText = "Blitz";

            if (!scanner.IsTorchOn)
            {
                scanner.Torch(true);
            }

            scanner.TopText = TopText;
            scanner.BottomText = BottomText;
            return scanner;
        }

        /// <summary>
        /// Limits decoding to QR codes only.
        /// </summary>
        private MobileBarcodeScanningOptions GetMobileBarcodeScanningOptions()
        {
            var scanningOptions = new MobileBarcodeScanningOptions()
            {
                // https://docs.microsoft.com/en-us/xamarin/xamarin-forms/platform/barcodes#optimize-scan-area
                PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE }
            };
            return scanningOptions;
        }

        #endregion Barcodescanner

        /// <summary>
        /// Needs internet access even for the Wi-Fi path. After a scan, the QR text picks the
        /// payload; without "WERTX_Fotomappe" the project is saved without photos. Otherwise photos
        /// are included. Prj.Schließen runs after the progress form is disposed, whatever the
        /// outcome.
        /// </summary>
        public async void ProjektÜbertragen(ProjektDatei Prj)
        {
            if (Prj == null)
                return;

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                using (frmProgress frmp = new frmProgress())
                {
                    frmp.Show("Bitte warten, Qr-Scanner wird gestartet");
                    if (Prj != null)
                    {
                        var scanner = GetMobileBarcodeScanner("Bitte scannen Sie Ihren Qr-Code aus GEOWert", string.Empty);
                        Result result = null;
                        // A null result means no code was read, which ends in the SOS vibration
                        // below.
                        result = await scanner.Scan(GetMobileBarcodeScanningOptions());

                        if (result != null)
                        {
                            Vibrator.OK();

                            frmp.Show("Bitte warten, Projekt wird gespeichert");

                            string txt = result.Text;
                            IXRITRA.Funktionen.QrCodeAustausch.QrCodeAustausch<byte[]> QrCodeSender = null;
                            // Filled inside the worker task below; both the Wi-Fi and the upload
                            // path send this same array.
                            byte[] daten = new byte[0];

                            // Serializing, which may include photos, runs on a worker thread; the
                            // awaited task finishes before the transfer starts.
                            await Task.Run(async () =>
                            {
                                if (!result.Text.Contains("WERTX_Fotomappe"))
                                {
                                    QrCodeSender = new IXRITRA.Funktionen.QrCodeAustausch.QrCodeAustausch<byte[]>("WERTX", result.Text);
                                    daten = Prj.SpeichernOhneFotos();
                                }
                                else
                                {
                                    QrCodeSender = new IXRITRA.Funktionen.QrCodeAustausch.QrCodeAustausch<byte[]>("WERTX_Fotomappe", result.Text);
                                    daten = await Prj.SpeichernMitFotosAsync();
                                }
                            });

                            frmp.Show("Bitte warten, Projekt wird übertragen");
                            int step = 0;
                            Exception Exc = null;

                            try
                            {
                                bool WebUpload = true;

                                //  https://docs.microsoft.com/en-us/xamarin/xamarin-forms/data-cloud/device-to-device
                                if (WIFI.IsWifiEnabled)
                                {
                                    // RPC (Remote Procedure Calls) Service gefunden
                                    var rpc = txt.Split(@";").Where(x => x.StartsWith(@"RPC=")).FirstOrDefault();
                                    if (rpc != null && rpc.Any())
                                    {
                                        // Dropping the 4-character "RPC=" prefix leaves
                                        // '|'-separated host:port entries.
                                        var rpcs = rpc.Remove(0, 4).Split(@"|").ToList();

                                        try
                                        {
                                            // Verbinde mit GEOWertIpcServer
                                            var IpcServerIps = new List<IPAddress>();
                                            foreach (string ip in rpcs)
                                            {
                                                // Only the host part of each entry is parsed; a
                                                // malformed address throws and is caught below,
                                                // which leads to the upload fallback.
                                                IpcServerIps.Add(IPAddress.Parse(ip.Split(@":")[0]));
                                            }
                                            frmp.Show("Bitte warten, verbinde zu GEOWert (WIFI)");

                                            using (var client = new IXRITRA.Funktionen.JsonRpc.Client<GEOwert.Projekt.iRpcProjektÜbetragung>())
                                            {
                                                // The client receives all parsed addresses, but the
                                                // port comes from the first entry only.
                                                var server = await client.ConnectAsync(IpcServerIps.ToArray(), Convert.ToInt32(rpcs[0].Split(@":")[1]));

                                                frmp.Show("Bitte warten, verbinde zu GEOWert (WIFI)");

                                                if (await server.PingAsync())
                                                {
                                                    if (await server.BeginAsync())
                                                    {
                                                        // Converts bytes to mebibytes for display, e.g.
                                                        // 3,145,728 bytes gives 3.0, then rounds it with
                                                        // KaufmännischRunden and 1.
                                                        var mb = GEOwert.AusgabeRundungProzentExtension.KaufmännischRunden((long)daten.Length / 1024.0 / 1024.0, 1);

                                                        frmp.Show($"Bitte warten, übertrage {mb}MB .. (WIFI)");

                                                        await server.SendAsync(daten);
                                                        // Sent over Wi-Fi: no cloud upload. A server
                                                        // that refuses Ping or Begin, or an exception,
                                                        // keeps WebUpload true.
                                                        WebUpload = false;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            // Wi-Fi failures are only logged, not shown; the
                                            // upload below then runs.
                                            App.TrackError(exc, "Projekt QrCode übertragen");
                                        }
                                    }
                                }

                                // Fallback path: used when Wi-Fi is off, the QR code has no RPC
                                // part, the server refused, or the Wi-Fi transfer threw.
                                if (WebUpload)
                                {
                                    // The progress form tracks the blob upload; a false result
                                    // gives the SOS vibration instead of a beep.
                                    QrCodeSender.Progress = frmp.SetBlobStorage("Bitte warten, Projekt wird übertragen");

                                    if (await QrCodeSender.UploadAsync(daten))
                                    {
                                        Beeper.Beep();
                                    }
                                    else
                                    {
                                        await Vibrator.SOS();
                                    }
                                }
                                else
                                {
                                    Beeper.Beep();
                                }
                            }
                            catch (Exception exc)
                            {
                                // Serialization is already done here, so only upload or setup
                                // exceptions land in this catch; they are logged and signalled
                                // after it.
                                Exc = exc;
                                step = 1;
                            }

                            if (step == 1)
                            {
                                App.TrackError(Exc, "Projekt QrCode übertragen");
                                await Vibrator.SOS();
                            }
                        }
                        else
                        {
                            await Vibrator.SOS();
                        }
                    }
                }
                Prj.Schließen();
            }
            else
            {
                await DisplayAlert(string.Empty, "Bitte stellen Sie eine Verbindung mit dem Internet her um fortfahre zu können.", "OK");
            }
        }

        /// <summary>
        /// The name starts empty, so the prompt is always shown, prefilled with the current local
        /// date in the default format and limited to 100 characters.
        /// </summary>
        private async void btnNeuesProjekt_Clicked(object sender, EventArgs e)
        {
            string VorgegebenerName = DateTime.Now.ToString(StringFormate.formatDatumDefault);

            string dateiname = string.Empty;

            if (String.IsNullOrWhiteSpace(dateiname))
                dateiname = await Shell.Current.DisplayPromptAsync(string.Empty,
                         "Projektname",
                         "OK",
                         "Abbruch",
                         VorgegebenerName,
                         100,
                         Keyboard.Default,
                         VorgegebenerName);

            // Cancel or a blank entry ends without creating anything.
            if (string.IsNullOrWhiteSpace(dateiname))
                    return;

            var proj = ProjektManager.Current.NeuesProjekt(dateiname);

            // The new project goes to the top of the list before it is loaded, which also closes
            // any open project.
            this.lstAlleProjekte.Insert(0, proj);

            if (proj != null)
                ProjektLaden(proj);
        }

        /// <summary>
        /// Fire-and-forget entry for creating or opening a project by order number; the work is
        /// posted to the main thread and any exception is discarded.
        /// </summary>
        public void NeuesProjekt(string auftragsnummer)
        {
            Task.Run(async () =>
            {
                try
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await _neuesProjektAsync(auftragsnummer);
                    });
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Reuses a listed project whose Projektname equals the given name, or else creates one;
        /// the active-project checks apply only while a page is open above the root.
        /// </summary>
        private async Task _neuesProjektAsync(string Dateiname)
        {
            // Pfad erstellen und überprüfen ob Projekt bereits vorhanden
            ProjektDatei PMng = lstAlleProjekte.Where(a => a.Projektname == Dateiname).FirstOrDefault();

            if ((App.Projekt != null) && (Shell.Current.Navigation.NavigationStack.Count > 1))
            {
                // Same name as the active project: nothing is reloaded, and the user is only told.
                if (App.Projekt.Projektname == Dateiname)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Aktives Projekt", "Dieses Projekt ist bereits geladen und zur Bearbeitung bereit.", "Verstanden");
                    return;
                }

                if (!await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Projekt wechseln", "Möchten Sie das aktuelle Projekt speichern und schließen, um fortzufahren?", "Ja", "Abbrechen"))
                    return;

                // Pages are closed and the old project saved here, so the same steps inside
                // ProjektLaden later find App.Projekt null and skip.
                await alleUnterseiteSchliessen();
                await geladenesProjektSpeichernSchliessen();
            }

            GEOwert.Log.Standard.Debug("Externes Projekt anlegen: {0}", Dateiname);
            if (PMng == null)
            {
                GEOwert.Log.Standard.Information("Kein vorhandenes Projekt gefunden, erstelle leeres Projekt");

                // Only a new project is inserted at the top; a reused one keeps its place in the
                // list.
                PMng = ProjektManager.Current.NeuesProjekt(Dateiname);

                this.lstAlleProjekte.Insert(0, PMng);
            }

            if (PMng != null)
            {
                GEOwert.Log.Standard.Information("Projekt laden...");
                ProjektLaden(PMng);
            }
        }

        #endregion initialisierung, unterseite schliessem
    }
}
