/*
 * Provides a text entry whose long press opens a page for measuring a single distance, passing
 * that page this entry and the selected measurement kind. The callback on ArtDerMessungProperty
 * copies each new bound value into the plain ArtDerMessung property, and the long-press command
 * reads that property when it builds the page.
 */
using System;
using IXRITRA.XF.Controls;
using GEOWertWF.Effekte;
using GEOWertWF.Views.Projektauswahl.Projekt.Gebaude.Geschoss.Raum;
using Xamarin.Forms;

namespace GEOWertWF.Klassen
{
    /// <summary>
    /// Assigning ArtDerMessung directly in code does not update the bindable property; only values
    /// set through ArtDerMessungProperty reach it via the change callback.
    /// </summary>
    public class GsDistoEntry : GsEntryBox
    {
        /// <summary>Determine which measurement command is sent to the disto</summary>
        public enum eArtDerMessung { StreckeA,StreckeB,Winkel,Höhe }

        // ***************************************************
        // Begin of property declaration ART_DER_MESSUNG
        public static readonly BindableProperty ArtDerMessungProperty =
            BindableProperty.Create("ArtDerMessung", typeof(eArtDerMessung), typeof(GsDistoEntry), default(eArtDerMessung), BindingMode.TwoWay,null, ArtDerMessungPropertyChanged );
        //Initalisierung der Properties
        public eArtDerMessung ArtDerMessung { get; set; }
        //ValueChanged EventHandler
        private static void ArtDerMessungPropertyChanged(BindableObject bindable, object oldValue, object newValue) { ((GsDistoEntry)bindable).ArtDerMessung = (eArtDerMessung)newValue; }
        // End of property declaration ART_DER_MESSUNG
        // ***************************************************      
        
        /// <summary>Constructor</summary>
        public GsDistoEntry(): base()
        {
            Effects.Add(new LongPressedEffect());
            // The second delegate is the command's can-execute check, so the measuring page is
            // only offered while App.Disto reports a connection.
            LongPressedEffect.SetCommand(this, new Command(
                    () => { Shell.Current.Navigation.PushAsync(new frmNurEineStreckeMessen(this,this.ArtDerMessung)); },
                    () => { return App.Disto.IstVerbunden; }
                ));
        }
    }
}
