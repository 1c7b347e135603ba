/*
 * Fills the last entry of BerechnungsAnsatz.Drempel from readings of a Leica Disto device and
 * shows the next value to measure. Distances go first into Höhe (only while checkMitHöhe is
 * checked), then into Länge. An angle then goes into Winkel, after which Neu appends an empty
 * entry so the next reading starts a new one. CheckAnleitung sets the instruction label and image
 * from whichever value of the last entry is still zero. WinkelBlock links the distance and angle
 * handlers, whose Disto subscriptions exist only between OnAppearing and OnDisappearing.
 */
using IXRITRA.XF.Forms;
using GEOwert;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOWertWF.Klassen;
using GEOWertWF.Klassen.Konstanten;
using System;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDrempelEingabe : GsDistoContentPage
    {
        /// <summary>
        /// Created in code rather than XAML, and shown only while App.Disto reports no connection.
        /// </summary>
        private IXRITRA.XF.Controls.GsFloatingActionButtonExtended btnDistoSuchen;
        private decimal StandardWinkel;
        private BerechnungsAnsatz BerechnungsAnsatz;
        private bool WinkelBlock;
        private Converter.NumericToString con = new Converter.NumericToString();
        private static string TITEL = "Drempeldefinition";
        public frmDrempelEingabe(BerechnungsAnsatz BerechnungsAnsatz)
        {
            InitializeComponent();
            this.BerechnungsAnsatz = BerechnungsAnsatz;

            #region Disto

            btnDistoSuchen = new IXRITRA.XF.Controls.GsFloatingActionButtonExtended(Icons.Disto.Farbig, "Hier klicken, um Disto zu suchen ...", Color.White, Color.FromHex("#861B2D"), Color.FromHex("#861B2D"));

            btnDistoSuchen.Clicked += BtnDistoSuchen_Clicked;

            btnDistoSuchen.Margin = new Thickness(0, 5, 0, 5);
            btnDistoSuchen.Padding = new Thickness(0);
            btnDistoSuchen.HorizontalOptions = LayoutOptions.Center;
            // Index 0 places the search button above all other children of pnlMain.
            pnlMain.Children.Insert(0, btnDistoSuchen);

            App.Disto.VerbindungsstatusAktualisiert += Disto_VerbindungsstatusAktualisiert;

            #endregion Disto

            Title = TITEL;
            txtA.Text = (string)con.Convert(BerechnungsAnsatz.A, typeof(String), 2, null);
            txtB.Text = (string)con.Convert(BerechnungsAnsatz.B, typeof(String), 2, null);
            txtErgebnis.Text = (string)con.Convert(BerechnungsAnsatz.Fläche, typeof(String), 2, null);

            // An empty list gets a first blank entry, and height mode is switched on.
            if (!BerechnungsAnsatz.Drempel.Any())
            {
                Neu();
                checkMitHöhe.IsChecked = true;
            }
            else
            {
                var vorhandeneDrempel = BerechnungsAnsatz.Drempel.Where(x => x.IstDefiniert()).ToList();
                if (vorhandeneDrempel.Any())
                {
                    // Defined entries decide the checkbox: it is checked when their largest Höhe
                    // is at least 0, e.g. heights 0 and 1.2 give 1.2.
                    checkMitHöhe.IsChecked = vorhandeneDrempel.Select(x => x.Höhe).Max() >= 0;
                }
                else { checkMitHöhe.IsChecked = true; }

                var letzteDrempel = BerechnungsAnsatz.Drempel.LastOrDefault();
                // StandardWinkel keeps its default 0 here. A last entry that already has a height
                // and an angle is therefore finished, and a blank one is appended for further
                // input.
                if (letzteDrempel.Höhe > 0 && letzteDrempel.Winkel != StandardWinkel)
                {
                    Neu();
                }
            }

            CheckAnleitung();

            // Subscribed after the setup above, so the Neu calls in the constructor refresh the
            // instruction only through their own CheckAnleitung call.
            this.BerechnungsAnsatz.Drempel.CollectionChanged += Drempel_CollectionChanged;

            BindingContext = BerechnungsAnsatz;
        }

        private void Drempel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckAnleitung();
        }

        private void CheckAnleitung()
        {
            // The last entry is read on the calling thread. Only the label and image changes are
            // sent to the main thread.
            var letzteDrempel = BerechnungsAnsatz.Drempel.LastOrDefault();
            if (letzteDrempel == null)
            {
                MainThread.InvokeOnMainThreadAsync(() =>
                {
                    lblAnleitung.Text = "DREMPEL-HÖHE MESSEN";
                    imgAnleitung.Source = Icons.DrempelGroß.Höhe;
                });
                return;
            }

            MainThread.InvokeOnMainThreadAsync(() =>
            {
                // Checks run in measuring order: height (only in height mode), length, angle. If
                // all three are set, the label keeps its current text.
                if (letzteDrempel.Höhe == 0 && checkMitHöhe.IsChecked)
                {
                    lblAnleitung.Text = "DREMPEL-HÖHE MESSEN";
                    imgAnleitung.Source = Icons.DrempelGroß.Höhe;
                    return;
                }
                if (letzteDrempel.Länge == 0)
                {
                    lblAnleitung.Text = "DREMPEL-LÄNGE MESSEN";
                    imgAnleitung.Source = Icons.DrempelGroß.LängeA;
                    return;
                }
                if (letzteDrempel.Winkel == 0)
                {
                    lblAnleitung.Text = "NEIGUNG MESSEN";
                    imgAnleitung.Source = Icons.DrempelGroß.Winkel;
                    return;
                }
            });
        }

        private void Neu()
        {
            // All three values start at 0, which the handlers and CheckAnleitung read as "not yet
            // measured".
            DrempelBerechnung neu = new DrempelBerechnung()
            {
                Länge = 0,
                Winkel = 0,
                Höhe = 0
            };
            BerechnungsAnsatz.Drempel.Add(neu);
            CheckAnleitung();
        }

        private void Disto_VerbindungsstatusAktualisiert(object sender, EventArgs e)
        {
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                btnDistoSuchen.IsVisible = !App.Disto.IstVerbunden;
            });
        }

        private async void BtnDistoSuchen_Clicked(object sender, EventArgs e)
        {
            using (var frmp = new IXRITRA.XF.Forms.Progress.frmProgress())
            {
                frmp.Titel = "Bitte schalten Sie Ihr Leica Disto ein oder starten das Gerät Neu";
                // The using block disposes the progress page once the scan call has finished or
                // been cancelled.
                await App.Disto.StartScanningIfNotScanningAsync(frmp.CancellationTokenSource);
            }
        }

        #region event handling

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing clears the binding, also when a long press opened the single-distance page on top; bind again.
            BindingContext = BerechnungsAnsatz;
            // Pairs with the removal in OnDisappearing, so repeated appearances do not attach the
            // handlers twice.
            App.Disto.WinkelEmpfangen += Disto_WinkelEmpfangen;
            App.Disto.DistanzEmpfangen += Disto_DistanzEmpfangen;
            btnDistoSuchen.IsVisible = !App.Disto.IstVerbunden;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Aufräumen runs on every disappearance, including when another page is pushed on top.
            BerechnungsAnsatz.Aufräumen();
            BindingContext = null;
            App.Disto.WinkelEmpfangen -= Disto_WinkelEmpfangen;
            App.Disto.DistanzEmpfangen -= Disto_DistanzEmpfangen;
        }

        private async void Disto_DistanzEmpfangen(object sender, Klassen.Leica.Disto.DistValueEventHandler e)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                var letzteDrempel = BerechnungsAnsatz.Drempel.LastOrDefault();
                // A missing or already defined last entry is replaced by a new blank one before
                // the reading is stored.
                if (letzteDrempel == null || letzteDrempel.IstDefiniert())
                {
                    Neu();
                    letzteDrempel = BerechnungsAnsatz.Drempel.LastOrDefault();
                }

                if (letzteDrempel != null)
                {
                    if (letzteDrempel.Höhe == 0 && checkMitHöhe.IsChecked)
                    {
                        // Setting WinkelBlock makes the handler for the next angle event drop that
                        // event. A distance that fills a value is therefore not followed by an
                        // angle that fills Winkel.
                        WinkelBlock = true;
                        // The reading is rounded to two places with KaufmännischRunden before it
                        // becomes a decimal.
                        letzteDrempel.Höhe = Convert.ToDecimal(((double)e.value).KaufmännischRunden(2));
                        Vibrator.Feedback();
                    }
                    else if (letzteDrempel.Länge == 0)
                    {
                        WinkelBlock = true;
                        letzteDrempel.Länge = Convert.ToDecimal(((double)e.value).KaufmännischRunden(2));
                        Vibrator.Feedback();
                    }
                    else
                    {
                        // The distance was not used, so the block is cleared and the following
                        // angle may be stored.
                        WinkelBlock = false;
                    }
                    CheckAnleitung();
                }
            });
        }

        private async void Disto_WinkelEmpfangen(object sender, Klassen.Leica.Disto.DistValueEventHandler e)
        {
            // The blocked angle is consumed once, and the flag resets so the next angle counts.
            if (WinkelBlock)
            {
                WinkelBlock = false;
                return;
            }
            var letzteDrempel = BerechnungsAnsatz.Drempel.LastOrDefault();

            // An angle is accepted only once the length is measured and Winkel is still 0. In
            // height mode a positive height is also required.
            if (letzteDrempel != null && letzteDrempel.Winkel == 0 && letzteDrempel.Länge > 0)
            {
                if (!checkMitHöhe.IsChecked || letzteDrempel.Höhe > 0)
                {
                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        // Unlike distances, the angle is stored without rounding.
                        letzteDrempel.Winkel = Convert.ToDecimal(e.value);
                        Vibrator.Feedback();
                        Beeper.Beep();
                        CheckAnleitung();
                        // Neu runs after the angle is stored, so the finished entry stays and the
                        // next distance fills the new blank one.
                        Neu();
                    });
                }
            }
        }

        #endregion event handling

        /// <summary>
        /// Toggling height mode can change whether the height step is due, so the instruction is
        /// recomputed.
        /// </summary>
        private void checkMitHöhe_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckAnleitung();
        }
    }
}
