/*
 * Shows one building's floors (the Geschoss items in BerechnungWohnfläche.Projekte) and lets the
 * user open, add, delete and reorder them. The floor total becomes the building's Wohnfläche. The
 * constructor binds the list and subscribes to PropertyChanged on both the building and its area
 * calculation, so each change marks the project file dirty. OnAppearing refreshes the count label,
 * scrolls to the last floor and recomputes the total; deleting a floor runs it again. A toolbar
 * item toggles a sort mode, kept in Sortieren.Sortierung, in which taps don't navigate, the
 * summary and add button are hidden, and drag-and-drop moves floors.
 */
using DevExpress.XamarinForms.Editors;
using GEOwert;
using GEOwert.Projekt.Gebaude;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOWertWF.Klassen.Konstanten;
using GEOWertWF.Views.Notizen;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class frmGebaude : ContentPageAutoSave
{
    /// <summary>
    /// One toolbar item serves both modes; the click handler swaps its text and icon instead of
    /// creating new items.
    /// </summary>
    private ToolbarItem _tbiSortierungStarten;
    private GebaudeItem _GebaeudeItem;

    public frmGebaude(GebaudeItem gebaudeItem)
    {
        InitializeComponent();
        _GebaeudeItem = gebaudeItem;
        // Sortieren must exist before any ItemSelected event, because that handler reads
        // Sortierung.
        Sortieren = new clsSortierung();

        _tbiSortierungStarten = new ToolbarItem { Text = "Sortieren", IconImageSource = Icons.DragDropIcon.Hell };
        _tbiSortierungStarten.Clicked += _tbiSortierungStarten_Clicked;
        ErstelleToolbar();

        // The list view shows the same collection that the add, delete and drop handlers change,
        // so their changes need no copy step.
        lstGeschosse.ItemsSource = _GebaeudeItem.BerechnungWohnfläche.Projekte;
        _GebaeudeItem.PropertyChanged += gebaude_PropertyChanged;
        _GebaeudeItem.BerechnungWohnfläche.PropertyChanged += B_PropertyChanged;
        BindingContext = _GebaeudeItem;
    }

    public void ErstelleToolbar()
    {
        ToolbarItems.Add(_tbiSortierungStarten);
    }

    protected override void OnAppearing()
    {
        letztesItemAnzeigen();
        BeschreibeFlächen();
    }

    private void BeschreibeFlächen()
    {
        var liste = _GebaeudeItem.BerechnungWohnfläche.Projekte;
        // A null or empty list returns early, leaving the label text and Wohnfläche as they were.
        if (liste == null || liste.Count == 0)
        {
            return;
        }

        // For example, floors of 80 and 65.5 give 145.5, which is shown with its unit and stored
        // as the building's Wohnfläche.
        var flaeche = liste.Sum(g => g.GesamtFläche);


        lblZusammenfassung.Text = $"Gesamtfläche {flaeche.AlsFlaecheMitEinheit()}";
        _GebaeudeItem.Wohnfläche = flaeche;
    }


    private void gebaude_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        App.Projekt.Projekt.DateiDirty();
    }


    private async void btnBezeichnungsasuwahl_Clicked(object sender, EventArgs e)
    {
        var sprache = await App.SpracheZuText.GetSpracheZuText("Bezeichnung Gebäude");
        if (!string.IsNullOrWhiteSpace(sprache))
        {
            ((GebaudeItem)BindingContext).Bezeichnung = sprache;
        }
    }

    public clsSortierung Sortieren { set; get; }

    private async void lstGeschosse_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // While sorting, taps are ignored so dragging a row does not open the floor.
        if (!Sortieren.Sortierung)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            var auswahl = (Geschoss)e.SelectedItem;

            await Shell.Current.Navigation.PushAsync(new frmGeschoss(auswahl));
            // Clearing the selection lets the same floor be tapped again; it raises ItemSelected
            // once more with a null item, which the check above returns on.
            lstGeschosse.SelectedItem = null;
        }
    }

    private void B_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        App.Projekt.Projekt.DateiDirty();
    }

    private void letztesItemAnzeigen()
    {
        // Exactly one floor gives "1 Eintrag"; zero or several, e.g. 3, give "3 Einträge".
        if (_GebaeudeItem.BerechnungWohnfläche.Projekte.Count() == 1)
        {
            lblAnzahl.Text = $"{_GebaeudeItem.BerechnungWohnfläche.Projekte.Count()} Eintrag";
        }
        else
        {
            lblAnzahl.Text = $"{_GebaeudeItem.BerechnungWohnfläche.Projekte.Count()} Einträge";
        }

        if (_GebaeudeItem.BerechnungWohnfläche.Projekte.Any())
        {
            // Scrolling to the last floor keeps a newly added one in view.
            lstGeschosse.ScrollTo(_GebaeudeItem.BerechnungWohnfläche.Projekte.LastOrDefault(), ScrollToPosition.Start, true);
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // The count and scroll are refreshed right away, before the prompt for a name; a blank
        // answer keeps the default name.
        var neu = _GebaeudeItem.BerechnungWohnfläche.NeuesProjekt(false);
        letztesItemAnzeigen();

        var sprache = await App.SpracheZuText.GetSpracheZuText("Bezeichnung Geschoss");
        if (!string.IsNullOrWhiteSpace(sprache))
        {
            neu.Bezeichnung = sprache;
        }

        App.Projekt.Projekt.DateiDirty();
        await Shell.Current.Navigation.PushAsync(new frmGeschoss(neu));
    }

    private async void MenuItem_Clicked(object sender, EventArgs e)
    {
        var mi = (MenuItem)sender;
        // The context menu's CommandParameter carries the floor of the row it was opened on.
        var ol = mi.CommandParameter as Geschoss;

        if (await DisplayAlert(string.Empty, $"Geschoss '{ol.Bezeichnung}' löschen?", "Ja, endgültig löschen", "Nein"))
        {
            _GebaeudeItem.BerechnungWohnfläche.Projekte.Remove(ol);
            App.Projekt.Projekt.DateiDirty();
            // Count, total and the building's living area follow the removal.
            OnAppearing();
        }
    }

    private async void _tbiSortierungStarten_Clicked(object sender, EventArgs e)
    {
        // With fewer than two floors there is nothing to reorder, so only a message is shown and
        // the mode stays unchanged.
        if (_GebaeudeItem.BerechnungWohnfläche.Projekte.Count <= 1)
        {
            await DisplayAlert("", "Es sind keine oder zu wenige Elemente vorhanden, um eine Sortierung durchzuführen.", "OK");
        }
        else
        {
            if (!Sortieren.Sortierung)
            {
                // The item is removed and added again so the toolbar shows its new text and icon.
                ToolbarItems.Clear();
                _tbiSortierungStarten.Order = ToolbarItemOrder.Primary;
                _tbiSortierungStarten.IconImageSource = null;
                _tbiSortierungStarten.Text = "Sortierung Speichern";
                ToolbarItems.Add(_tbiSortierungStarten);
                Sortieren.Sortierung = true;

                DeaktiviereAnsicht();
            }
            else
            {
                ToolbarItems.Clear();
                _tbiSortierungStarten.Order = ToolbarItemOrder.Primary;
                _tbiSortierungStarten.IconImageSource = Klassen.Konstanten.Icons.DragDropIcon.Hell;
                ToolbarItems.Add(_tbiSortierungStarten);
                Sortieren.Sortierung = false;

                AktiviereAnsicht();
            }
        }
    }

    private void OnDragStarting(object sender, DragStartingEventArgs e)
    {
        // Find the data item that is starting the drag
        DragGestureRecognizer recognizer = sender as DragGestureRecognizer;
        if (recognizer == null)
        {
            return;
        }

        // The floor comes from the binding context of the view the recognizer is attached to, i.e.
        // the dragged row.
        Geschoss handler = ((recognizer.Parent as View)?.BindingContext as Geschoss);

        if (handler != null)
        {
            // Store the data in the drag event
            e.Data.Properties["geschoss"] = handler;
        }
    }

    private void OnDrop(object sender, DropEventArgs e)
    {
        //Kein DropRecognizer
        DropGestureRecognizer recognizer = sender as DropGestureRecognizer;
        if (recognizer == null)
        {
            return;
        }

        // The dragged floor is read under the "geschoss" key that OnDragStarting stored.
        Geschoss mieteinheitVon = e.Data.Properties["geschoss"] as Geschoss;
        Geschoss mieteinheitNach = ((recognizer.Parent as View)?.BindingContext as Geschoss);

        // Dropping a floor onto itself, or onto a row without a floor, changes nothing.
        if (mieteinheitVon != null && mieteinheitNach != null && mieteinheitVon != mieteinheitNach)
        {
            var liste = mieteinheitVon.Parent.Projekte;

            var meVon = liste.IndexOf(mieteinheitVon);
            var meNach = liste.IndexOf(mieteinheitNach);

            // Move takes the dragged floor out and inserts it at the target's index: dragging A
            // onto C in [A, B, C] gives [B, C, A].
            liste.Move(meVon, meNach);
            App.Projekt.Projekt.DateiDirty();

            // Clearing and resetting ItemsSource makes the list view rebuild its rows in the new
            // order.
            lstGeschosse.ItemsSource = null;
            lstGeschosse.ItemsSource = liste;
        }
    }

    private void AktiviereAnsicht()
    {
        lblAnzahl.IsVisible = true;
        lblZusammenfassung.IsVisible = true;
        btnNeu.IsVisible = true;
    }

    private void DeaktiviereAnsicht()
    {
        lblAnzahl.IsVisible = false;
        lblZusammenfassung.IsVisible = false;
        btnNeu.IsVisible = false;
    }

    private async void btnGebäudeNotizen_Clicked(object sender, EventArgs e)
    {
       // The notes page gets the building's notes object along with a heading.
       await Navigation.PushAsync(new frmNotizen("Erläuterung zum Gebäude", _GebaeudeItem.GebaudeNotizen));
    }
}
