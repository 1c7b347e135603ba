using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views
{
    /// <summary>
    /// Edits the notes of one calculation line (Beschreibung); the project is saved when the page is
    /// left.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmNotiz : ContentPageAutoSave
    {
        public frmNotiz(BerechnungsAnsatz ansatz)
        {
            InitializeComponent();
            BindingContext = ansatz;
        }
    }
}
