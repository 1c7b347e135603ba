/*
 * Edits one floor (Geschoss) and the list of its rooms (Berechnung items): it shows the total area
 * and room count, opens a room page on selection, creates rooms from optional speech input,
 * deletes rooms together with their photos, and reorders rooms by drag and drop while a sort mode
 * is active. Changes to the floor, to an opened room, to the list order or to the list contents
 * mark the project file dirty. The constructor that takes a Geschoss sets the BindingContext,
 * Sortieren and the toolbar item that the event handlers below depend on.
 */
using GEOwert;
using GEOwert.Projekt;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOwert.Projekt.Spracherkennung;
using GEOWertWF.Klassen;
using Konstanten = GEOWertWF.Klassen.Konstanten;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmGeschoss : ContentPageAutoSave
    {
        public frmGeschoss()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chained this() runs InitializeComponent first, so the XAML controls exist;
        /// BeschreibeFlächen reads BindingContext and therefore has to run after the floor has been
        /// bound.
        /// </summary>
        public frmGeschoss(Geschoss geschoss) : this()
        {
            Sortieren = new clsSortierung();

            _tbiSortierungStarten = new ToolbarItem { Text = "Sortieren", IconImageSource = Konstanten.Icons.DragDropIcon.Hell };
            _tbiSortierungStarten.Clicked += _tbiSortierungStarten_Clicked;
            ErstelleToolbar();

            geschoss.PropertyChanged += Geschoss_PropertyChanged;
            BindingContext = geschoss;
            BeschreibeFlächen();
        }

        /// <summary>
        /// One toolbar item serves as a toggle: it starts the sort mode and, with changed text,
        /// ends it.
        /// </summary>
        ToolbarItem _tbiSortierungStarten;
        public void ErstelleToolbar()
        {          
            ToolbarItems.Add(_tbiSortierungStarten);
        }

        /// <summary>
        /// Runs every time the page is shown, including on the return from a room page, so the
        /// count and scroll position reflect rooms that were added or removed.
        /// </summary>
        protected override void OnAppearing()        
        {
            letztesItemAnzeigen();
        }

        #region BeschreibeFlächen

        private void BeschreibeFlächen()
        {
            var GEO = (Geschoss)BindingContext;
            lblZusammenfassung.Text = string.Format("Gesamtfläche {0}", GEO.GesamtFläche.AlsFlaecheMitEinheit());
        }
       
        #endregion BeschreibeFlächen

        #region Sortierung

        public clsSortierung Sortieren { get; set; }

       
        /// <summary>
        /// The summary label is rebuilt only when the total area changes, but any property change
        /// on the floor marks the file dirty.
        /// </summary>
        private void Geschoss_PropertyChanged(object sender, PropertyChangedEventArgs e)       
        {
            if (e.PropertyName == nameof(Geschoss.GesamtFläche))
            {
                BeschreibeFlächen();
            }
            App.Projekt.Projekt.DateiDirty();
        }

        #endregion Sortierung

        #region Listview

        /// <summary>
        /// While sort mode is on, taps are ignored so that dragging does not open rooms. Setting
        /// SelectedItem to null raises this event again with a null item, and the early return
        /// handles that case.
        /// </summary>
        private void lstRäume_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!Sortieren.Sortierung)
            {
                if (e.SelectedItem == null) return;

                var B = (Berechnung)e.SelectedItem;
                // Edits made in the opened room then mark the project file dirty.
                B.PropertyChanged += B_PropertyChanged;
                RaumÖffnen(B);
                lstRäume.SelectedItem = null;
            }
        }

        private void B_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            App.Projekt.Projekt.DateiDirty();
        }

        private async void RaumÖffnen(Berechnung b)
        {
            // The room page gets this page and the floor's name along with the room.
            var NP = new frmRaum(this, (Berechnung)b, ((Geschoss)BindingContext).Bezeichnung);
            
            await Shell.Current.Navigation.PushAsync(NP);
        }

        #endregion Listview

        #region Bezeichnungsauswahl

        private async void btnBezeichnungsasuwahl_Clicked(object sender, EventArgs e)
        {
            // An empty or whitespace-only recognition result leaves the name unchanged.
            var B = await App.SpracheZuText.GetSpracheZuText("Bezeichnung Geschoss/Mieteinheit");
            if (!string.IsNullOrWhiteSpace(B))
            {
                ((Geschoss)BindingContext).Bezeichnung = B;
                ((Geschoss)BindingContext).FotobezeichnungenAngleichen();
            }
        }

        #endregion Bezeichnungsauswahl

        #region Neuen Raum anlegen

        private void letztesItemAnzeigen()
        {
            Geschoss GEO = BindingContext as Geschoss;

            // A single room gives "1 Raum"; zero or several give, for example, "0 Räume" or "3
            // Räume".
            if (GEO.Berechnungen.Count() == 1)
            {
                lblAnzahl.Text = $"{GEO.Berechnungen.Count()} Raum";
            }
            else
            {
                lblAnzahl.Text = $"{GEO.Berechnungen.Count()} Räume";
            }

            if (GEO.Berechnungen.Any())
            {
                // Scrolls so the last room is at the top; an empty list skips the scroll.
                lstRäume.ScrollTo(GEO.Berechnungen.LastOrDefault(),position: ScrollToPosition.Start,animated: true);
            }
        }

        /// <summary>
        /// Adds a room through the floor, refreshes the count and scroll position, and, when
        /// MitSprache is set, names the room and possibly measures it from speech. The room page
        /// opens unless the speech result could be applied as measurements.
        /// </summary>
        public async Task NEU(bool MitSprache)
        {            
            var RaumAutomatischÖffnen = true;

            var NEUBerechnung = ((Geschoss)BindingContext).NeueBerechnung();
            letztesItemAnzeigen();

            if (MitSprache)
            {
                var B = await App.SpracheZuText.GetSpracheZuText($"Bezeichnung für {NEUBerechnung.Bezeichnung}");
                if (!string.IsNullOrWhiteSpace(B))
                {
                    string Bez = "";
                    string Ang = "";

                    // Characters before the first digit go to Ang, the name part. From the first
                    // digit on, every character goes to Bez, the measurement part. For "Küche 3,5
                    // mal 4", Ang is "Küche " and Bez is "3,5 mal 4".
                    foreach (var item in B)
                    {
                        if (char.IsDigit(item) || Bez.Length >= 1)
                        {
                            Bez += item;
                        }
                        else
                        {
                            Ang += item;
                        }
                    }

                    var S = new BerechnungsSpracherkennung(Bez);
                    // Only when the measurement part is recognised as valid and a name part exists
                    // does the room get the trimmed name and the parsed values in its last
                    // calculation entry; otherwise the whole spoken text becomes the name.
                    if (S.Gültig && Ang.Length > 0)
                    {
                        NEUBerechnung.Bezeichnung = Ang.Trim();
                        NEUBerechnung.CheckNeuEingabe();
                        NEUBerechnung.lstBerechnungsAnsätze.Last().UpdatePerSprachString(S);
                        RaumAutomatischÖffnen = false;
                    }
                    else
                    {
                        NEUBerechnung.Bezeichnung = B;
                    }
                }
            }

            App.Projekt.Projekt.DateiDirty();

            // True when speech was not used, gave nothing, or could not be parsed into
            // measurements.
            if (RaumAutomatischÖffnen)
            {
                RaumÖffnen(NEUBerechnung);
            }
        }

        #endregion Neuen Raum anlegen

        #region Button funktionen

        /// <summary>
        /// The new-room button always asks for speech input.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await NEU(true);

        }

        private async void MenuItem_Clicked(object sender, EventArgs e)
        {
            // The menu item's CommandParameter carries the room of the row it was invoked on.
            var Berechnung = ((MenuItem)sender).CommandParameter as Berechnung;
            var Antwort = await DisplayAlert(string.Empty, $"Raum '{Berechnung.Bezeichnung}' löschen?", "Ja, endgültig löschen", "Nein");
            if (Antwort)
            {
                // Photos are matched to the room by its name; they go first, while the room is still
                // in the list, so the photo counts of floor and building follow.
                App.Projekt.Projekt.Information.Fotodokumentation.löscheAlleFotosFürRaum(Berechnung.Bezeichnung);
                ((Geschoss)BindingContext).Berechnungen.Remove(Berechnung);
                // The count label is refreshed after removal so it matches the shorter list.
                App.Projekt.Projekt.DateiDirty();
                letztesItemAnzeigen();

            }
        }

        #endregion Button funktionen       

        /// <summary>
        /// Leaving the name entry brings the photo names back in line with the current floor name.
        /// </summary>
        private void GsEntryBox_Unfocused(object sender, FocusEventArgs e)
        {
            ((Geschoss)BindingContext).FotobezeichnungenAngleichen();
        }

        /// <summary>
        /// Fewer than two rooms shows a message and leaves the mode unchanged. Entering sort mode
        /// rebuilds the toolbar with the text "Sortierung Speichern" and no icon, and hides the
        /// header controls. Leaving restores the icon and shows the controls again.
        /// </summary>
        private async void _tbiSortierungStarten_Clicked(object sender, EventArgs e)
        {
            if (((Geschoss)BindingContext).Berechnungen.Count <= 1)
            {
                DisplayAlert("", "Es sind keine oder zu wenige Elemente vorhanden, um eine Sortierung durchzuführen.", "OK");
                return;
            }

            if (Sortieren.Sortierung == false)
            {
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
                _tbiSortierungStarten.IconImageSource = Konstanten.Icons.DragDropIcon.Hell; 
                ToolbarItems.Add(_tbiSortierungStarten);
                Sortieren.Sortierung = false;

                AktiviereAnsicht();
            }
        }

        /// <summary>
        /// Stores the dragged row's room under the key "raum", which OnDrop reads back.
        /// </summary>
        private void OnDragStarting(object sender, DragStartingEventArgs e)
        {
            var dragged = sender as DragGestureRecognizer;
            if (dragged == null) return;

             var item = (dragged.Parent as View)?.BindingContext as Berechnung;
            if (item != null)
            {
                e.Data.Properties["raum"] = item;
            }
        }

        /// <summary>
        /// Moves the dragged room to the position of the room it was dropped on, inside the
        /// source's parent floor list. With rooms A, B, C, dropping A on C moves index 0 to 2 and
        /// gives B, C, A. A drop onto the same room does nothing.
        /// </summary>
        private void OnDrop(object sender, DropEventArgs e)
        {
            var dropTarget = sender as DropGestureRecognizer;
            if (dropTarget == null) return;

            var sourceM = e.Data.Properties["raum"] as Berechnung;
            var targetItem = (dropTarget.Parent as View)?.BindingContext as Berechnung;

            if (sourceM != null && targetItem != null && sourceM != targetItem)
            {
                var raumListe = sourceM.Parent.Berechnungen;

                int sourceIndex = raumListe.IndexOf(sourceM);
                int targetIndex = raumListe.IndexOf(targetItem);

                raumListe.Move(sourceIndex, targetIndex);
                App.Projekt.Projekt.DateiDirty();

                // Clearing and reassigning ItemsSource makes the list redraw in the new order.
                lstRäume.ItemsSource = null; 
                lstRäume.ItemsSource = raumListe; 
            }
        }

        /// <summary>
        /// Shows the header controls again that DeaktiviereAnsicht hid for sort mode.
        /// </summary>
        private void AktiviereAnsicht()
        {
            lblAnzahl.IsVisible = true;
            lblZusammenfassung.IsVisible = true;
            btnBezeichnungsasuwahl.IsVisible = true;
            btnNeuerRaum.IsVisible = true;
            txtBezeichnung.IsVisible = true;
        }

        /// <summary>
        /// Hides the count, summary, name entry, speech button and new-room button, so only the
        /// list can be used while sorting.
        /// </summary>
        private void DeaktiviereAnsicht()
        {
            lblAnzahl.IsVisible = false;
            lblZusammenfassung.IsVisible = false;
            btnBezeichnungsasuwahl.IsVisible = false;
            btnNeuerRaum.IsVisible = false;
            txtBezeichnung.IsVisible = false;
        }

    }
}
