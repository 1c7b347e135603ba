/*
 * Shows one DrempelBerechnung, taken from the BindingContext, as a label plus three text entries,
 * and writes edited entries back to it. When the binding context changes, the fields are filled
 * and the control subscribes to the object's PropertyChanged, so later changes to Höhe, Länge or
 * Winkel refill all three entries. Edits go back through ValuesEinlesen when an entry loses focus
 * or is completed. The delete button asks for confirmation before calling Entfernen.
 */
using IXRITRA.XF.Controls;
using GEOWertWF.Converter;
using GEOWertWF.Klassen.Konstanten;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GEOWertWF.Klassen;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;

namespace GEOWertWF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ctrlDrempelItem : ContentView
    {
        private bool _Geladen = false;
        /// <summary>
        /// The cast gives null while no context is set; a context of another type throws
        /// InvalidCastException.
        /// </summary>
        private DrempelBerechnung Drempel { get { return (DrempelBerechnung)BindingContext; } }

        /// <summary>
        /// One converter instance serves both directions: numbers to text when filling, text to
        /// decimal when reading.
        /// </summary>
        private NumericToString con = new NumericToString();


        public ctrlDrempelItem()
        {
            InitializeComponent();
            BindingContextChanged += CtrlDrempelItem_BindingContextChanged;
        }

        private void CtrlDrempelItem_BindingContextChanged(object sender, EventArgs e)
        {
            BeschreibeDrempel();
            // The flag is set after the first fill and is only read by SpeicherWerte.
            _Geladen = true;
            if (Drempel != null)
            {
                Drempel.PropertyChanged += Drempel_PropertyChanged;
            }
        }

        private void Drempel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three property names cause a refill; any other change leaves the entries
            // as they are.
            if (e.PropertyName == "Höhe")
            {
                BeschreibeDrempel();
            }
            else if (e.PropertyName == "Länge")
            {
                BeschreibeDrempel();
            }
            else if (e.PropertyName == "Winkel")
            {
                BeschreibeDrempel();
            }
        }

        private void SpeicherWerte()
        {
            // Nothing is written before the first binding context change has set the flag.
            if (_Geladen == true)
            {
                Drempel.Höhe = (decimal)con.Convert((object)txtHoehe.Text, typeof(decimal), 2, null);
                Drempel.Länge = (decimal)con.Convert((object)txtLaenge.Text, typeof(decimal), 2, null);
                Drempel.Winkel = (decimal)con.Convert((object)txtWinkel.Text, typeof(decimal), 2, null);
            }
        }

        private void BeschreibeDrempel()
        {
            if (Drempel != null)
            {
                lblDrempelIndex.Text = Drempel.DrempelBezeichnung();
                txtHoehe.Text = (string)con.Convert(Drempel.Höhe, typeof(string), 2, null);
                txtLaenge.Text = (string)con.Convert(Drempel.Länge, typeof(string), 2, null);
                txtWinkel.Text = (string)con.Convert(Drempel.Winkel, typeof(string), 2, null);
            }
        }

        private void ValuesEinlesen(GsEntryBox sender)
        {
            // Empty or whitespace text stores zero instead of being passed to the converter;
            // unreadable text (a typo) keeps the stored value.
            decimal decimalWert = 0;
            try
            {
                // Exceptions other than FormatException from the converter are not caught here.
                if (!String.IsNullOrWhiteSpace(sender.Text))
                    decimalWert = (decimal)con.Convert(sender.Text, typeof(decimal), null, null);
            }
            catch (FormatException)
            {
                return;
            }

            // The sender's reference decides which single property receives the value.
            if (sender == txtHoehe)
                Drempel.Höhe = decimalWert;
            else if (sender == txtLaenge)
                Drempel.Länge = decimalWert;
            else if (sender == txtWinkel)
                Drempel.Winkel = decimalWert;
        }

        private void txt_Unfocused(object sender, FocusEventArgs e)
        {
            ValuesEinlesen(sender as GsEntryBox);
        }

        private void txt_Completed(object sender, EventArgs e)
        {
            ValuesEinlesen(sender as GsEntryBox);
        }

        private async void btnEntfernen_Clicked(object sender, EventArgs e)
        {
            // The dialog is awaited, and the entry is removed only when "Ja" is chosen.
            if (await frmRaum.Current.DisplayAlert(String.Empty, "Eintrag löschen?", "Ja", "Nein"))
            {
                Drempel.Entfernen();
            }
        }
    }
}
