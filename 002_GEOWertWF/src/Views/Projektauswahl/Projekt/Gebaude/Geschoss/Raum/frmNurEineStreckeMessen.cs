/*
 * Collects repeated distance or angle readings from the measuring device behind App.Disto, then
 * writes their mean back into the GsDistoEntry it was opened for. The constructor picks the title,
 * unit and icon from ArtDerMessung and builds the layout. Each reading is added to lstWerte on the
 * main thread, and each change to that collection recomputes the large label. The device event is
 * subscribed in OnAppearing and removed in OnDisappearing. Pressing Übernehmen writes the mean
 * into the entry, sends Completed, and pops the page.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;
using IXRITRA.XF.Controls;
using GEOWertWF.Klassen;
using GEOWertWF.Klassen.Konstanten;
using GEOWertWF.Klassen.Leica.Disto;

namespace GEOWertWF.Views.Projektauswahl.Projekt.Gebaude.Geschoss.Raum
{
    internal class frmNurEineStreckeMessen : GsStandardContentPage
    {
        private Label lblGemittelteStrecke;
        private Button btnÜbernehmen;
        private ListView lstEinzelwerte;

        /// <summary>
        /// Unit suffix for the label and for every StreckenMessung. The constructor sets it to " m"
        /// or " °".
        /// </summary>
        private string Einheit { get; set; } = " m";
        private GsDistoEntry Eingabe;
        private GsDistoEntry.eArtDerMessung ArtDerMessung;

        /// <summary>
        /// Holds the single readings and is the ListView's source. Every Add raises
        /// CollectionChanged, and that handler refreshes the mean label.
        /// </summary>
        private ObservableCollection<StreckenMessung> lstWerte = new ObservableCollection<StreckenMessung>();

        public frmNurEineStreckeMessen(GsDistoEntry Eingabe, GsDistoEntry.eArtDerMessung ArtDerMessung)
        {
            this.Eingabe = Eingabe;
            this.ArtDerMessung = ArtDerMessung;

            // Höhe, StreckeA and StreckeB count as distances, and every other kind gets the angle
            // title and unit. OnAppearing and OnDisappearing repeat the same three-way test to
            // pick the device event, so all three checks must stay in step.
            if (ArtDerMessung == GsDistoEntry.eArtDerMessung.Höhe || ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeA || ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeB)
            {
                Einheit = " m";
                Title = "Strecke messen";
            }
            else
            {
                Title = "Winkel messen";
                Einheit = " °";
            }

            StartColor = Farben.BlaueFarbeHell;
            EndColor = Farben.BlaueFarbeDunkel;

            StackLayout Content = new StackLayout
            {
                Margin = new Thickness(0, 50, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            Image imgIcon = new Image
            {
                HeightRequest = 150,
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
            };

            // There is no default case, so a kind other than these four leaves the icon without a
            // source.
            switch (ArtDerMessung)
            {
                case GsDistoEntry.eArtDerMessung.Höhe:
                    imgIcon.Source = Icons.DrempelGroß.Höhe;
                    break;
                case GsDistoEntry.eArtDerMessung.StreckeA:
                    imgIcon.Source = Icons.DrempelGroß.LängeA;
                    break;
                case GsDistoEntry.eArtDerMessung.StreckeB:
                    imgIcon.Source = Icons.DrempelGroß.LängeB;
                    break;
                case GsDistoEntry.eArtDerMessung.Winkel:
                    imgIcon.Source = Icons.DrempelGroß.Winkel;
                    break;
            }
            Content.Children.Add(imgIcon);

            StackLayout slStrecke = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            lblGemittelteStrecke = new Label
            {
                Text = 0.ToString("N2") + Einheit,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 70,
                TextColor = Color.White,
                Margin = new Thickness(0, 50, 0, 0)
            };
            slStrecke.Children.Add(lblGemittelteStrecke);

            Content.Children.Add(slStrecke);

            base.Content = Content;

            Eingabe.Unfocus();

            lstEinzelwerte = new ListView
            {
                Margin = new Thickness(20, 50, 20, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ItemsSource = lstWerte,
                ItemTemplate = new DataTemplate(() =>
                {
                    ImageCell imgTmp = new ImageCell
                    {
                        ImageSource = Icons.Distanz.Hell,
                        Height = 20,
                        TextColor = Color.White
                    };
                    imgTmp.SetBinding(ImageCell.TextProperty, "Formatiert");
                    return imgTmp;
                })
            };
            lstEinzelwerte.ItemSelected += LstEinzelwerte_ItemSelected;
            lstWerte.CollectionChanged += LstWerte_CollectionChanged;

            Content.Children.Add(lstEinzelwerte);

            btnÜbernehmen = new Button
            {
                BackgroundColor = Color.Transparent,
                Text = "Übernehmen",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End,
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                Margin = new Thickness(10, 0, 10, 50)
            };
            Content.Children.Add(btnÜbernehmen);

            btnÜbernehmen.Clicked += BtnÜbernehmen_Clicked;
        }

        private void LstEinzelwerte_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the selection at once, so tapping a reading leaves no row highlighted.
            lstEinzelwerte.SelectedItem = null;
        }

        private async void BtnÜbernehmen_Clicked(object sender, EventArgs e)
        {
            // Writes the plain mean without unit. For example, readings 2.50 and 2.54 give 5.04 /
            // 2 = 2.52, written as "2.52". With no readings, the entry gets zero formatted the
            // same way.
            if (lstWerte.Any())
            {
                Eingabe.Text = (lstWerte.Sum(x => x.Value) / lstWerte.Count).ToString("N2");
            }
            else
            {
                Eingabe.Text = 0.ToString("N2");
            }
            // The value is written and confirmed (Completed stores it in the line) before popping,
            // so it is already in place when the calling page reappears.
            Eingabe.SendCompleted();
            await Shell.Current.Navigation.PopAsync();
        }

        private void LstWerte_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            string strTmp;
            if (lstWerte.Any())
            {
                if (lstWerte.Count == 1)
                {
                    // With one reading the mean is that reading, shown as is. From two readings
                    // on, a "⌀" prefix marks the text as an average, e.g. "⌀2.52 m".
                    strTmp = (lstWerte.Sum(x => x.Value) / lstWerte.Count).ToString("N2") + Einheit;
                }
                else
                {
                    strTmp = "⌀" + (lstWerte.Sum(x => x.Value) / lstWerte.Count).ToString("N2") + Einheit;
                }
            }
            else
            {
                strTmp = 0.ToString("N2") + Einheit;
            }
            // The label text is set through the entry's dispatcher on the main thread.
            Eingabe.Dispatcher.BeginInvokeOnMainThread(delegate
            {
                lblGemittelteStrecke.Text = strTmp;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (ArtDerMessung == GsDistoEntry.eArtDerMessung.Höhe || ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeA || ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeB)
            {
                // One handler serves both device events, so the list only ever holds the kind of
                // reading that matches this page. The subscription exists only while the page is
                // shown.
                App.Disto.DistanzEmpfangen += Disto_DistanzEmpfangen;
            }
            else
            {
                App.Disto.WinkelEmpfangen += Disto_DistanzEmpfangen;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (ArtDerMessung == GsDistoEntry.eArtDerMessung.Höhe || ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeA || ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeB)
            {
                // Mirrors the subscription in OnAppearing. Without it, readings arriving after the
                // page has gone would still beep and be added to this list.
                App.Disto.DistanzEmpfangen -= Disto_DistanzEmpfangen;
            }
            else
            {
                App.Disto.WinkelEmpfangen -= Disto_DistanzEmpfangen;
            }
        }

        private void Disto_DistanzEmpfangen(object sender, DistValueEventHandler e)
        {
            // Beeps for each received value. The Add is marshalled to the main thread because
            // lstWerte drives the ListView and, through CollectionChanged, the label.
            Beeper.Beep();
            Eingabe.Dispatcher.BeginInvokeOnMainThread(delegate
            {
                lstWerte.Add(new StreckenMessung(e.value, Einheit));
            });
        }

        private class StreckenMessung
        {
            public float Value { get; set; }
            public string Einheit { get; }
            public string Formatiert
            {
                // Uses Value.ToString() without "N2", so list rows show the raw float while the
                // label shows two decimals.
                get { return Value.ToString() + Einheit; }
            }
            /// <summary>
            /// Leaves Einheit null. Formatiert then shows the bare number, because concatenating a
            /// null string adds nothing.
            /// </summary>
            public StreckenMessung() { }
            public StreckenMessung(float Value, string Einheit)
            {
                this.Einheit = Einheit;
                this.Value = Value;
            }
        }
    }
}
