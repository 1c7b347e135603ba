/*
 * Provides the app's styled building blocks: a scroll view wrapping a single stack panel, and
 * three button flavours. GsMobileButton and GsMobileButtonClassic carry a free-form Tag, which the
 * action sheet uses to map a tap back to its item. There is also a white label with preset size
 * and margins. Each type applies the shared constants for colours, fonts and sizes in its
 * constructor.
 */
using IXRITRA.XF.Controls;
using Xamarin.Forms;

namespace GEOmobileLT.Controls
{
    public class GsScrollableStackLayout : ScrollView
    {
        /// <summary>
        /// The only child of the scroll view; AddChildren appends to it, so added views stack
        /// vertically and scroll together.
        /// </summary>
        StackLayout pnl;
        public GsScrollableStackLayout()
        {
            pnl = new StackLayout();
            pnl.BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.ControlHintergrundfarbe;
            Content = pnl;
        }

        public void AddChildren(View v)
        {
            pnl.Children.Add(v);
        }

    }

    /// <summary>
    /// Normaler Button für GEOmobile LT
    /// </summary>
    public class GsMobileButton : DevExpress.XamarinForms.Editors.SimpleButton
    {
        /// <summary>
        /// Holds caller data; the action sheet stores the GsActionSheetItem of each button here.
        /// </summary>
        public object Tag { get; set; }

        public GsMobileButton() : this(GEOWertWF.Klassen.Konstanten.Farben.ControlHintergrundfarbe2)
        {
        }

        public GsMobileButton(Color backgroundColor, NamedSize FontSize = NamedSize.Medium)
        {
            CornerRadius = GEOWertWF.Klassen.Konstanten.Größen.CornnerRadius;
            FontFamily = GsControls.GetFontFamily(eFont.ControlSchriftPower);
            base.FontSize = Device.GetNamedSize(FontSize, typeof(DevExpress.XamarinForms.Editors.SimpleButton));
            IconColor = Color.Default;

            BackgroundColor = backgroundColor;
            TextColor = GEOWertWF.Klassen.Konstanten.Farben.TextHell;

            // Disabled colours are derived from the active ones. TextColor is read after it is set
            // to TextHell, so the disabled text is TextHell darkened by 0.5 luminosity, and the
            // disabled background is 0.05 lighter.
            DisabledBackgroundColor = backgroundColor.AddLuminosity(0.05);
            DisabledTextColor = TextColor.AddLuminosity(-0.5);
        }
    }

    public class GsMobileButtonClassic : GsButton
    {
        public object Tag { get; set; }

        /// <summary>
        /// Defaults to small text, while the parameterless GsMobileButton uses medium.
        /// </summary>
        public GsMobileButtonClassic(Color backgroundColor, NamedSize FontSize = NamedSize.Small) : base(eFont.ControlSchriftPower, FontSize)
        {
            BackgroundColor = backgroundColor;
            TextColor = GEOWertWF.Klassen.Konstanten.Farben.TextHell;
        }

        public GsMobileButtonClassic(): base(eFont.ControlSchriftPower, NamedSize.Small)
        {
            this.BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.ControlHintergrundfarbe2;
            TextColor = GEOWertWF.Klassen.Konstanten.Farben.TextHell;
        }
    }

    public class GsMobileButtonLongPress : GsButton
    {
        /// <summary>
        /// This constructor uses Medium text, but the parameterless one below uses Small.
        /// </summary>
        public GsMobileButtonLongPress(Color backgroundColor): base(eFont.ControlSchriftPower, NamedSize.Medium)
        {
            BackgroundColor = backgroundColor;
            TextColor = GEOWertWF.Klassen.Konstanten.Farben.TextHell;
        }
        public GsMobileButtonLongPress(): base(eFont.ControlSchriftPower, NamedSize.Small)
        {
            BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.ControlHintergrundfarbe2;
            TextColor = GEOWertWF.Klassen.Konstanten.Farben.TextHell;
        }
    }

    public class GsMobileLiteLabel : GsLabel
    {

        /// <summary>
        /// Shared by both constructors. It sets white, vertically centred text and a horizontal
        /// margin of one spacing unit on each side.
        /// </summary>
        void Init(NamedSize namedSize = NamedSize.Medium)
        {
            TextColor = Color.White;
            VerticalOptions = LayoutOptions.Center;
            FontSize = Device.GetNamedSize(namedSize, typeof(Label));
            Margin = new Thickness(GEOWertWF.Klassen.Konstanten.Größen.Spacing, 0, GEOWertWF.Klassen.Konstanten.Größen.Spacing, 0);
        }

        public GsMobileLiteLabel(NamedSize namedSize = NamedSize.Medium)
        {
            Init(namedSize);
        }

        /// <summary>
        /// Erstellt ein neues GsMobileLiteLabel
        /// </summary>
        /// <param name="namedSize">Medium ist default</param>
        public GsMobileLiteLabel(string Text, NamedSize namedSize = NamedSize.Medium)
        {
            Init(namedSize);
            this.Text = Text;
        }
    }
}
