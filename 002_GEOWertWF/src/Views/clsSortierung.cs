/*
 * Holds one bindable boolean flag, read and written through the base class's GetValue and
 * SetValue.
 */
namespace GEOWertWF.Views
{
    public class clsSortierung : IXRITRA.Funktionen.MVVM.gsBindableBase
    {
        public bool Sortierung
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }
    }
}
