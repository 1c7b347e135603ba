/*
 * Runs a camera page whose photos are tied to one origin id. When it appears, it checks camera
 * permission through the bound view model, subscribes to the camera's events, shows the newest
 * stored thumbnail for that id and starts orientation tracking; when it disappears, it undoes
 * these. Each captured photo is shown in the preview box. A resized copy is then added as a
 * FotoItem to the project's first photo folder, and the unresized bytes are uploaded under the
 * item's id. Buttons toggle the flash, switch between two zoom levels and open the gallery.
 */
using IXRITRA.Logging;
using GEOwert.Projekt.Fotodokumentation;
using GEOWertWF.Converter;
using GEOWertWF.Foto;
using GEOWertWF.Kamera2.ViewModels;
using GEOWertWF.Kamera2.Views;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static IXRITRA.XF.Funktionen.Bildbearbeitung;

namespace GEOWertWF.Kamera2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CameraPage : ContentPage
    {
        /// <summary>
        /// Set only in OnBindingContextChanged; while it is null, captured photos are ignored.
        /// </summary>
        private CameraViewModel vm;
        private Serilog.ILogger logger = Serilog.Log.Logger.ForContext<CameraPage>();
        private readonly OrientationService _orientationService;
        /// <summary>
        /// Origin id used to find the preview photo, to name new photos and to tag them.
        /// </summary>
        private Guid _herkunft;

        bool _MitBlitz = false;
        public CameraPage(Guid herkunft)
        {
            _herkunft = herkunft;
            InitializeComponent();
            MitBlitz = false;
            PreviewBox.IsVisible = true;
            _orientationService = new OrientationService();
        }

        /// <summary>
        /// Keeps the flash button icon in step with the flag; the constructor sets it to false so
        /// the icon is set from the start.
        /// </summary>
        private bool MitBlitz
        {
            get { return _MitBlitz; }
            set
            {
                _MitBlitz = value;
                if (value)
                {
                    btnBlitz.ImageSource = GEOWertWF.Klassen.Konstanten.Icons.Blitz_An.Hell;
                }
                else
                {
                    btnBlitz.ImageSource = GEOWertWF.Klassen.Konstanten.Icons.Blitz_Aus.Hell;
                }
            }
        }

        /// <summary>
        /// If the binding context is not a CameraViewModel, this returns before base.OnAppearing,
        /// so no handlers are attached and nothing is loaded.
        /// </summary>
        protected override async void OnAppearing()
        {
            var viewModel = this.BindingContext as CameraViewModel;
            if (viewModel == null)
            {
                return;
            }

            base.OnAppearing();

            // Without camera permission the page removes itself from the navigation stack.
            if (!await viewModel.CheckCameraPermission())
            {
                await Shell.Current.Navigation.PopAsync();
                return;
            }
            Camera.CameraOptions = CameraOptions.WideCamera;
            // These handlers are added on every OnAppearing and removed again in OnDisappearing.
            Camera.MediaCaptured += Camera_MediaCaptured;
            Camera.MediaCaptureFailed += Camera_MediaCaptureFailed;
            Camera.OnAvailable += OnAvailable;
            erstesFotoInVorschauLaden();
            _orientationService.Start();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Camera.MediaCaptured -= Camera_MediaCaptured;
            Camera.MediaCaptureFailed -= Camera_MediaCaptureFailed;
            Camera.OnAvailable -= OnAvailable;
            _orientationService.Stop();
        }

        private void erstesFotoInVorschauLaden()
        {

            if (App.Projekt.Projekt.Information.Fotodokumentation.lstMappen.Any())
            {
                // Only the first folder is searched, and Reverse picks the last matching entry:
                // for photos [A(id), B(other), C(id)] it shows C.
                FotoItem foto = App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].lstFotos.Where(x => x.BerechnungsId == _herkunft).Reverse().FirstOrDefault();
                if (foto != null)
                {
                    // The lambda builds a new stream from the thumbnail bytes each time the image
                    // source is read.
                    imgLastCapturedImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(foto.Thumbnail));
                    imgLastCapturedImage.Rotation = foto.RotationDegrees;
                    PreviewBox.IsVisible = true;

                }


            }
        }

        /// <summary>
        /// A failure is only logged, with nothing shown to the user.
        /// </summary>
        private void Camera_MediaCaptureFailed(object sender, string e)
        {
            logger.TraceStart("Camera_MediaCaptureFailed");
            logger.Error(e);

        }

        private async void Camera_MediaCaptured(object sender, MediaCapturedEventArgs e)
        {
            logger.TraceStart("Camera_MediaCaptured");
            // Photo and any unknown mode share one branch; video captures are ignored.
            switch (Camera.CaptureMode)
            {
                case CameraCaptureMode.Photo:
                default:
                    if (vm != null && e != null &&  e.Image != null)
                    {
                        // Sets the preview controls on the main thread before the photo is stored.
                        await Device.InvokeOnMainThreadAsync(() =>
                        {
                            imgLastCapturedImage.Source = e.Image;
                            PreviewBox.Rotation = e.Rotation;
                            PreviewBox.IsVisible = true;


                        });
                        byte[] bytes = e.ImageData;
                        // A separate copy of the captured bytes; this copy is uploaded, while the
                        // resized bytes go only into the FotoItem.
                        byte[] bytesTablet = e.ImageData.Clone() as byte[];
                        // A project without a photo folder gets one, as in Kamera.
                        Kamera.Current.Value.ErstelleFotomappe();
                        // Depends on the folder created just above so that index 0 exists.
                        string dateiname = App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].GetNächsteFotoBezeichnung(_herkunft);
                        // The rotation is cast to int, e.g. 90.0 becomes 90, and stored with the
                        // photo; erstesFotoInVorschauLaden later applies it to the thumbnail.
                        int rotation = (int)e.Rotation;
                        bytes = ResizeImage(bytes, 90, 500, rotation);
                        FotoItem foto = new FotoItem(_herkunft, bytes, dateiname, rotation);

                        // The item is added before the upload, so it stays in the folder even if
                        // the upload throws.
                        App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].lstFotos.Add(foto);

                        await App.Projekt.Fotomappe.UploadAsync($"/Fotomappe/{foto.ID}.jpg", bytesTablet);
                        bytes = null;
                    }
                    break;
                case CameraCaptureMode.Video:
                    break;
            }



        }

        private void OnAvailable(object sender, bool e)
        {
            logger.TraceStart("OnAvailable");
            // The switch button shows only when the camera can zoom out below 1.
            btnKameraWechsel.IsVisible = Camera.MinZoom < 1;
            btnKameraWechsel.ImageSource = GEOWertWF.Klassen.Konstanten.Icons.KameraWechsel.Hell;
        }

        private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string,CameraOptions>> GetSupportedCameras()
        {
            bool debug = false;
            debug = false;
            // Keeps only back and wide camera entries.
            return Camera.Cameras.Where(x => x.Value == CameraOptions.Back || x.Value == CameraOptions.WideCamera || debug && x.Value == CameraOptions.Front).ToList();

        }

        private void FireShutter(object sender, EventArgs e)
        {
            logger.TraceStart("FireShutter");
            Camera.CaptureMode = CameraCaptureMode.Photo;
            Camera.Shutter();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Bindingcontext must be instance of ViewModel
            var viewModel = this.BindingContext as CameraViewModel;
            if (viewModel != null)
            {
                // Save a reference to the model
                vm = viewModel;
            }
        }

        private void btnBlitz_Clicked(object sender, EventArgs e)
        {
            logger.TraceStart("btnBlitz_Clicked");
            // Off turns the flash on; any other mode turns it off.
            if (Camera.FlashMode == CameraFlashMode.Off)
            {
                Camera.FlashMode = CameraFlashMode.On;
                MitBlitz = true;
            }
            else
            {
                Camera.FlashMode = CameraFlashMode.Off;
                MitBlitz = false;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pops the camera page before pushing the gallery for the same origin, so the gallery
            // takes the camera page's place on the stack.
            await Shell.Current.Navigation.PopAsync();
            await Shell.Current.Navigation.PushAsync(new frmGallerie(_herkunft));
        }

        private void btnKameraWechsel_Clicked(object sender, EventArgs e)
        {
            // Toggles between 1 and MinZoom, e.g. with MinZoom 0.5: 1 → 0.5 → 1; any other zoom
            // value goes back to 1.
            if (Camera.Zoom == 1)
                Camera.Zoom = Camera.MinZoom;
            else
                Camera.Zoom = 1;
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
        }
    }
}
