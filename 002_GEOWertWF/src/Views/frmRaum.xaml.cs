using System;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOWertWF.Foto;
using GEOWertWF.Klassen.Konstanten;
using IXRITRA.Logging;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views
{
    /// <summary>
    /// The room page: name, one ctrlFlaechenbrechnungsItem per calculation line and the room total.
    /// The lines keep an empty line at the end (Berechnung.CheckNeuEingabe) and reach the page
    /// through Current. Meter readings go into the focused measuring field.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmRaum : GsDistoContentPage
    {
        #region Deklarationen

        ILogger log = Log.Logger.ForContext<frmRaum>();
        private frmGeschoss _frmGeschoss;

        #endregion

        #region Ctor

        public frmRaum(frmGeschoss frmGeschoss, Berechnung berechnung, string geschossBezeichnung)
        {
            log.TraceStart(".ctor");

            // Set before the lines are bound, because every line asks Current for the room.
            Current = this;
            Berechnung = berechnung;
            _frmGeschoss = frmGeschoss;

            InitializeComponent();
            Title = geschossBezeichnung;

            ToolbarItem tbiKamera = new ToolbarItem { Text = Texte.FotoAufnehmen, IconImageSource = Icons.Kamera.Hell };
            tbiKamera.Clicked += tbiKamera_Clicked;
            ToolbarItems.Add(tbiKamera);
            ToolbarItem tbiGallerie = new ToolbarItem { Text = Texte.GallerieTitel, IconImageSource = Icons.Gallerie.Hell };
            tbiGallerie.Clicked += tbiGallerie_Clicked;
            ToolbarItems.Add(tbiGallerie);
            ToolbarItem tbiDistoSuchen = new ToolbarItem { Text = "Disto suchen", Order = ToolbarItemOrder.Secondary };
            tbiDistoSuchen.Clicked += tbiDistoSuchen_Clicked;
            ToolbarItems.Add(tbiDistoSuchen);

            // A room always ends with an empty line for the next entry.
            Berechnung.CheckNeuEingabe();
            BindingContext = Berechnung;
        }

        #endregion

        #region Properties

        /// <summary>The room page shown last; the line controls and knee-wall rows use it.</summary>
        public static frmRaum Current { get; private set; }

        public Berechnung Berechnung { get; private set; }

        #endregion

        #region Overrides

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Current = this;
            DistoEingabeStarten();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DistoEingabeBeenden();
        }

        #endregion

        #region Events

        /// <summary>
        /// Room photos are named after the room, so the names follow a changed room name.
        /// </summary>
        private void txtBezeichnung_Unfocused(object sender, FocusEventArgs e)
        {
            Berechnung.FotobezeichnungenAngleichen();
        }

        private async void tbiKamera_Clicked(object sender, EventArgs e)
        {
            await Kamera.Current.Value.TakePhotoAsync(Berechnung.ID);
        }

        private async void tbiGallerie_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new frmGallerie(Berechnung.ID));
        }

        private async void tbiDistoSuchen_Clicked(object sender, EventArgs e)
        {
            using (var frmp = new IXRITRA.XF.Forms.Progress.frmProgress())
            {
                frmp.Titel = "Bitte schalten Sie Ihr Leica Disto ein oder starten das Gerät Neu";
                await App.Disto.StartScanningIfNotScanningAsync(frmp.CancellationTokenSource);
            }
        }

        #endregion
    }
}
