using GEOwert.Projekt;
using Xamarin.Forms.Xaml;

namespace GEOWertWF.Views.Notizen
{
    /// <summary>
    /// Edits heading and text of a justification (e.g. "Erläuterung zum Gutachten"); the project is
    /// saved when the page is left.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmNotizen : ContentPageAutoSave
    {
        public frmNotizen(string titel, Begründung begründung)
        {
            InitializeComponent();
            Title = titel;
            BindingContext = begründung;
        }
    }
}
