// Stands in for the phone (the Android platform project): its screen as plain text, its touches as commands, its dialogs.
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// The text screen: <see cref="Ausgabe"/> prints the current page with numbered elements, <see cref="Befehl"/> runs
    /// one input line (a command, or the answer to the open dialog) on the UI thread and waits until the app is idle.
    /// </summary>
    public class Bildschirm
    {
        /// <summary>A list row: the list, its index and item, the cell (ListView) and the realised view.</summary>
        public record Zeile(View Liste, int Index, object Item, Cell Zelle, View Ansicht);
        sealed record Dialog(string Text, Action<string> Antwort);

        readonly UiThread _ui;
        readonly List<Dialog> _dialoge = new();
        readonly List<string> _meldungen = new();
        readonly List<object> _elemente = new();
        readonly ConditionalWeakTable<VisualElement, object> _gehakt = new();
        readonly ConditionalWeakTable<Element, Dictionary<object, View>> _zeilen = new();
        readonly ConditionalWeakTable<Shell, View> _kopf = new();
        static readonly BindablePropertyKey IsFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        readonly HashSet<View> _zeilenWurzeln = new();
        VisualElement _fokus;
        Page _oben;

        /// <summary>Answers given in advance: the next dialog that opens takes the first one.</summary>
        public ConcurrentQueue<string> Antworten { get; } = new();
        /// <summary>Further commands (word → action with the rest of the line), run on the UI thread.</summary>
        public Dictionary<string, Action<string>> Befehle { get; } = new();
        /// <summary>How long to wait for pending event handlers when the UI thread has nothing to do.</summary>
        public int WartezeitMs { get; set; } = int.TryParse(Environment.GetEnvironmentVariable("GEOWERT_HOST_WARTEN"), out var ms) ? ms : 2500;
        public bool Beendet { get; private set; }
        /// <summary>The screen that answers the dialogs (the last one made; tests may make several in one process).</summary>
        public static Bildschirm Aktuell { get; private set; }
        public VisualElement Fokus => _fokus;

        public Bildschirm(UiThread ui)
        {
            _ui = ui;
            if (Aktuell != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(Aktuell, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Aktuell, Page.ActionSheetSignalName);
                MessagingCenter.Unsubscribe<Page, PromptArguments>(Aktuell, Page.PromptSignalName);
            }
            Aktuell = this;
            _ui.NachJederArbeit = Aktualisieren;
            _ui.Fehler = e => { Console.Error.WriteLine("FEHLER: " + e); Melden("FEHLER: " + e.GetType().Name + ": " + e.Message); };
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => Öffnen(
                $"MELDUNG: {a.Title}\n  {a.Message}\n  " + (a.Accept != null ? $"[1] {a.Accept}  [2] {a.Cancel}" : $"[Enter] {a.Cancel}"),
                s => a.SetResult(a.Accept != null && (s.Trim() == "1" || Gleich(s, a.Accept)))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) =>
            {
                var wahl = (a.Buttons ?? Enumerable.Empty<string>()).Append(a.Destruction).Where(b => b != null).ToList();
                Öffnen($"AUSWAHL: {a.Title}\n" + string.Concat(wahl.Select((b, i) => $"  [{i + 1}] {b}\n")) + $"  [Enter] {a.Cancel}",
                    s => a.SetResult(Wahl(wahl, s) ?? a.Cancel));
            });
            // An empty line cancels with null. A device returns "" when OK is pressed on an empty
            // field, but here an empty answer is only reachable through '=' when the default is
            // empty.
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => Öffnen(
                $"EINGABE: {a.Title}\n  {a.Message}\n  Vorgabe: \"{a.InitialValue}\" ('=' übernimmt sie, Enter = {a.Cancel})",
                s => a.SetResult(s == "" ? null : s == "=" ? a.InitialValue ?? "" : s)));
        }

        #region Dialoge

        /// <summary>A question of the platform (speech, camera, scanner…), answered by the next input line.</summary>
        public Task<string> Frage(string text)
        {
            var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Öffnen(text, s => tcs.TrySetResult(s));
            return tcs.Task;
        }

        void Öffnen(string text, Action<string> antwort)
        {
            if (Antworten.TryDequeue(out var a)) { Melden(text + "\n  → " + a); _ui.Post(() => antwort(a)); }
            else lock (_dialoge) _dialoge.Add(new Dialog(text, antwort));
        }

        Dialog OffenerDialog { get { lock (_dialoge) return _dialoge.FirstOrDefault(); } }

        public void Melden(string text) { lock (_meldungen) _meldungen.Add(text); }

        static bool Gleich(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        static string Wahl(IList<string> wahl, string s) =>
            int.TryParse(s, out var n) && n >= 1 && n <= wahl.Count ? wahl[n - 1] : wahl.FirstOrDefault(w => Gleich(w, s));

        #endregion

        #region Befehle

        /// <summary>Runs one input line and waits until the app is idle or asks something.</summary>
        public void Befehl(string zeile)
        {
            if (zeile == null) { Beendet = true; return; }
            zeile = zeile.TrimEnd('\r');
            var dialog = OffenerDialog;
            int basis = _ui.Operationen;
            if (dialog != null)
            {
                basis = Math.Max(0, basis - 1);
                lock (_dialoge) _dialoge.Remove(dialog);
                _ui.Post(() => dialog.Antwort(zeile));
            }
            else
            {
                var teile = zeile.Trim().Split(' ', 2);
                string wort = teile[0].ToLowerInvariant(), rest = teile.Length > 1 ? teile[1].Trim() : "";
                if (wort == "quit") { Beendet = true; return; }
                _ui.Post(() =>
                {
                    try { Ausführen(wort, rest, zeile); }
                    catch (Exception e)
                    {
                        e = e is TargetInvocationException t ? t.InnerException : e;
                        if (e is not ArgumentException) Console.Error.WriteLine(e);
                        Melden("Nicht möglich: " + e.Message);
                    }
                });
            }
            Warten(basis);
        }

        void Ausführen(string wort, string rest, string zeile)
        {
            Aufbauen(new StringBuilder());
            var app = Application.Current;
            var eigene = new[] { "tap", "type", "focus", "hold", "drag", "back", "menu", "sleep", "resume" };
            if (_popup != null && !eigene.Contains(wort) && !Befehle.ContainsKey(wort)) { PopupAntwort(zeile); return; }
            switch (wort)
            {
                case "": break;
                case "tap": Tippen(Element(rest)); break;
                case "type": var t = rest.Split(' ', 2); Eingeben(Element(t[0]), t.Length > 1 ? t[1] : ""); break;
                case "focus": Fokussieren(Element(rest) as VisualElement); break;
                case "hold": Halten(Element(rest)); break;
                case "drag": var d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries); Ziehen(Element(d[0]), Element(d[1])); break;
                case "back": Zurück(); break;
                case "menu": if (app.MainPage is Shell s) s.FlyoutIsPresented = !s.FlyoutIsPresented; break;
                case "sleep": app.SendSleep(); break;
                case "resume": app.SendResume(); break;
                default:
                    if (Befehle.TryGetValue(wort, out var befehl)) befehl(rest);
                    else Melden("Unbekannter Befehl: " + zeile);
                    break;
            }
        }

        object Element(string nummer) =>
            int.TryParse(nummer, out var n) && n >= 1 && n <= _elemente.Count ? _elemente[n - 1] : throw new ArgumentException("Kein Element " + nummer);

        /// <summary>
        /// Waits until the UI thread is idle and no more than <paramref name="basis"/> event handlers are pending (more
        /// may rest for WartezeitMs, e.g. awaiting a delay or the network), or a dialog or popup is open.
        /// </summary>
        public void Warten(int basis = 0)
        {
            var ende = Environment.TickCount64 + 60000;
            while (Environment.TickCount64 < ende)
            {
                Thread.Sleep(15);
                if (OffenerDialog != null) return;
                if (!_ui.Leer) continue;
                if (_ui.Operationen <= basis) { Thread.Sleep(30); if (_ui.Leer) return; continue; }
                if (_ui.MillisekundenSeitArbeit > WartezeitMs || _ui.Abfragen(() => OffenesPopup(ObersteSeite()) != null)) return;
            }
        }

        void Tippen(object z)
        {
            if (z is VisualElement { IsEnabled: false } || z is MenuItem { IsEnabled: false }) { Melden("Ist ausgeschaltet"); return; }
            switch (z)
            {
                case Zeile r: ZeileTippen(r); break;
                case MenuItem m: ((IMenuItemController)m).Activate(); break;
                case Button b: b.SendClicked(); break;
                case ImageButton ib: ib.SendClicked(); break;
                case CheckBox c: c.IsChecked = !c.IsChecked; break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case InputView iv: Fokussieren(iv); break;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    break;
                default: if (!Klicken(z)) Melden("Nicht tippbar"); break;
            }
        }

        /// <summary>Buttons of other libraries: their SendClicked, else their Clicked event.</summary>
        static bool Klicken(object o)
        {
            for (var t = o.GetType(); t != null && t != typeof(View); t = t.BaseType)
            {
                var m = t.GetMethod("SendClicked", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
                if (m != null) { m.Invoke(o, null); return true; }
                if (t.GetField("Clicked", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o) is Delegate d) { d.DynamicInvoke(o, EventArgs.Empty); return true; }
            }
            return false;
        }

        void ZeileTippen(Zeile r)
        {
            switch (r.Liste)
            {
                case ListView lv: lv.NotifyRowTapped(r.Index, r.Zelle); break;
                case CarouselView cv: cv.Position = r.Index; cv.CurrentItem = r.Item; break;
                case SelectableItemsView sv when sv.SelectionMode == SelectionMode.Multiple:
                    if (!sv.SelectedItems.Remove(r.Item)) sv.SelectedItems.Add(r.Item);
                    break;
                case SelectableItemsView sv: if (sv.SelectionMode == SelectionMode.Single) sv.SelectedItem = r.Item; break;
                default:
                    var modus = r.Liste.GetType().GetProperty("SelectionMode")?.GetValue(r.Liste);
                    if (modus != null && modus.ToString() != "None") r.Liste.GetType().GetProperty("SelectedItem")?.SetValue(r.Liste, r.Item);
                    break;
            }
            foreach (var g in r.Ansicht?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new()) g.SendTapped(r.Ansicht);
        }

        void Eingeben(object z, string text)
        {
            if (z is not InputView iv) { Melden("Keine Eingabe"); return; }
            Fokussieren(iv);
            // The whole text is set at once, so TextChanged fires a single time, and Completed is
            // always sent. On a device, each keystroke raises TextChanged and an Entry sends
            // Completed only on its return key.
            iv.Text = text;
            (iv as Entry)?.SendCompleted();
            (iv as Editor)?.SendCompleted();
            iv.Unfocus();
        }

        void Fokussieren(VisualElement v)
        {
            if (v == null) { Melden("Nicht fokussierbar"); return; }
            Haken(v);
            v.Focus();
        }

        /// <summary>Does the renderer's part of Focus()/Unfocus(): sets IsFocused, so Focused/Unfocused fire; one element has the focus.</summary>
        void Haken(VisualElement v)
        {
            if (_gehakt.TryGetValue(v, out _)) return;
            _gehakt.Add(v, null);
            ((IVisualElementController)v).FocusChangeRequested += (s, a) => { a.Result = true; FokusSetzen(v, a.Focus); };
        }

        void FokusSetzen(VisualElement v, bool an)
        {
            if (an && _fokus != null && _fokus != v) FokusSetzen(_fokus, false);
            if (an) _fokus = v; else if (_fokus == v) _fokus = null;
            v.SetValueFromRenderer(IsFocusedKey, an);
        }

        /// <summary>Long press: the command an effect attaches to the view (static GetCommand), else a row's only context action.</summary>
        void Halten(object z)
        {
            var v = z is Zeile r ? r.Ansicht : z as View;
            foreach (var effekt in v?.Effects ?? new List<Effect>())
            {
                var t = effekt.GetType();
                if (t.GetMethod("GetCommand", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { v }) is not ICommand cmd) continue;
                var p = t.GetMethod("GetCommandParameter", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { v });
                if (cmd.CanExecute(p)) cmd.Execute(p); else Melden("Langer Druck geht gerade nicht");
                return;
            }
            // With exactly one context action, that action runs at once. On Android, a long press
            // shows the row's context actions for the user to pick, so here rows with several
            // actions give only the message.
            if (z is Zeile { Zelle.ContextActions.Count: 1 } zeile) ((IMenuItemController)zeile.Zelle.ContextActions[0]).Activate();
            else Melden("Kein langer Druck an diesem Element");
        }

        /// <summary>Drag and drop: DragStarting of the first element's recognizer, Drop on the second's.</summary>
        void Ziehen(object von, object nach)
        {
            var drag = Erkenner<DragGestureRecognizer>(von);
            var drop = Erkenner<DropGestureRecognizer>(nach);
            if (drag == null || drop == null) { Melden("Nicht ziehbar"); return; }
            if (!drag.CanDrag || !drop.AllowDrop) { Melden("Ziehen ist gerade aus"); return; }
            var args = drag.SendDragStarting((VisualElement)drag.Parent);
            if (args.Cancel) return;
            // Only DragStarting, Drop and DropCompleted are raised. A device also raises DragOver
            // on drop targets while the finger moves, which this never does.
            drop.SendDrop(new DropEventArgs(args.Data.View)).ContinueWith(_ => drag.SendDropCompleted(new DropCompletedEventArgs()), TaskScheduler.FromCurrentSynchronizationContext());
        }

        static T Erkenner<T>(object z) where T : class
        {
            var v = z is Zeile r ? r.Ansicht : z as View;
            return v == null ? null : new[] { v }.Concat(v.Descendants().OfType<View>())
                .SelectMany(x => x.GestureRecognizers).OfType<T>().FirstOrDefault();
        }

        void Zurück()
        {
            var main = Application.Current.MainPage;
            if (main is Shell { FlyoutIsPresented: true } s) { s.FlyoutIsPresented = false; return; }
            if (_popup != null) { PopupAntwort(""); return; }
            var modal = main.Navigation.ModalStack;
            if (modal.Count > 0) { if (!modal[^1].SendBackButtonPressed()) main.Navigation.PopModalAsync(); }
            else if (!main.SendBackButtonPressed()) Melden("Erste Seite: Zurück schickte die App in den Hintergrund");
        }

        void PopupAntwort(string zeile)
        {
            var knöpfe = _elemente.Where(e => e is Button || e is View v && v.GetType().GetEvent("Clicked") != null).ToList();
            var knopf = int.TryParse(zeile, out var n) && n >= 1 && n <= _elemente.Count ? _elemente[n - 1]
                : knöpfe.FirstOrDefault(k => Gleich(k.GetType().GetProperty("Text")?.GetValue(k) as string, zeile));
            if (knopf != null) Tippen(knopf);
            else if (zeile == "") _popup.GetType().GetProperty("IsOpen").SetValue(_popup, false);
            else Melden("Keine solche Wahl: " + zeile);
        }

        #endregion

        #region Seite

        /// <summary>The page the user sees: top modal page, else the Shell's / NavigationPage's current page. Enables the platform on it.</summary>
        public static Page ObersteSeite()
        {
            Page p = Application.Current?.MainPage;
            if (p == null) return null;
            Plattform.PlattformAn(p);
            if (p.Navigation.ModalStack.Count > 0) p = p.Navigation.ModalStack[^1];
            while (true)
            {
                Plattform.PlattformAn(p);
                Page innen = null;
                switch (p)
                {
                    case Shell s:
                        if (s.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController inhalt && inhalt.Page == null) inhalt.GetOrCreateContent();
                        innen = s.CurrentPage;
                        break;
                    case NavigationPage n: innen = n.CurrentPage; break;
                    case FlyoutPage f: innen = f.Detail; break;
                    case TabbedPage t: innen = t.CurrentPage; break;
                }
                if (innen == null || innen == p) return p;
                p = innen;
            }
        }

        /// <summary>After each piece of UI work: the new top page appears, the previous one disappears (a renderer's part).</summary>
        void Aktualisieren()
        {
            var oben = ObersteSeite();
            if (oben == _oben) return;
            var alt = _oben;
            _oben = oben;
            alt?.SendDisappearing();
            oben?.SendAppearing();
        }

        /// <summary>The screen as text: messages, title, toolbar, numbered elements, and the open dialog.</summary>
        public string Ausgabe()
        {
            Warten(_ui.Operationen);
            var sb = new StringBuilder();
            lock (_meldungen) { foreach (var m in _meldungen) sb.Append("! ").AppendLine(m); _meldungen.Clear(); }
            var text = _ui.Send(() => { Aufbauen(sb); return sb.ToString(); });
            var dialog = OffenerDialog;
            return dialog == null ? text : text + "--- Dialog ---\n" + dialog.Text + "\n";
        }

        object _popup;

        void Aufbauen(StringBuilder sb)
        {
            _elemente.Clear();
            _zeilenWurzeln.Clear();
            var seite = ObersteSeite();
            if (seite == null) { sb.AppendLine("(keine Seite)"); return; }
            foreach (var cv in seite.Descendants().OfType<CarouselView>()) Karussell(cv);
            var modal = Application.Current.MainPage.Navigation.ModalStack.Count > 0 ? " (modal)" : "";
            sb.AppendLine($"=== {seite.Title}{modal} ===");
            if (Application.Current.MainPage is Shell { FlyoutIsPresented: true } shell)
            {
                sb.AppendLine("--- Menü ---");
                Durchlaufen(Kopf(shell), sb, 0);
                return;
            }
            _popup = OffenesPopup(seite);
            if (_popup != null) { sb.AppendLine("--- Popup ---"); Durchlaufen((Element)_popup, sb, 0, true); return; }
            foreach (var ti in seite.ToolbarItems) Hinzufügen(sb, 0, ti, "Werkzeug", Text(ti) + (ti.IsEnabled ? "" : " (aus)"));
            Durchlaufen(seite, sb, 0);
        }

        /// <summary>A carousel's renderer part: it shows an item as CurrentItem, the one at Position (after a removal the one now there).</summary>
        static void Karussell(CarouselView cv)
        {
            var items = cv.ItemsSource?.Cast<object>().ToList() ?? new();
            if (cv.CurrentItem == null ? items.Count == 0 : items.Contains(cv.CurrentItem)) return;
            cv.Position = Math.Max(0, Math.Min(cv.Position, items.Count - 1));
            cv.CurrentItem = items.Count == 0 ? null : items[cv.Position];
        }

        View Kopf(Shell s) => s.FlyoutHeader as View ?? _kopf.GetValue(s, _ =>
        {
            var v = s.FlyoutHeaderTemplate?.CreateContent() as View ?? new Label { Text = s.FlyoutHeader?.ToString() };
            v.BindingContext = s.FlyoutHeader ?? s.BindingContext;
            v.Parent = s;
            return v;
        });

        void Hinzufügen(StringBuilder sb, int tiefe, object element, string art, string text)
        {
            _elemente.Add(element);
            sb.Append(' ', tiefe * 2).Append('[').Append(_elemente.Count).Append("] ").Append(art).Append(": ").AppendLine(text);
        }

        static bool IstPopup(Element e) => e.GetType().GetProperty("IsOpen")?.PropertyType == typeof(bool) && e is View;
        static bool IstOffen(Element e) => (bool)e.GetType().GetProperty("IsOpen").GetValue(e);

        static IEnumerable<Element> Kinder(Element e)
        {
            var kinder = ((IElementController)e).LogicalChildren;
            if (kinder.Count > 0) return kinder;
            return e.GetType().GetProperty("Content")?.GetValue(e) is View v ? new[] { v } : Enumerable.Empty<Element>();
        }

        static Element OffenesPopup(Element e)
        {
            if (e == null || e is VisualElement { IsVisible: false }) return null;
            if (IstPopup(e)) return IstOffen(e) ? e : null;
            return Kinder(e).Select(OffenesPopup).FirstOrDefault(p => p != null);
        }

        static string Text(MenuItem m) => m.IconImageSource == null || Quelle(m.IconImageSource) == "" ? m.Text : $"Symbol {Quelle(m.IconImageSource)} {m.Text}".TrimEnd();
        static string Quelle(ImageSource q) => q switch { FileImageSource f => f.File, UriImageSource u => u.Uri?.ToString(), null => "-", _ => "(Bild)" };

        void Durchlaufen(Element e, StringBuilder sb, int tiefe, bool popup = false)
        {
            if (e is VisualElement { IsVisible: false } || !popup && IstPopup(e)) return;
            if (e is VisualElement ve) Haken(ve);
            string aus = e is VisualElement { IsEnabled: false } ? " (aus)" : "";
            string fokus = e is VisualElement { IsFocused: true } ? " *" : "";
            switch (e)
            {
                case ListView lv:
                    var zellen = lv.TemplatedItems;
                    for (int i = 0; i < zellen.Count; i++)
                    {
                        var zelle = zellen[i];
                        var ansicht = (zelle as ViewCell)?.View;
                        Hinzufügen(sb, tiefe, new Zeile(lv, i, zelle.BindingContext, zelle, ansicht), "Zeile", (zelle as TextCell)?.Text ?? (i + 1).ToString());
                        foreach (var ka in zelle.ContextActions) Hinzufügen(sb, tiefe + 1, ka, "Kontextaktion", Text(ka));
                        if (ansicht != null) { _zeilenWurzeln.Add(ansicht); Durchlaufen(ansicht, sb, tiefe + 1); }
                    }
                    return;
                case View liste when liste.GetType().GetProperty("ItemsSource")?.GetValue(liste) is IEnumerable quelle && liste.GetType().GetProperty("ItemTemplate") != null:
                    int n = 0;
                    foreach (var (item, ansicht) in Zeilen(liste, quelle))
                    {
                        Hinzufügen(sb, tiefe, new Zeile(liste, n, item, null, ansicht), "Zeile", (++n).ToString());
                        _zeilenWurzeln.Add(ansicht);
                        Durchlaufen(ansicht, sb, tiefe + 1);
                    }
                    return;
                case Label l: var lt = l.Text ?? l.FormattedText?.ToString(); if (!string.IsNullOrEmpty(lt)) Hinzufügen(sb, tiefe, l, "Text", lt); break;
                case Entry en: Hinzufügen(sb, tiefe, en, "Eingabe", $"\"{en.Text}\" ({en.Placeholder}){fokus}{aus}"); break;
                case Editor ed: Hinzufügen(sb, tiefe, ed, "Textfeld", $"\"{ed.Text}\" ({ed.Placeholder}){fokus}{aus}"); break;
                case Button b: Hinzufügen(sb, tiefe, b, "Knopf", (string.IsNullOrEmpty(b.Text) ? "Symbol " + Quelle(b.ImageSource) : b.Text) + aus); break;
                case ImageButton ib: Hinzufügen(sb, tiefe, ib, "Bildknopf", Quelle(ib.Source) + aus); break;
                case CheckBox c: Hinzufügen(sb, tiefe, c, "Haken", (c.IsChecked ? "[x]" : "[ ]") + aus); break;
                case Switch s: Hinzufügen(sb, tiefe, s, "Schalter", (s.IsToggled ? "an" : "aus") + aus); break;
                case ProgressBar pb: Hinzufügen(sb, tiefe, pb, "Fortschritt", $"{pb.Progress:P0}"); break;
                case View v when v.GetType().GetEvent("Clicked") != null && v.GetType().GetProperty("Text") != null:
                    Hinzufügen(sb, tiefe, v, "Knopf", v.GetType().GetProperty("Text").GetValue(v) + aus);
                    break;
                case Image img when img.Source != null || img.GestureRecognizers.Count > 0: Hinzufügen(sb, tiefe, img, "Bild", Quelle(img.Source)); break;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && !_zeilenWurzeln.Contains(v): Hinzufügen(sb, tiefe, v, "Tippfläche", v.GetType().Name); break;
            }
            foreach (var kind in Kinder(e).ToList()) Durchlaufen(kind, sb, tiefe, popup);
        }

        /// <summary>
        /// Rows of a CollectionView-like list: a list that lays out its rows itself gives its children; else they are
        /// realised from its ItemTemplate and kept while their item stays in the list.
        /// </summary>
        IEnumerable<(object, View)> Zeilen(View liste, IEnumerable quelle)
        {
            if (liste is Layout<View> selbst)
            {
                foreach (var kind in selbst.Children.ToList()) yield return (kind.BindingContext, kind);
                yield break;
            }
            var zeilen = _zeilen.GetOrCreateValue(liste);
            var items = quelle.Cast<object>().ToList();
            foreach (var weg in zeilen.Keys.Except(items).ToList())
            {
                if (liste is ItemsView iv) iv.RemoveLogicalChild(zeilen[weg]);
                zeilen.Remove(weg);
            }
            var vorlage = liste.GetType().GetProperty("ItemTemplate").GetValue(liste) as DataTemplate;
            // Every item gets its view at once and keeps it while it stays in the list. A
            // CollectionView on a device realises only rows near the visible area and recycles
            // them.
            foreach (var item in items)
            {
                if (!zeilen.TryGetValue(item, out var ansicht))
                {
                    var t = vorlage is DataTemplateSelector wahl ? wahl.SelectTemplate(item, liste) : vorlage;
                    var inhalt = t?.CreateContent();
                    ansicht = inhalt as View ?? (inhalt as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                    ansicht.BindingContext = item;
                    if (liste is ItemsView iv) iv.AddLogicalChild(ansicht); else ansicht.Parent = liste;
                    zeilen[item] = ansicht;
                }
                yield return (item, ansicht);
            }
        }

        #endregion
    }
}
