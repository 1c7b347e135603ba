using System;
using Xamarin.Forms;

namespace GEOWertWF.Kamera2
{
    /// <summary>
    /// Follows the screen orientation while the camera page is shown (Start … Stop): Rotation is 0
    /// upright and 90 in landscape.
    /// </summary>
    public class OrientationService
    {
        public double Rotation { get; private set; }

        public void Start()
        {
            Application.Current.MainPage.SizeChanged += MainPage_SizeChanged;
        }

        public void Stop()
        {
            Application.Current.MainPage.SizeChanged -= MainPage_SizeChanged;
        }

        private void MainPage_SizeChanged(object sender, EventArgs e)
        {
            Page page = (Page)sender;
            Rotation = page.Width > page.Height ? 90 : 0;
        }
    }
}
