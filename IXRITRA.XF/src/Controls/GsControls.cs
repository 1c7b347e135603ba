/*
 * Holds the two font family names shared by the Gs controls. Each control copies a name in its
 * constructor, so the fonts must be set before the first control is created; a later change does
 * not reach existing controls.
 */
using Xamarin.Forms;

namespace IXRITRA.XF.Controls
{
    /// <summary>Schriften der Steuerelemente</summary>
    public enum eFont { StandardSchrift, ControlSchriftPower }

    /// <summary>
    /// Schriften aller Gs-Steuerelemente; die Anwendung setzt sie vor dem Erstellen der ersten Seite.
    /// </summary>
    public static class GsControls
    {
        public static string StandardSchrift { get; set; }

        public static string StandardSchriftMedium { get; set; }

        /// <summary>ControlSchriftPower (Schaltflächen) ist die mittlere Schrift.</summary>
        public static string GetFontFamily(eFont font)
        {
            // Any value other than StandardSchrift maps to the medium font.
            return font == eFont.StandardSchrift ? StandardSchrift : StandardSchriftMedium;
        }
    }

    public class GsLabel : Label
    {
        public GsLabel()
        {
            FontFamily = GsControls.StandardSchrift;
        }
    }

    public class GsButton : Button
    {
        public GsButton()
        {
            FontFamily = GsControls.GetFontFamily(eFont.ControlSchriftPower);
        }

        public GsButton(eFont font, NamedSize fontSize)
        {
            FontFamily = GsControls.GetFontFamily(font);
            // The named size is resolved for the Button type, giving the platform's button size
            // for that name.
            FontSize = Device.GetNamedSize(fontSize, typeof(Button));
        }
    }

    public class GsEntryBox : Entry
    {
        public GsEntryBox()
        {
            FontFamily = GsControls.StandardSchrift;
        }
    }
}
