using System.Windows.Input;
using Xamarin.Forms;

namespace GEOWertWF.Effekte
{
    /// <summary>
    /// Long press on a view: the platform effect "GEOWertWF.LongPressedEffect" runs the attached
    /// Command when the view is held (if the command can execute).
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        public LongPressedEffect() : base("GEOWertWF.LongPressedEffect")
        {
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        public static ICommand GetCommand(BindableObject view)
        {
            return (ICommand)view.GetValue(CommandProperty);
        }

        public static void SetCommand(BindableObject view, ICommand value)
        {
            view.SetValue(CommandProperty, value);
        }
    }
}
