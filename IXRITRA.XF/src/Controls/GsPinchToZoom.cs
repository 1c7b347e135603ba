using Xamarin.Forms;

namespace IXRITRA.XF.Controls
{
    /// <summary>
    /// Vergrößert den Inhalt mit zwei Fingern (Scale 1 - 4) um den Mittelpunkt der Geste.
    /// </summary>
    public class GsPinchToZoom : ContentView
    {
        private double startScale = 1;
        private double xOffset;
        private double yOffset;

        public GsPinchToZoom()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = Content.Scale;
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;

                case GestureStatus.Running:
                    double scale = Math.Clamp(startScale * e.Scale, 1, 4);
                    // Der Punkt unter den Fingern bleibt an seiner Stelle.
                    double renderedX = Content.X + xOffset;
                    double renderedY = Content.Y + yOffset;
                    double originX = (e.ScaleOrigin.X * Width - renderedX) / (Content.Width * Content.Scale);
                    double originY = (e.ScaleOrigin.Y * Height - renderedY) / (Content.Height * Content.Scale);
                    double targetX = xOffset - (originX * Content.Width) * (scale - Content.Scale);
                    double targetY = yOffset - (originY * Content.Height) * (scale - Content.Scale);
                    Content.TranslationX = Math.Clamp(targetX, -Content.Width * (scale - 1), 0);
                    Content.TranslationY = Math.Clamp(targetY, -Content.Height * (scale - 1), 0);
                    Content.Scale = scale;
                    break;

                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }
    }
}
