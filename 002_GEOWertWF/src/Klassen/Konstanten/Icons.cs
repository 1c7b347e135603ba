/*
 * Names the app's icons. Each Icon turns a base name into two image resource names by appending
 * "_hell" and "_farbig", so a view picks the variant that suits its background. Icons holds one
 * shared static Icon per picture, and DrempelGroß holds large pictures that have only one variant
 * each.
 */
using Xamarin.Forms;

namespace GEOWertWF.Klassen.Konstanten
{
    /// <summary>
    /// One icon in a light variant (on dark or coloured backgrounds) and a coloured variant (on white).
    /// The images are platform resources named &lt;name&gt;_hell and &lt;name&gt;_farbig.
    /// </summary>
    public class Icon
    {
        public Icon(string name)
        {
            // Each string becomes a FileImageSource through its implicit conversion: "plus" gives
            // "plus_hell" and "plus_farbig".
            Hell = name + "_hell";
            Farbig = name + "_farbig";
        }

        public FileImageSource Hell { get; }
        public FileImageSource Farbig { get; }
    }

    public static class Icons
    {
        public static readonly Icon Plus = new Icon("plus");
        /// <summary>
        /// The resource names are written without umlauts, so this icon becomes "loeschen_hell" and
        /// "loeschen_farbig".
        /// </summary>
        public static readonly Icon Löschen = new Icon("loeschen");
        public static readonly Icon EditIcon = new Icon("bearbeiten");
        public static readonly Icon Export = new Icon("export");
        public static readonly Icon Gallerie = new Icon("gallerie");
        public static readonly Icon GEOWertDateiIcon = new Icon("geowert_datei");
        public static readonly Icon PunkteVertikal = new Icon("punkte_vertikal");
        public static readonly Icon DateiÖffnen2 = new Icon("datei_oeffnen");
        public static readonly Icon Qrcode = new Icon("qrcode");
        public static readonly Icon ObjBeschreibungen = new Icon("objektbeschreibung");
        public static readonly Icon SpracheingabeGroß = new Icon("spracheingabe_gross");
        public static readonly Icon Spracheingabe = new Icon("spracheingabe");
        public static readonly Icon DragDropIcon = new Icon("sortieren");
        public static readonly Icon Disto = new Icon("disto");
        public static readonly Icon Drempel = new Icon("drempel");
        public static readonly Icon Distanz = new Icon("distanz");
        public static readonly Icon Kamera = new Icon("kamera");
        public static readonly Icon Einstellungen = new Icon("einstellungen");
        public static readonly Icon Blitz_An = new Icon("blitz_an");
        public static readonly Icon Blitz_Aus = new Icon("blitz_aus");
        public static readonly Icon KameraWechsel = new Icon("kamera_wechsel");

        /// <summary>
        /// Large pictures that show which measure of a knee wall or line is taken next.
        /// </summary>
        public static class DrempelGroß
        {
            /// <summary>
            /// These names get no "_hell" or "_farbig" suffix, so the resource must exist under
            /// exactly this name.
            /// </summary>
            public static readonly FileImageSource Höhe = "drempel_hoehe";
            public static readonly FileImageSource LängeA = "drempel_laenge_a";
            public static readonly FileImageSource LängeB = "drempel_laenge_b";
            public static readonly FileImageSource Winkel = "drempel_winkel";
        }
    }
}
