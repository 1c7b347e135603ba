using Xamarin.Forms;

namespace GEOWertWF.Klassen.Konstanten
{
    /// <summary>
    /// Colours of the app: dark pages with light text, blue as accent and green for sending.
    /// </summary>
    public static class Farben
    {
        public static readonly Color ContentPageBackground = Color.FromHex("#202124");
        public static readonly Color NavigationPrimary = Color.FromHex("#0B3C5D");
        public static readonly Color TextHell = Color.FromHex("#F5F5F5");
        public static readonly Color TextHellDisabled = Color.FromHex("#80F5F5F5");
        public static readonly Color TextHellUnselected = Color.FromHex("#B0F5F5F5");
        public static readonly Color DetailColor = Color.FromHex("#1585B5");
        public static readonly Color GruneFarbe = Color.FromHex("#3C9A4B");
        public static readonly Color Schwarz = Color.Black;
        public static readonly Color BlaueFarbeHell = Color.FromHex("#3FA9F5");
        public static readonly Color BlaueFarbeDunkel = Color.FromHex("#0B3C5D");
        public static readonly Color RoteFarbe = Color.FromHex("#E0453A");
        public static readonly Color ControlHintergrundfarbe = Color.FromHex("#2B2C30");
        public static readonly Color ControlHintergrundfarbe2 = Color.FromHex("#3A3B40");

        public static class Verläufe
        {
            /// <summary>
            /// Dark blue to accent blue, top left to bottom right, slightly transparent (flyout backdrop).
            /// </summary>
            public static readonly Brush AkzentFarbeVerlauf = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(BlaueFarbeDunkel.MultiplyAlpha(0.8), 0f),
                new GradientStop(DetailColor.MultiplyAlpha(0.8), 1f)
            }, new Point(0, 0), new Point(1, 1));
        }
    }
}
