using Xamarin.Forms;

namespace IXRITRA.XF.Controls
{
    /// <summary>
    /// Vergrößert den Inhalt mit zwei Fingern (1- bis 4-fach) um den Punkt unter den Fingern.
    /// </summary>
    public class GsPinchToZoom : ContentView
    {
        public GsPinchToZoom()
        {
            PinchGestureRecognizer zweiFinger = new PinchGestureRecognizer();
            zweiFinger.PinchUpdated += ZweiFinger_PinchUpdated;
            GestureRecognizers.Add(zweiFinger);
        }

        private void ZweiFinger_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status != GestureStatus.Running)
                return;

            // e.Scale ist die Änderung seit der letzten Meldung.
            double alterFaktor = Content.Scale;
            double neuerFaktor = Math.Clamp(alterFaktor * e.Scale, 1, 4);

            // Der Punkt unter den Fingern bleibt an seiner Stelle, soweit das Bild dabei den Rahmen füllt.
            double x = e.ScaleOrigin.X * Width;
            double y = e.ScaleOrigin.Y * Height;
            Content.AnchorX = 0;
            Content.AnchorY = 0;
            Content.TranslationX = Math.Clamp(x - (x - Content.TranslationX) * neuerFaktor / alterFaktor, Content.Width * (1 - neuerFaktor), 0);
            Content.TranslationY = Math.Clamp(y - (y - Content.TranslationY) * neuerFaktor / alterFaktor, Content.Height * (1 - neuerFaktor), 0);
            Content.Scale = neuerFaktor;
        }
    }
}
