/*
 * A content page with an optional vertical gradient background that can also be awaited like a
 * dialog. Both colour properties share one change callback, which rebuilds the whole brush from
 * their current values. If only one colour is set, the other stop keeps Color.Default.
 */
using Xamarin.Forms;

namespace IXRITRA.XF.Controls
{
    /// <summary>
    /// Standardseite: optional senkrechter Farbverlauf von StartColor nach EndColor als Hintergrund.
    /// </summary>
    public class GsStandardContentPage : ContentPage
    {
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(GsStandardContentPage), Color.Default, propertyChanged: VerlaufGeändert);
        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(GsStandardContentPage), Color.Default, propertyChanged: VerlaufGeändert);

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        /// <summary>
        /// This runs only when a colour actually changes, so a page that never sets either colour
        /// gets no brush.
        /// </summary>
        private static void VerlaufGeändert(BindableObject bindable, object oldValue, object newValue)
        {
            var seite = (GsStandardContentPage)bindable;
            // In relative coordinates, (0,0) to (0,1) runs from top to bottom.
            seite.Background = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(seite.StartColor, 0f),
                new GradientStop(seite.EndColor, 1f)
            }, new Point(0, 0), new Point(0, 1));
        }

        /// <summary>
        /// Öffnet die Seite auf dem Navigationsstapel der Anwendung; die Aufgabe endet, wenn die Seite wieder
        /// geschlossen (vom Stapel genommen) ist.
        /// </summary>
        public async Task ShowDialogAsync()
        {
            var geschlossen = new TaskCompletionSource<bool>();
            System.ComponentModel.PropertyChangedEventHandler elternGeändert = null;
            elternGeändert = (s, e) =>
            {
                // The page's Parent becomes null when it is taken off the navigation stack, which
                // ends the wait.
                if (e.PropertyName == nameof(Parent) && Parent == null)
                {
                    PropertyChanged -= elternGeändert;
                    geschlossen.TrySetResult(true);
                }
            };
            // MainPage must provide navigation, for example a NavigationPage. The handler is
            // attached only after the push, so setting the parent during the push does not count
            // as closing.
            await Application.Current.MainPage.Navigation.PushAsync(this);
            PropertyChanged += elternGeändert;
            await geschlossen.Task;
        }
    }
}
