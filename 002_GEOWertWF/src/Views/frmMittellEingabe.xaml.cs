using System;
using System.Linq;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using GEOWertWF.Klassen;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views
{
    /// <summary>
    /// Several measurements of A and B for one calculation line (its MittelBerechnung). While one
    /// measurement has an area, the line takes the means of A and B. An empty measurement is always
    /// kept at the end for the next one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMittellEingabe : GsDistoContentPage
    {
        private BerechnungsAnsatz _ansatz;
        private Converter.NumericToString con = new Converter.NumericToString();

        public frmMittellEingabe(BerechnungsAnsatz ansatz)
        {
            InitializeComponent();
            _ansatz = ansatz;

            // The line's own measure is the first measurement.
            if (!_ansatz.Mittel.Messungen.Any() && _ansatz.A * _ansatz.B > 0)
            {
                MittelBerechnungsItem erste = _ansatz.Mittel.Neu();
                erste.A = _ansatz.A;
                erste.B = _ansatz.B;
            }
            CheckNeueMessung();

            BindingContext = _ansatz.Mittel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _ansatz.Mittel.PropertyChanged += Mittel_PropertyChanged;
            BeschreibeMittel();
            DistoEingabeStarten();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _ansatz.Mittel.PropertyChanged -= Mittel_PropertyChanged;
            DistoEingabeBeenden();
        }

        private void Mittel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BeschreibeMittel();
        }

        /// <summary>
        /// E.g. measurements 2 × 3 and 4 × 5 give "⌀ 3,00 × ⌀ 4,00 = 12,00 m²".
        /// </summary>
        private void BeschreibeMittel()
        {
            lblMittel.Text = $"⌀ {_ansatz.Mittel.A:N2} × ⌀ {_ansatz.Mittel.B:N2} = {_ansatz.Mittel.Fläche:N2} m²";
        }

        /// <summary>
        /// Adds an empty measurement when there is none or the last one has an area.
        /// </summary>
        private void CheckNeueMessung()
        {
            if (!_ansatz.Mittel.Messungen.Any() || _ansatz.Mittel.Messungen.Last().Fläche > 0)
            {
                _ansatz.Mittel.Neu();
            }
        }

        private void ValuesEinlesen(GsDistoEntry feld)
        {
            var messung = (MittelBerechnungsItem)feld.BindingContext;
            decimal wert;
            try
            {
                wert = (decimal)con.Convert(feld.Text, typeof(decimal), null, null);
            }
            catch (FormatException)
            {
                // Unreadable text (a typo) keeps the stored measure; empty text stores 0.
                return;
            }
            if (feld.ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeA)
            {
                messung.A = wert;
            }
            else
            {
                messung.B = wert;
            }
        }

        private void txt_Unfocused(object sender, FocusEventArgs e)
        {
            ValuesEinlesen((GsDistoEntry)sender);
            CheckNeueMessung();
        }

        /// <summary>
        /// Completing A moves on to B of the same measurement, completing B to A of the next one.
        /// </summary>
        private void txt_Completed(object sender, EventArgs e)
        {
            var feld = (GsDistoEntry)sender;
            ValuesEinlesen(feld);
            if (feld.ArtDerMessung == GsDistoEntry.eArtDerMessung.StreckeA)
            {
                ((Grid)feld.Parent).Children.OfType<GsDistoEntry>().Last().Focus();
            }
            else
            {
                CheckNeueMessung();
                ((Grid)pnlMessungen.Children.Last()).Children.OfType<GsDistoEntry>().First().Focus();
            }
        }

        private async void btnEntfernen_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert(string.Empty, "Messung löschen?", "Ja", "Nein"))
            {
                ((MittelBerechnungsItem)((View)sender).BindingContext).Entfernen();
                CheckNeueMessung();
                App.Projekt.Projekt.DateiDirty();
            }
        }
    }
}
