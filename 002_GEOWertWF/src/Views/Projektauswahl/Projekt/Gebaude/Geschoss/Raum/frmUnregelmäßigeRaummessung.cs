using Xamarin.Forms;

namespace GEOWertWF.Views.Projektauswahl.Projekt.Gebaude.Geschoss.Raum
{
    /// <summary>
    /// Measuring an irregular room; named only by a menu entry that is never offered.
    /// </summary>
    public class frmUnregelmäßigeRaummessung : ContentPage
    {
    }
}
