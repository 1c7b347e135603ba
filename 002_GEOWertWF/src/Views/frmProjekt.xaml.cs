/*
 * Shows the buildings of the open project's first valuation subarea as a list, with their total
 * living area, an entry count, the newest project photo and toolbar actions for camera, gallery
 * and reordering. The constructor binds the list directly to that subarea's building collection.
 * It also hooks page appearing, binding-context changes and collection changes, so the labels and
 * the sort button follow the data. Tapping a building or adding one opens the building page, and
 * adding, deleting or dragging a building marks the project file dirty. While sort mode in
 * Sortieren is on, taps do not navigate and most controls are hidden; saving the order makes the
 * first building the main one.
 */
using System;
using System.IO;
using System.Linq;

using IXRITRA.XF.Controls;

using GEOwert;
using GEOwert.Projekt.Gebaude;

using GEOwert.Projekt.Gebaude.Flaechenberechnung;

using GEOWertWF.Foto;
using GEOWertWF.Klassen.Konstanten;
using GEOWertWF.Views;
using GEOWertWF.Views.Notizen;
using GEOWertWF.Views.Projektauswahl.Projekt;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views;

[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class frmProjekt : ContentPageAutoSave
{
    /// <summary>
    /// Holds the model's own lstGebaeude collection, not a copy, so every add, remove or move made
    /// here changes the project data.
    /// </summary>
    private System.Collections.ObjectModel.ObservableCollection<GebaudeItem> _GebäudeCollection;
    private ToolbarItem _tbiKamera;
    private ToolbarItem _tbiGallerie;
    private ToolbarItem _tbiSortierungStarten;
    /// <summary>
    /// While Sortierung is true the page is in sort mode and tapping a building does not open it.
    /// </summary>
    public clsSortierung Sortieren { get; set; }

    public frmProjekt()
    {
        InitializeComponent();
        Sortieren = new clsSortierung();
        // The model reads and marks the open project through Datei.Instanz.
        GEOwert.Projekt.Datei.Instanz = App.Projekt.Projekt;

        // The buildings of the first valuation subarea, where new buildings are added too.
        GEOwert.Projekt.Gebaude.Gebaude gebaeude = App.Projekt.Projekt.Information.Flurstuecke.lstBewertungsteilbereiche[0].Gebaeude;
        _GebäudeCollection = gebaeude.lstGebaeude;
        // Runs before the list is bound, so an unnamed first building already shows the default
        // residential-building label.
        DummyGebaeudeKorrektur();
        lstGebaeude.ItemsSource = _GebäudeCollection;

        _tbiKamera = new ToolbarItem { Text = Texte.FotoAufnehmen, IconImageSource = Icons.Kamera.Hell };
        _tbiKamera.Clicked += tbiKamera_Clicked;
        _tbiGallerie = new ToolbarItem { Text = Texte.GallerieTitel, IconImageSource = Icons.Gallerie.Hell };
        _tbiGallerie.Clicked += TbiGallerie_Clicked;
        _tbiSortierungStarten = new ToolbarItem { Text = "Sortieren", IconImageSource = Icons.DragDropIcon.Hell };
        _tbiSortierungStarten.Clicked += _tbiSortierungStarten_Clicked;
        // Only camera and sort are added here; the gallery button is added later by
        // CheckProjektFoto, once a project photo exists.
        ErstelleToolbarItems();

        Appearing += FrmProjekt_Appearing;
        base.BindingContextChanged += BindingContextChanged;
        // Every add, remove or move re-evaluates whether the sort button is enabled.
        _GebäudeCollection.CollectionChanged += ProjekteCollectionChanged;
        // Set last, after the BindingContextChanged handler is attached, so the sort button state
        // is also evaluated when the binding context is assigned here.
        BindingContext = gebaeude;
    }

    /// <summary>
    /// Only an exactly empty name is replaced. A null or whitespace name is left as it is, and an
    /// empty list is skipped.
    /// </summary>
    private void DummyGebaeudeKorrektur()
    {
        if (_GebäudeCollection.Count >= 1)
        {
            if (_GebäudeCollection.FirstOrDefault().Bezeichnung == "")
            {
                _GebäudeCollection.FirstOrDefault().Bezeichnung =
                    GEOwert.Konstanten.Texte.Instanz.Wohngebäude;
            }
        }
    }

    private void BindingContextChanged(object sender, EventArgs e)
    {
        SortierungAktualisierung();
    }

    private void ProjekteCollectionChanged(object sender, EventArgs e)
    {
        SortierungAktualisierung();
    }

    /// <summary>
    /// Enabled with at least one building, but the click handler still refuses to sort fewer than
    /// two.
    /// </summary>
    private void SortierungAktualisierung()
    {
        if (_GebäudeCollection.Count > 0)
        {
            _tbiSortierungStarten.IsEnabled = true;
        }
        else
        {
            _tbiSortierungStarten.IsEnabled = false;
        }
    }

    private void ErstelleToolbarItems()
    {
        this.ToolbarItems.Add(_tbiKamera);
        this.ToolbarItems.Add(_tbiSortierungStarten);
    }


    /// <summary>
    /// Recomputed on every appearing, so edits made on the building page show after returning.
    /// Buildings without a calculation or without a total count as zero: for example, 120 plus a
    /// missing value gives 120.
    /// </summary>
    private void FrmProjekt_Appearing(object sender, EventArgs e)
    {
        CheckProjektFoto();

#pragma warning disable CS8629 // Nullable-Wert beträchtlich
        lblWohnfläche.Text = string.Format("Gesamtfläche {0}",
            _GebäudeCollection.Sum(g => g.BerechnungWohnfläche?.GesamtFläche ?? decimal.Zero).AlsFlaecheMitEinheit());
#pragma warning restore CS8629 // Nullable-Wert beträchtlich
        letztesItemAnzeigen();

    }

    /// <summary>
    /// Uses the singular only for exactly one building, so zero reads "0 Einträge". It then scrolls
    /// to the last building, which is where a newly added building appears.
    /// </summary>
    private void letztesItemAnzeigen()
    {
        if (_GebäudeCollection.Count() == 1)
        {
            lblAnzahl.Text = $"{_GebäudeCollection.Count()} Eintrag";
        }
        else
        {
            lblAnzahl.Text = $"{_GebäudeCollection.Count()} Einträge";
        }

        if (_GebäudeCollection.Any())
        {
            lstGebaeude.ScrollTo(_GebäudeCollection.LastOrDefault(), ScrollToPosition.Start, true);
        }
    }

    /// <summary>
    /// Resetting SelectedItem after navigation lets the same building be tapped again; that reset
    /// raises this handler with a null item, which the null check ignores.
    /// </summary>
    private async void lstGebaeude_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (Sortieren.Sortierung == false)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            var r = new frmGebaude((GebaudeItem)e.SelectedItem);
            await Shell.Current.Navigation.PushAsync(r);
            lstGebaeude.SelectedItem = null;
        }
    }

    /// <summary>
    /// AddNeuesGebaude appends to the same collection the list shows, so the new building appears
    /// before it has a name. The entered text replaces the name only if it is not blank.
    /// </summary>
    private async void Button_Clicked(object sender, EventArgs e)
    {
        GEOwert.Projekt.Gebaude.GebaudeItem g = App.Projekt.Projekt.Information.Flurstuecke.lstBewertungsteilbereiche[0].Gebaeude.AddNeuesGebaude();

        string s = await App.SpracheZuText.GetSpracheZuText("Bezeichnung Gebäude");

        letztesItemAnzeigen();

        if (!string.IsNullOrWhiteSpace(s))
        {
            g.Bezeichnung = s;
        }

        App.Projekt.Projekt.DateiDirty();

        await Shell.Current.Navigation.PushAsync(new frmGebaude(g));
    }

    /// <summary>
    /// The CommandParameter is the building bound to the context-menu row. After removal, the
    /// appearing handler is called directly to refresh the area, count and photo, because the page
    /// does not reappear.
    /// </summary>
    private async void MenuItem_Clicked(object sender, EventArgs e)
    {
        GebaudeItem g = ((MenuItem)sender).CommandParameter as GebaudeItem;

        if (await DisplayAlert(string.Empty,
            string.Format("Gebäude '{0}' löschen?", g.Bezeichnung),
            "Ja, endgültig löschen", "Nein"))
        {
            _GebäudeCollection.Remove(g);
            App.Projekt.Projekt.DateiDirty();
            FrmProjekt_Appearing(this, e);
        }
    }

    /// <summary>
    /// Only the first photo folder is searched; if there is no folder, nothing on the page changes.
    /// Errors are logged and not rethrown, so a photo problem does not break the page.
    /// </summary>
    private void CheckProjektFoto()
    {
        try
        {
            if (App.Projekt.Projekt.Information.Fotodokumentation.lstMappen.Any())
            {
                var Projektfotos = App.Projekt.Projekt.Information.Fotodokumentation.lstMappen[0].lstFotos.Where(x => x.IstProjektFoto());
                if (Projektfotos.Any())
                {
                    int num = Projektfotos.Count();
                    lblErstesProjektFoto.Text = num == 1 ? "Projektfoto" : $"{num} Projektfotos";
                }

#pragma warning disable CS8600 // Nullable-Wert beträchtlich
                // Taking the last matching photo shows the newest one; null means there is no
                // project photo, so the image and the gallery button are removed.
                var pFoto = Projektfotos.LastOrDefault();
#pragma warning restore CS8600 // Nullable-Wert beträchtlich

                if (pFoto == null)
                {
                    imgMain.IsVisible = false;
                    lblErstesProjektFoto.IsVisible = false;

                    if (ToolbarItems.Contains(_tbiGallerie))
                    {
                        ToolbarItems.Remove(_tbiGallerie);
                    }
                }
                else
                {
                    // The lambda builds a fresh stream from the thumbnail bytes each time the
                    // image source is read.
                    imgMain.Source = ImageSource.FromStream(() => new MemoryStream(pFoto.Thumbnail));
                    imgMain.HeightRequest = 150;
                    imgMain.IsVisible = true;
                    lblErstesProjektFoto.IsVisible = true;

                    if (!ToolbarItems.Contains(_tbiGallerie))
                    {
                        ToolbarItems.Add(_tbiGallerie);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            GEOwert.Log.Standard.Error(ex, "CheckprojektFotos");
        }
    }

    /// <summary>
    /// One button toggles between starting and saving the order. With zero or one building, an
    /// alert is shown and sort mode is not entered.
    /// </summary>
    private async void _tbiSortierungStarten_Clicked(object sender, EventArgs e)
    {
        #region sortierung suchen
        if (_GebäudeCollection != null && _GebäudeCollection.Count <= 1)
        {
            await DisplayAlert("", "Es sind keine oder zu wenige Elemente vorhanden, um eine Sortierung durchzuführen.", "OK");
            return;
        }
        #endregion

        if (Sortieren.Sortierung == false)
        {
            #region starte sortierung
            // In sort mode the toolbar holds only this button, relabelled as save and without its
            // icon so the text is shown.
            this.ToolbarItems.Clear();
            _tbiSortierungStarten.Order = ToolbarItemOrder.Primary;
            _tbiSortierungStarten.IconImageSource = null;
            _tbiSortierungStarten.Text = "Sortierung speichern";
            this.ToolbarItems.Add(_tbiSortierungStarten);
            Sortieren.Sortierung = true;
            DeaktiviereAnsicht();
            #endregion
        }
        else
        {
            #region speichere sortierung
            // Restores the icon and the camera and sort buttons; the gallery button comes back
            // only when CheckProjektFoto runs again.
            this.ToolbarItems.Clear();
            _tbiSortierungStarten.IconImageSource = Icons.DragDropIcon.Hell;
            _tbiSortierungStarten.Order = ToolbarItemOrder.Primary;
            this.ErstelleToolbarItems();
            Sortieren.Sortierung = false;
            AktiviereAnsicht();
            #endregion
        }
    }

    /// <summary>
    /// The photo and its label are hidden only when an image was loaded, so AktiviereAnsicht never
    /// reveals an empty image.
    /// </summary>
    private void DeaktiviereAnsicht()
    {
        btnProjektNotizen.IsVisible = false;
        lblAnzahl.IsVisible = false;
        btnNeu.IsVisible = false;
        lblWohnfläche.IsVisible = false;
        if (imgMain.Source != null)
        {
            imgMain.IsVisible = false;
            lblErstesProjektFoto.IsVisible = false;
        }
    }

    private void AktiviereAnsicht()
    {
        btnProjektNotizen.IsVisible = true;
        lblAnzahl.IsVisible = true;
        btnNeu.IsVisible = true;
        lblWohnfläche.IsVisible = true;
        if (imgMain.Source != null)
        {
            imgMain.IsVisible = true;
            lblErstesProjektFoto.IsVisible = true;
        }

        HauptgebaeudeFestlegen();
    }

    /// <summary>
    /// Position decides the main building: index 0 becomes true and every other index false.
    /// </summary>
    private void HauptgebaeudeFestlegen()
    {
        for (int i = 0; i < _GebäudeCollection.Count; i++)
        {
            if (i == 0)
            {
                _GebäudeCollection[i].Hauptgebaude = true;
            }
            else
            {
                _GebäudeCollection[i].Hauptgebaude = false;
            }
        }
    }

    /// <summary>
    /// The photo is stored with the project-photo id, then the thumbnail, label and gallery button
    /// are refreshed.
    /// </summary>
    private async void tbiKamera_Clicked(object sender, EventArgs e)
    {
        await Kamera.Current.Value.TakePhotoAsync(GEOwert.Projekt.Fotodokumentation.FotoItem.GuidProjektFoto);
        CheckProjektFoto();
    }

    private async void TbiGallerie_Clicked(object sender, EventArgs e)
    {
        await new frmGallerie(GEOwert.Projekt.Fotodokumentation.FotoItem.GuidProjektFoto).ShowDialogAsync();
        CheckProjektFoto();
    }

    private async void btnProjektNotizen_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new frmNotizen("Erläuterung zum Gutachten", App.Projekt.Projekt.Information.BegrüdnungGutachten));
    }

    /// <summary>
    /// The payload is the building bound to the gesture's parent view, stored under the "gebaeude"
    /// key that OnDrop reads.
    /// </summary>
    private void OnDragStarting(object sender, DragStartingEventArgs e)
    {
        if (sender is not DragGestureRecognizer dragGesture)
        {
            return;
        }

        GebaudeItem? g = (dragGesture.Parent as View)?.BindingContext as GebaudeItem;
        if (g != null)
        {
            e.Data.Properties["gebaeude"] = g;
        }
    }

    /// <summary>
    /// Moves the dragged building to the target's index. For example, with A,B,C and A dropped on
    /// C, oldIndex 0 and newIndex 2 give B,C,A. Dropping a building on itself does nothing.
    /// </summary>
    private void OnDrop(object sender, DropEventArgs e)
    {
        if (sender is not DropGestureRecognizer dropGesture)
        {
            return;
        }

        GebaudeItem? dragged = e.Data.Properties["gebaeude"] as GebaudeItem;
        GebaudeItem? dragOnto = (dropGesture.Parent as View)?.BindingContext as GebaudeItem;

        if (dragged != null && dragOnto != null && dragged != dragOnto)
        {
            var collection = _GebäudeCollection;
            int oldIndex = collection.IndexOf(dragged);
            int newIndex = collection.IndexOf(dragOnto);

            // Move item
            collection.Move(oldIndex, newIndex);
            App.Projekt.Projekt.DateiDirty();

            // Update views
            lstGebaeude.ItemsSource = null;
            lstGebaeude.ItemsSource = collection;
        }
    }
}
