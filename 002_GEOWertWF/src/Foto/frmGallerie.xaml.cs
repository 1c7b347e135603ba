/*
 * Shows, in a swipeable carousel, the photos of one origin, matching the page's Herkunft against
 * each item's BerechnungsId, with a floating button that starts the camera. The page builds a
 * local list from the project's first folder, newest first. In OnAppearing it subscribes to that
 * folder's list and mirrors additions and removals onto the main thread. Every addition to the
 * local list moves the carousel to the new photo, and every change of the current item rewrites
 * the title as a position count. Deleting removes the photo from the project list, which the
 * mirror then removes from the local list, and also deletes the stored image file.
 */
using IXRITRA.XF.Controls;
using GEOwert.Projekt.Fotodokumentation;
using GEOWertWF.Foto;
using GEOWertWF.Klassen.Konstanten;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Foto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmGallerie : GsStandardContentPage
    {
        private GsCarouselView ctrlKarussell;
        /// <summary>
        /// Replaced in Init2 by the filtered list, so this initial instance is never shown.
        /// </summary>
        private ObservableCollection<FotoItem> lstFotos { get; set; } = new ObservableCollection<FotoItem>();
        private Fotodokumentation fotodokumentation;

        private GsFloatingActionButtonExtended btnNeuesFoto;
        /// <summary>
        /// Set the first time the camera is opened automatically, so returning to the page does not
        /// open it again.
        /// </summary>
        private bool kameraBeimÖffnen;

        private Guid Herkunft = Guid.Empty;

        public frmGallerie(Guid Herkunft)
        {
            // Rejected before any UI is built, since an empty origin would match no photos.
            if (Herkunft == Guid.Empty)
            {
                throw new NotSupportedException("Leere Fotobezeichnung");
            }

            InitializeComponent();
            this.Herkunft = Herkunft;
            // Must follow InitializeComponent because it uses gridMain from the XAML.
            Init2();
        }

        private void Init2()
        {
            fotodokumentation = App.Projekt.Projekt.Information.Fotodokumentation;

            btnNeuesFoto = new GsFloatingActionButtonExtended(Icons.Kamera.Hell, Texte.FotoAufnehmen, Farben.TextHell, Farben.DetailColor, Farben.Schwarz)
            {
                Padding = 8,
                HorizontalOptions = LayoutOptions.Center
            };

            btnNeuesFoto.Clicked += BtnNeuesFoto_Clicked;

            // InitKarussell clears the grid and adds this button again after the carousel, so it
            // ends up on top of it.
            gridMain.Children.Add(btnNeuesFoto);

            // Ensures index 0 exists for the filter below; unlike Kamera.ErstelleFotomappe, the
            // folder made here gets no label.
            if (App.Projekt.Projekt.Information.Fotodokumentation.lstMappen.Count == 0)
            {
                // Noch keine Mappe vorhanden
                App.Projekt.Projekt.Information.Fotodokumentation.lstMappen.Add(new GEOwert.Projekt.Fotodokumentation.Fotomappe());
            }

            // Reverse puts the newest first: a project list [A, B, C] of this origin becomes [C,
            // B, A], which matches Insert(0) for new photos.
            lstFotos = new ObservableCollection<FotoItem>(fotodokumentation.lstMappen[0].lstFotos.Where(x => x.BerechnungsId == Herkunft).Reverse().ToList());
            lstFotos.CollectionChanged += LstFotos_CollectionChanged1;

            InitKarussell();
            // Hooked here because the carousel only exists after InitKarussell.
            ctrlKarussell.CurrentItemChanged += new EventHandler<CurrentItemChangedEventArgs>(FrmGallerie_CurrentPageChanged);
        }

        private void InitKarussell()
        {
            gridMain.Children.Clear();

            if (ctrlKarussell != null)
            {
                ctrlKarussell = null;
            }

            ctrlKarussell = new GsCarouselView
            {
                IsBounceEnabled = false,
                IsScrollAnimated = false,
                RemainingItemsThreshold = 0,
                ItemsSource = lstFotos,
            };

            gridMain.Children.Clear();

            // Carousel first, then button, so the button is drawn above the photos.
            gridMain.Children.Add(ctrlKarussell);
            gridMain.Children.Add(btnNeuesFoto);
        }

        private void LstFotos_CollectionChanged1(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions move the carousel, e.g. to the photo just inserted at index 0.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (ctrlKarussell != null)
                {
                    ctrlKarussell.CurrentItem = (FotoItem)e.NewItems[0];
                }
            }
        }

        /// <summary>
        /// Mirrors changes of the project photo list into lstFotos on the main thread. Only
        /// additions of this origin (BerechnungsId) appear here; only the first item of each
        /// change is used.
        /// </summary>
        private void LstFotos_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Not awaited, so the handler returns before the local list is updated.
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Photos of other origins are skipped and never appear in this gallery.
                        if (((FotoItem)e.NewItems[0]).BerechnungsId != Herkunft)
                            break;
                        lstFotos.Insert(0, (FotoItem)e.NewItems[0]);

                        ctrlKarussell.CurrentItem = (FotoItem)e.NewItems[0];

                        break;

                    // Removals are not filtered; removing an item that is not in lstFotos has no
                    // effect.
                    case NotifyCollectionChangedAction.Remove:

                        FotoItem b = (FotoItem)e.OldItems[0];

                        lstFotos.Remove(b);
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        lstFotos.Clear();
                        break;
                }
            });
        }

        /// <summary>
        /// New photos reach the gallery through the project list's CollectionChanged event, not
        /// through this call.
        /// </summary>
        private async void BtnNeuesFoto_Clicked(object sender, EventArgs e)
        {
            await Kamera.Current.Value.TakePhotoAsync(Herkunft);
        }

        /// <summary>
        /// Funktion zum Entfernen eines Fotos aus der Fotodokumentation
        /// </summary>
        private void tbiLöschen_Clicked(object sender, EventArgs e)
        {
            Löschen();
        }

        /// <summary>
        /// Also called with null arguments after a delete, since the arguments are not read. With
        /// three photos and the second one current, the title becomes "Foto 2 von 3"; an item not
        /// found gives IndexOf -1 and so position 0.
        /// </summary>
        private void FrmGallerie_CurrentPageChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (ctrlKarussell != null)
            {
                Title = Texte.GallerieTitel;
                int gesamt = lstFotos.Count();
                if (gesamt > 0)
                {
                    int akt = lstFotos.IndexOf((FotoItem)ctrlKarussell.CurrentItem) + 1;
                    Title = string.Format("Foto {0} von {1}", akt, gesamt);
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Removing before adding keeps exactly one subscription when the page reappears after
            // the camera or a progress page.
            fotodokumentation.lstMappen[0].lstFotos.CollectionChanged -= LstFotos_CollectionChanged;
            fotodokumentation.lstMappen[0].lstFotos.CollectionChanged += LstFotos_CollectionChanged;

            // With no photos, the camera opens immediately, as described for opening the gallery;
            // only on opening, not each time a progress page or the camera returns to it.
            if (!kameraBeimÖffnen && lstFotos.Count() == 0)
            {
                kameraBeimÖffnen = true;
                await Kamera.Current.Value.TakePhotoAsync(Herkunft);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Asks for confirmation, then removes the current photo from the project list and deletes
        /// its stored image, and closes the gallery once no photos remain.
        /// </summary>
        private async void Löschen()
        {
            bool deleteIt = await DisplayAlert("", Texte.FotoLöschen, Texte.Ja, Texte.Nein);
            if (deleteIt)
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    // Captured before the removal, which changes the carousel's current item.
                    FotoItem fotoItm = (FotoItem)ctrlKarussell.CurrentItem;

                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // The project list's change event then removes the item from lstFotos
                        // through LstFotos_CollectionChanged.
                        fotodokumentation.lstMappen[0].lstFotos.Remove(fotoItm);

                        // Same path that Kamera uploads to; null when no file is stored there.
                        IXRITRA.Funktionen.Datenbank.SQLite.FileStorage.GsSQLiteFileInfo file = await App.Projekt.Fotomappe.GetFileAsync($"/Fotomappe/{fotoItm.ID}.jpg");
                        if (file != null)
                        {
                            await file.DeleteAsync();
                        }

                        FrmGallerie_CurrentPageChanged(null, null);
                    });
                });

                // An empty gallery is closed and navigation returns to the previous page.
                if (lstFotos.Count() == 0)
                {
                    // Fotogalerie schließen
                    await Navigation.PopAsync();
                }
            }
        }

        private void Image_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A scale above 1 means the image is zoomed in, so swiping and the camera button are
            // turned off until it is back at 1 or less.
            if (e.PropertyName == "Scale")
            {
                if (((Image)sender).Scale > 1)
                {
                    ctrlKarussell.IsSwipeEnabled = false;
                    btnNeuesFoto.IsVisible = false;
                }
                else
                {
                    ctrlKarussell.IsSwipeEnabled = true;
                    btnNeuesFoto.IsVisible = true;
                }
            }
        }
    }

    /// <summary>
    /// Carousel whose item template puts a pinch-zoom view holding an Image into a vertically
    /// centred Grid, creating one such set for each item shown.
    /// </summary>
    public class GsCarouselView : CarouselView
    {
        public GsCarouselView()
        {
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                Grid dataTemplate = new Grid();

                dataTemplate.VerticalOptions = LayoutOptions.Center;

                GsPinchToZoom gsPinchToZoomView = new GsPinchToZoom();

                Image img = new Image();
                // Binds to the item's Thumbnail through a byte-array converter, so the carousel
                // shows the thumbnail rather than the uploaded full image.
                img.SetBinding(Image.SourceProperty, new Binding("Thumbnail", BindingMode.Default, new Converter.ByteArrayToImageSource()));
                gsPinchToZoomView.Content = img;
                dataTemplate.Children.Add(gsPinchToZoomView);

                return dataTemplate;
            });

            ItemTemplate = dataTemplate;
        }
    }
}
