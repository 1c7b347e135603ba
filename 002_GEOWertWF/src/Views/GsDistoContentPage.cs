using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using IXRITRA.XF.Controls;
using Ixritra.Daten;
using DevExpress.XamarinForms.Editors;

namespace GEOWertWF.Views
{
    public class GsDistoContentPage : ContentPageAutoSave
    {
        public GsDistoContentPage()
        {
            App.Disto.VerbindungsstatusAktualisiert += Disto_VerbindungsstatusAktualisiert;
            this.Appearing += GsDistoContentPage_Appearing;
            this.Disappearing += GsDistoContentPage_Disappearing;
        }

        void GsDistoContentPage_Disappearing(object sender, EventArgs e)
        {
            App.Disto.VerbindungsstatusAktualisiert -= GsDistoContentPage_Appearing;
        }

        private void GsDistoContentPage_Appearing(object sender, EventArgs e)
        {
            Disto_VerbindungsstatusAktualisiert(sender, e);
        }

        /// <summary>
        /// Runs when the page appears and on every status change, so a page opened after connecting
        /// still shows the current state.
        /// </summary>
        private void Disto_VerbindungsstatusAktualisiert(object sender, EventArgs e)
        {
            if (App.Disto.IstVerbunden)
            {
                // show the user that the connection has been established
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Cutting at the first "-" first keeps the suffix from repeating. "Aufmaß -
                    // Disto verbunden" stays "Aufmaß - Disto verbunden".
                    this.Title = this.Title.Split("-")[0].Trim() + " - Disto verbunden";
                });
            }
            else
            {
                // show the user that the connection has been lost
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Only text before the first "-" survives. "Aufmaß - Disto verbunden" becomes
                    // "Aufmaß".
                    this.Title = this.Title.Split("-")[0].Trim();
                });
            }
        }
    }
}
