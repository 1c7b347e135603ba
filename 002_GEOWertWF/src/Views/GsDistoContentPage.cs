using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using IXRITRA.XF.Controls;
using DevExpress.XamarinForms.Editors;
using GEOWertWF.Klassen;
using GEOWertWF.Klassen.Leica.Disto;

namespace GEOWertWF.Views
{
    public class GsDistoContentPage : ContentPageAutoSave
    {
        public GsDistoContentPage()
        {
            this.Appearing += GsDistoContentPage_Appearing;
            this.Disappearing += GsDistoContentPage_Disappearing;
        }

        void GsDistoContentPage_Disappearing(object sender, EventArgs e)
        {
            App.Disto.VerbindungsstatusAktualisiert -= Disto_VerbindungsstatusAktualisiert;
        }

        private void GsDistoContentPage_Appearing(object sender, EventArgs e)
        {
            // Subscribed while shown; Disappearing removes it again.
            App.Disto.VerbindungsstatusAktualisiert += Disto_VerbindungsstatusAktualisiert;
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

        /// <summary>
        /// Pages that call this when they appear (and DistoEingabeBeenden when they disappear) get each
        /// distance reading into their focused measuring field, as if typed and confirmed.
        /// </summary>
        protected void DistoEingabeStarten()
        {
            App.Disto.DistanzEmpfangen += Disto_DistanzEmpfangen;
        }

        protected void DistoEingabeBeenden()
        {
            App.Disto.DistanzEmpfangen -= Disto_DistanzEmpfangen;
        }

        private void Disto_DistanzEmpfangen(object sender, DistValueEventHandler e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                GsDistoEntry feld = FokussiertesFeld(this);
                if (feld != null)
                {
                    feld.Text = e.value.ToString("N2");
                    Vibrator.Feedback();
                    // Completed stores the value and moves on, as after typing.
                    feld.SendCompleted();
                }
            });
        }

        /// <summary>
        /// The focused, writable distance field below the element, or null.
        /// </summary>
        private static GsDistoEntry FokussiertesFeld(Element element)
        {
            foreach (Element kind in ((IElementController)element).LogicalChildren)
            {
                if (kind is GsDistoEntry feld && feld.IsFocused && !feld.IsReadOnly && feld.ArtDerMessung != GsDistoEntry.eArtDerMessung.Winkel)
                {
                    return feld;
                }
                GsDistoEntry gefunden = FokussiertesFeld(kind);
                if (gefunden != null)
                {
                    return gefunden;
                }
            }
            return null;
        }
    }
}
