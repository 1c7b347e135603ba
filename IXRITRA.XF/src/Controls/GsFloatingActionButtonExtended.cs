/*
 * Wraps a single Button in a ContentView. A corner radius of 24 at a height of 48 gives fully
 * round ends, and the icon sits left of the text with a gap of 8.
 */
using Xamarin.Forms;

namespace IXRITRA.XF.Controls
{
    /// <summary>
    /// Schwebende, abgerundete Schaltfläche mit Symbol und Text; sitzt unten rechts, solange nichts anderes gesetzt ist.
    /// </summary>
    public class GsFloatingActionButtonExtended : ContentView
    {
        public event EventHandler Clicked;

        public GsFloatingActionButtonExtended(ImageSource icon, string text, Color textColor, Color backgroundColor, Color borderColor)
        {
            var btn = new Button
            {
                ImageSource = icon,
                Text = text,
                TextColor = textColor,
                BackgroundColor = backgroundColor,
                BorderColor = borderColor,
                BorderWidth = 1,
                CornerRadius = 24,
                HeightRequest = 48,
                Padding = new Thickness(16, 0),
                FontFamily = GsControls.GetFontFamily(eFont.ControlSchriftPower),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 8)
            };
            // The click is raised again with the wrapper as sender, so handlers never see the
            // inner Button.
            btn.Clicked += (s, e) => Clicked?.Invoke(this, e);
            Content = btn;
            // End/End places the view bottom right only in a parent layout that honours these
            // options.
            HorizontalOptions = LayoutOptions.End;
            VerticalOptions = LayoutOptions.End;
        }
    }
}
