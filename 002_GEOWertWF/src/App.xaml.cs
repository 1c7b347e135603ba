/*
 * Sets up and runs the Xamarin.Forms application object. The constructor stores an order number
 * handed in at launch, publishes the instance, configures fonts, services, singletons, the web API
 * timeout and the bar colors, and then installs the shell as the main page. Lifecycle handlers
 * track whether the app is in the foreground. On sleep they save the open project and stop Disto
 * scanning, and on resume they call the camera service. Order numbers from outside, passed at
 * launch or through the two Fremdprogramm_Command overloads, all end in NeuesProjekt on the
 * project selection page, once that page exists.
 */
using System;
using System.Drawing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.CollectionView;
using IXRITRA.Funktionen;
using JallaTia.Data;
using JallaTia.Data.Fremdprogramm;
using IXRITRA.XF.Controls;
using IXRITRA.XF.Funktionen;
using GEOWertWF.Klassen;
using Konstanten = GEOWertWF.Klassen.Konstanten;
using System.ComponentModel;
using GEOWertWF.Klassen.Leica.Disto;
using System.Threading.Tasks;
using GEOWertWF.Views;
using GEOWertWF.KameraOS;
using GEOwert.NHK2010;
using GEOwert.BaupreisIndex;

namespace GEOWertWF
{
    public partial class App : Application, INotifyPropertyChanged
    {
        #region Variablen

        /// <summary>
        /// Order number waiting for the project selection page, where empty means nothing is
        /// pending; OnStart consumes and clears it, and the URI command refills it if the page
        /// never appeared.
        /// </summary>
        private string _auftragsnummer = "";

        #endregion

        #region Eigenschaften

        public static App Instanz { get; private set; }

        public static ISpracheZuText SpracheZuText { get; set; }

        public static BtLeDisto Disto { get; } = new BtLeDisto();

        public static ProjektDatei Projekt { get; set; }

        public static bool IsInForeground { get; set; } = false;

        #endregion

        #region Initialisierung

        public App(string auftragsNummer)
        {
            _auftragsnummer = auftragsNummer;
            // Published before the rest of setup, so code reached from the constructor can already
            // find the app through Instanz.
            Instanz = this;
            GsControls.StandardSchrift = Konstanten.Schriften.HelveticaNeueMedium;
            GsControls.StandardSchriftMedium = Konstanten.Schriften.HelveticaNeueMedium;

            InitializeComponent();
            Initializer.Init();
            Kamera.MitGeoTaggingVersuchen = false;
            SpracheZuText = DependencyService.Get<ISpracheZuText>();

            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;

            NHK2010.Instanz = new NHK2010();
            BaupreisIndex.Instanz = new BaupreisIndex();

            // Hours, minutes, seconds: one hour for every web API call.
            IXRITRA.Funktionen.WebApi.Einstellungen.Timeout = new TimeSpan(1, 0, 0);

            // Alpha 255, so both system bars are fully opaque.
            Anwendung.Fenster.SetNavigationBarColor(System.Drawing.Color.FromArgb(255, 32, 33, 36));
            Anwendung.Fenster.SetStatusBarColor(System.Drawing.Color.FromArgb(255, 32, 33, 36));

            MainPage = new AppShell();
        }
        #endregion

        #region Events

        public static void TrackError(Exception exception, string message) { }

        protected override async void OnStart()
        {
            // Handle when your app starts
            IsInForeground = true;

            // Not awaited, so startup continues while the update check runs.
            Anwendung.CheckForUpdateAsync(false);

            if (!string.IsNullOrEmpty(_auftragsnummer))
            {
                // The shell may build the project selection page only after OnStart; wait for it as
                // the link handler does.
                for (int attempts = 0; frmProjektauswahl.Current == null && attempts < 20; attempts++)
                    await Task.Delay(100);
                // If the page is still missing after about 2 s (20 × 100 ms), the order number is
                // dropped, because the next line clears it either way.
                frmProjektauswahl.Current?.NeuesProjekt(_auftragsnummer);
                _auftragsnummer = string.Empty;
            }
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            IsInForeground = false;

            // Saves only when a project is open.
            if (Projekt != null)
                Projekt.Speichern();

            Disto.StopScanning();
        }

        protected override async void OnResume()
        {
            // Handle when your app resumes
            IsInForeground = true;

            await KameraOS.KameraOS.Current.DiensteStoppenUndFotosSammelnAsync();        
        }

        public void Fremdprogramm_Command(DORRENIX_Fremdprogramm_Command cmd)
        {
            // Runs the work on the UI thread because it touches a page; the caller returns without
            // waiting for it.
            Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() =>
            {
                frmProjektauswahl.Current.NeuesProjekt(cmd.Auftrag.Auftragsnummer);
            });
        }

        public void Fremdprogramm_Command(string dataString)
        {
            Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // For a link whose query is "?aufnr=123", wert["aufnr"] gives "123"; if the
                // parameter is missing or blank, nothing happens.
                Uri myUri = new Uri(dataString);
                var wert = System.Web.HttpUtility.ParseQueryString(myUri.Query);
                var auftragsnummer = wert["aufnr"];

                if (string.IsNullOrWhiteSpace(auftragsnummer))
                    return;

                for (int attempts = 0; frmProjektauswahl.Current == null && attempts < 20; attempts++)
                {
                    await Task.Delay(100);
                }

                // If the page still does not exist after about 2 s of waiting, the number is kept
                // in _auftragsnummer for OnStart to pick up.
                if (frmProjektauswahl.Current != null)
                    frmProjektauswahl.Current.NeuesProjekt(auftragsnummer);
                else
                    _auftragsnummer = auftragsnummer;
            });
        }

        #endregion

    }
}
