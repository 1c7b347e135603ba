/*
 * Thin wrapper over DXPopup: the padding is the horizontal value left and right and the vertical
 * value top and bottom, and Show and Close only toggle IsOpen.
 */
using DevExpress.XamarinForms.Popup;
using Xamarin.Forms;

namespace IXRITRA.XF.Controls
{
    /// <summary>
    /// Popup mit Innenabstand; Show öffnet, Close schließt.
    /// </summary>
    public class GsPopup : DXPopup
    {
        public GsPopup(double abstandHorizontal, double abstandVertikal)
        {
            Padding = new Thickness(abstandHorizontal, abstandVertikal);
        }

        public void Show()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }
    }
}
