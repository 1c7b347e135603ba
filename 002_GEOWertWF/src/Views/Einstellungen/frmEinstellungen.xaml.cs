using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views.Einstellungen
{
    /// <summary>
    /// Settings of this device, kept in the preferences across starts.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEinstellungen : ContentPage
    {
        /// <summary>
        /// On: photos are taken with the system camera app (KameraOS); off: the older capture of one
        /// photo at a time. Read by Foto.Kamera.TakePhotoAsync.
        /// </summary>
        private const string cNeueFotoFunktion = "LokaleEinstellungen.NeueFotoFunktion";

        public frmEinstellungen()
        {
            InitializeComponent();
            swNeueFotoFunktion.IsToggled = Preferences.Get(cNeueFotoFunktion, true);
        }

        private void swNeueFotoFunktion_Toggled(object sender, ToggledEventArgs e)
        {
            Preferences.Set(cNeueFotoFunktion, e.Value);
        }
    }
}
