/*
 * Builds the app's flyout shell, whose header is a two-column grid with the logo across both
 * columns and a settings icon at the top right. Both images share one tap handler, which closes
 * the flyout and pushes the settings page. The backdrop and background come from the app's
 * constants.
 */
using JallaTia.Data.Extensions;
using Xamarin.Forms;
using GEOWertWF.Klassen;
using Konstanten = GEOWertWF.Klassen.Konstanten;
using GEOWertWF.Klassen.Extensions;
using GEOWertWF.Views;
using GEOWertWF.Views.Einstellungen;
using System;

namespace GEOWertWF
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {

            InitializeComponent();

            FlyoutBehavior = FlyoutBehavior.Flyout;

            // One recognizer is attached to both header images, so tapping the logo or the icon
            // opens the settings page.
            var tap = new TapGestureRecognizer();
            tap.Tapped += T_Tapped;

            FlyoutHeaderTemplate = new DataTemplate(() =>
            {
                // Star widths 4:1, so on a header 300 wide the logo spans all 300 and the icon
                // sits in the rightmost 60, top-aligned with a 10-unit margin.
                return new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(){ Width = new GridLength(4,GridUnitType.Star) },
                        new ColumnDefinition(){ Width = new GridLength(1,GridUnitType.Star) },
                    },
                    BackgroundColor = Konstanten.Farben.DetailColor,
                    HeightRequest = 200,
                    Children =
                        {
                            new Image()
                            {
                                // Fills the 200-high header, cropping the logo where the aspect
                                // ratios differ.
                                Aspect = Aspect.AspectFill,
                                Source = "gw_splash_logo",
                                Opacity = 1,
                                GestureRecognizers = { tap}
                            },
                            new Image(){
                                Source = Konstanten.Icons.Einstellungen.Hell,
                                VerticalOptions = LayoutOptions.Start,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Margin = new Thickness(0,10,10,0),
                                GestureRecognizers = { tap}
                            }
                        }
                }.Do(auto => Grid.SetColumn(auto.Children[0],0))
                 .Do(auto => Grid.SetColumnSpan(auto.Children[0],2))
                 .Do(auto => Grid.SetColumn(auto.Children[1],1));
            });
            FlyoutBackdrop = Konstanten.Farben.Verläufe.AkzentFarbeVerlauf;
            FlyoutBackground = Konstanten.Farben.ContentPageBackground.GetBrush();
        }

        private async void T_Tapped(object sender, EventArgs e)
        {
            // The flyout is closed first so the settings page does not open behind the open menu.
            AppShell.Current.FlyoutIsPresented = false;
            await Navigation.PushAsync(new frmEinstellungen());
        }
    }
}
