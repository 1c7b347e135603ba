/*
 * Presents a bottom-aligned popup action sheet inside the current page's layout and returns the
 * caption or item the user taps. Each static DisplayActionSheetAsync overload resolves a
 * ContentPage with content, finds or inserts a single GsActionSheet in that page's top layout, and
 * awaits ShowAsync on it. When no such page is found it falls back to the page's built-in
 * DisplayActionSheet. ShowAsync rebuilds the popup's content on every call, stores a fresh
 * TaskCompletionSource, and shows the popup. The task completes when Btn_Clicked receives a tap,
 * which sets the result from the tapped button's Tag and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XamarinForms.Popup;
using IXRITRA.XF.Controls;
using Xamarin.Forms;

namespace GEOmobileLT.Controls
{
    public class GsActionSheet : GsPopup
    {
        /// <summary>
        /// One entry in the sheet: Text is the button caption, Icon is optional, and Tag is what
        /// the string-based ShowAsync returns. The text constructors set Tag to the caption, while
        /// the parameterless one leaves Tag null unless it is set.
        /// </summary>
        public class GsActionSheetItem
        {
            public GsActionSheetItem() { }
            public GsActionSheetItem(string Text)
            {
                this.Text = Text;
                this.Tag = Text;
            }
            public GsActionSheetItem(string Text, FileImageSource Icon)
            {
                this.Text = Text;
                this.Tag = Text;
                this.Icon = Icon;
            }
            public ImageSource Icon { get; set; }
            public string Text { get; set; }
            public object Tag { get; set; }
        }

        /// <summary>
        /// Replaced on each ShowAsync call, so a tap resolves only the task of the most recent
        /// call; it is private to this class, and only Btn_Clicked completes it.
        /// </summary>
        TaskCompletionSource<GsActionSheetItem> TaskCompletionSource;
        /// <summary>
        /// Unwraps the shell to its current page so that page's layout hosts the popup.
        /// </summary>
        public static async Task<string> DisplayActionSheetAsync(GEOWertWF.AppShell p, string title, string cancel, string destruction, params string[] buttons)
        {
            return await DisplayActionSheetAsync(p.CurrentPage, title, cancel, destruction, buttons);
        }

        public static async Task<string> DisplayActionSheetAsync(Xamarin.Forms.Shell p, string title, string cancel, string destruction, params string[] buttons)
        {
            return await DisplayActionSheetAsync(p.CurrentPage, title, cancel, destruction, buttons);
        }

        /// <summary>
        /// Three-caption form with no third footer button; it forwards null as Button3.
        /// </summary>
        public static async Task<string> DisplayActionSheetAsync(Page p, string title, string Button1, string Button2, params string[] buttons)
        {
            return await DisplayActionSheetAsync(p, title, Button1, Button2, null, buttons);
        }

        /// <summary>
        /// Uses the in-page popup when the page resolves to a ContentPage with content; otherwise
        /// the platform sheet gets Button1 as cancel and Button2 as destruction, and Button3 is not
        /// passed to it.
        /// </summary>
        public static async Task<string> DisplayActionSheetAsync(Page p, string title, string Button1, string Button2, string Button3, params string[] buttons)
        {
            if (TryGetfrmStartShell(p, out var ContentPage))
            {
                if (GetPopUp(ContentPage, out var PopUp))
                {
                    return await PopUp.ShowAsync(title, Button1, Button2, Button3, buttons);
                }

                return await Task.FromResult<string>(null);
            }
            else
            {
                return await p.DisplayActionSheet(title, Button1, Button2, buttons);
            }
        }
        public static async Task<string> DisplayActionSheetAsync(Page p, string title, string cancel, string destruction,
            params GsActionSheetItem[] buttons)
        {
            if (TryGetfrmStartShell(p, out var ContentPage))
            {
                if (GetPopUp(ContentPage, out var PopUp))
                {
                    // Returns the chosen item's Text rather than its Tag, so items whose Tag
                    // differs from their caption still yield the caption here.
                    return (await PopUp.ShowAsync(title, cancel, destruction, null, buttons?.ToList())).Text;
                }

                return await Task.FromResult<string>(null);
            }
            else
            {
                return await p.DisplayActionSheet(title, cancel, destruction, buttons.Select(x => x.Text).ToArray());
            }
        }
        public static async Task<string> DisplayActionSheetAsync(Page p, string title, string Button1, string Button2, string Button3, params GsActionSheetItem[] buttons)
        {
            if (TryGetfrmStartShell(p, out var ContentPage))
            {
                if (GetPopUp(ContentPage, out var PopUp))
                {
                    return (await PopUp.ShowAsync(title, Button1, Button2, Button3, buttons?.ToList())).Text;
                }

                return await Task.FromResult<string>(null);
            }
            else
            {
                return await p.DisplayActionSheet(title, Button1, Button2, buttons.Select(x => x.Text).ToArray());
            }
        }

        /// <summary>
        /// Succeeds only if p is a ContentPage, or is exactly an AppShell whose CurrentPage is a
        /// ContentPage, and that page's Content is not null.
        /// </summary>
        public static bool TryGetfrmStartShell(Page p, out ContentPage ContentPage)
        {
            ContentPage = p as ContentPage;

            // Exact type comparison: a subclass of AppShell is not unwrapped, and the method
            // returns false for it.
            if (ContentPage == null && p.GetType() == typeof(GEOWertWF.AppShell))
            {
                ContentPage = ((GEOWertWF.AppShell)p).CurrentPage as ContentPage;
            }

            return ContentPage != null && ContentPage.Content != null;
        }

        /// <summary>
        /// Finds the first child that is exactly a GsActionSheet in the page's top layout, or
        /// creates one and adds it. Later calls on the same page therefore reuse that instance. It
        /// returns true or throws.
        /// </summary>
        public static bool GetPopUp(ContentPage ContentPage, out GsActionSheet PopUp)
        {
            PopUp = new GsActionSheet();
            // Only an exact ScrollView takes this branch. GsScrollableStackLayout derives from
            // ScrollView, so its BaseType is ScrollView, not Layout<View>, and it reaches the
            // final throw.
            if (ContentPage.Content.GetType() == typeof(ScrollView))
            {
                var scr = (ScrollView)ContentPage.Content;
                // The direct base must be Layout<View>. A StackLayout passes, but a class derived
                // from StackLayout has StackLayout as its base and is rejected.
                if (scr.Content.GetType().BaseType == typeof(Layout<View>))
                {
                    PopUp = ((Layout<View>)scr.Content).Children
                        .Where(X => X != null && X.GetType() == typeof(GsActionSheet))
                        .Select(x => (GsActionSheet)x).FirstOrDefault();
                    // The popup is added as a child of the layout the first time only, so the page
                    // keeps one sheet across calls.
                    if (PopUp == null)
                    {
                        PopUp = new GsActionSheet();
                        ((Layout<View>)scr.Content).Children.Add(PopUp);
                    }

                    return true;
                }

                throw new NotSupportedException("Es werden nur Panels (Stacklayout etc) unterstützt");
            }
            else if (ContentPage.Content.GetType().BaseType == typeof(Layout<View>))
            {
                PopUp = ((Layout<View>)ContentPage.Content).Children.Where(X => X != null && X.GetType() == typeof(GsActionSheet))
                    .Select(x => (GsActionSheet)x).FirstOrDefault();
                if (PopUp == null)
                {
                    PopUp = new GsActionSheet();
                    ((Layout<View>)ContentPage.Content).Children.Add(PopUp);
                }

                return true;
            }
            else
            {
                throw new NotSupportedException("Es werden nur Panels (Stacklayout etc) unterstützt");
            }
        }

        /// <summary>
        /// The popup is anchored at the bottom of the page, like a native action sheet.
        /// </summary>
        public GsActionSheet() : base(16, 16)
        {
            this.VerticalAlignment = PopupVerticalAlignment.Bottom;
        }

        /// <summary>
        /// Wraps each caption in an item whose Tag equals its text, so the caption is returned for
        /// a list button. A footer button also returns its caption, because its item is built from
        /// the caption text.
        /// </summary>
        public async Task<string> ShowAsync(string title, string Button1, string Button2Text, string Button3Text, params string[] buttons)
        {
            var itms = new List<GsActionSheetItem>();

            itms = buttons.Select(X => new GsActionSheetItem() { Text = X, Tag = X }).ToList();

            GsActionSheetItem itmt = await ShowAsync(title, Button1, Button2Text, Button3Text, itms);

            // Null is passed through when the chosen item is null.
            if (itmt == null)
                return null;
            return (string)itmt.Tag;
        }

        public async Task<GsActionSheetItem> ShowAsync(string title, string Button1, string Button2Text, string Button3Text, IEnumerable<GsActionSheetItem> itms)
        {
            // The same popup instance is reused per page, so the previous sheet's content is
            // dropped before the new layout is built.
            Content = null;

            var p = new StackLayout()
            {
                Orientation = StackOrientation.Vertical
            };
            p.BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.ControlHintergrundfarbe2;

            // The object initializer runs after the label's constructor, so this margin replaces
            // the one set in GsMobileLiteLabel's Init.
            var l1 = new GsMobileLiteLabel(NamedSize.Medium)
            {
                Text = title,
                Margin = new Thickness(24, 16, 24, 14),
                HorizontalTextAlignment = TextAlignment.Center
            };
            p.Children.Add(l1);
            p.Children.Add(new BoxView()
            {
                Margin = new Thickness(24, 0),
                HeightRequest = 1.0,
                BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.BlaueFarbeDunkel
            });


            var scr = new ScrollView();

            var s = new StackLayout()
            {
                Orientation = StackOrientation.Vertical
            };

            // An item whose Text is exactly "-" becomes a divider line instead of a button. For
            // example, items "Edit", "-", "Delete" produce two buttons with a line between them.
            foreach (var itm in itms)
            {
                if (itm.Text != "-")
                {
                    var bt = new GsMobileButton
                    {
                        Tag = itm
                    };
                    if (itm.Icon != null)
                        bt.Icon = itm.Icon;
                    bt.BackgroundColor = Color.Transparent;
                    bt.HorizontalContentAlignment = TextAlignment.Start;
                    bt.Margin = new Thickness(6.0, 0.0, 6.0, 0.0);
                    bt.HeightRequest = GEOWertWF.Klassen.Konstanten.Größen.StandardButton;
                    bt.Text = itm.Text;

                    // All buttons share one handler, and the Tag identifies which item was chosen.
                    bt.Clicked += Btn_Clicked;
                    s.Children.Add(bt);
                }
                else
                {
                    s.Children.Add(new BoxView()
                    {
                        Margin = new Thickness(0, 24),
                        HeightRequest = 1.0,
                        BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.BlaueFarbeDunkel
                    });
                }
            }

            scr.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            scr.Content = s;
            p.Children.Add(scr);
            p.Children.Add(new BoxView()
            {
                Margin = new Thickness(0, 24),
                HeightRequest = 1.0,
                BackgroundColor = GEOWertWF.Klassen.Konstanten.Farben.BlaueFarbeDunkel
            });

            GsMobileButton Button1utton = null;
            // A null, empty or whitespace-only caption produces no footer button; the same rule
            // applies to Button2Text and Button3Text.
            if (!string.IsNullOrWhiteSpace(Button1))
            {
                Button1utton = new GsMobileButton()
                {
                    HeightRequest = GEOWertWF.Klassen.Konstanten.Größen.StandardButton,
                    Text = Button1,
                    TextColor = GEOWertWF.Klassen.Konstanten.Farben.BlaueFarbeHell,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 0, 6)
                };
                Button1utton.Clicked += Btn_Clicked;
                Button1utton.Tag = new GsActionSheetItem(Button1); ;
            }

            // With a second or third caption present, the footer becomes a right-aligned row in
            // the order Button1, Button2, Button3. For example, "Abbrechen" and "OK" give the row
            // [Abbrechen][OK].
            if (!string.IsNullOrWhiteSpace(Button2Text) || !string.IsNullOrWhiteSpace(Button3Text))
            {
                GsMobileButton Button2 = null;
                GsMobileButton Button3 = null;
                var Buttons = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Buttons.HorizontalOptions = LayoutOptions.End;
                // The row is one standard button height plus one spacing unit tall.
                Buttons.HeightRequest = GEOWertWF.Klassen.Konstanten.Größen.StandardButton + GEOWertWF.Klassen.Konstanten.Größen.Spacing;
                Buttons.Margin = new Thickness(0);
                Buttons.Padding = new Thickness(0);

                if (!string.IsNullOrWhiteSpace(Button2Text))
                {
                    Button2 = new GsMobileButton()
                    {
                        HeightRequest = GEOWertWF.Klassen.Konstanten.Größen.StandardButton,
                        Text = Button2Text,
                        TextColor = GEOWertWF.Klassen.Konstanten.Farben.BlaueFarbeHell,
                        BackgroundColor = Color.Transparent,
                        Margin = new Thickness(0, 0, 0, 6)
                    };
                    Button2.Clicked += Btn_Clicked;
                    Button2.Tag = new GsActionSheetItem(Button2Text);
                }

                if (!string.IsNullOrWhiteSpace(Button3Text))
                {
                    Button3 = new GsMobileButton()
                    {
                        HeightRequest = GEOWertWF.Klassen.Konstanten.Größen.StandardButton,
                        Text = Button3Text,
                        TextColor = GEOWertWF.Klassen.Konstanten.Farben.BlaueFarbeHell,
                        BackgroundColor = Color.Transparent,
                        Margin = new Thickness(0, 0, 0, 6)
                    };
                    Button3.Clicked += Btn_Clicked;
                    Button3.Tag = new GsActionSheetItem(Button3Text);
                }

                if (Button1utton != null)
                    Buttons.Children.Add(Button1utton);
                if (Button2 != null)
                    Buttons.Children.Add(Button2);
                if (Button3 != null)
                    Buttons.Children.Add(Button3);
                p.Children.Add(Buttons);
            }
            else
            {
                // Button1 is the only footer caption, so it sits directly under the list rather
                // than in a row.
                if (Button1utton != null)
                    p.Children.Add(Button1utton);
            }

            Content = p;


            // The source is created before Show so that a tap cannot arrive before there is a task
            // to complete.
            TaskCompletionSource = new TaskCompletionSource<GsActionSheetItem>();
            Show();
            // Suspends the caller until a button tap sets the result.
            return await TaskCompletionSource.Task;
        }

        void Btn_Clicked(object sender, EventArgs e)
        {
            // A second click before Close takes effect is absorbed: the first choice stands.
            TaskCompletionSource.TrySetResult((GsActionSheetItem)((GsMobileButton)sender).Tag);
            // The result is set before Close.
            Close();
        }
    }
}
