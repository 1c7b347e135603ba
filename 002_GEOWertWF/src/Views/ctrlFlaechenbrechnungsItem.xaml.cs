/*
 * Shows one area-calculation row (the BerechnungsAnsatz in BindingContext) as three entry boxes
 * for A, B and the area, plus buttons for knee wall, averaging and more actions. When the binding
 * context is set, the view subscribes to the row and its Mittel object, then redraws values, lock
 * states, text colour and the equals sign whenever those report a change. Edited text is parsed
 * back into the row when a box loses focus or input is completed. After redraws and edits,
 * frmRaum.Current.Berechnung.CheckNeuEingabe is asked for a row that should get focus next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GEOWertWF.Klassen;
using GEOWertWF.Converter;
using IXRITRA.Logging;
using IXRITRA.XF.Controls;
using GEOwert.Mvvm;
using GEOwert.Projekt.Gebaude.Flaechenberechnung;
using Serilog;

namespace GEOWertWF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ctrlFlaechenbrechnungsItem : ContentView
    {
        #region Deklarationen

        ILogger log = Log.Logger.ForContext<ctrlFlaechenbrechnungsItem>();
        /// <summary>
        /// Used in both directions: numbers become text with parameter 2, and typed text becomes
        /// decimal with a null parameter.
        /// </summary>
        NumericToString con = new NumericToString();

        #endregion

        #region Ctor

        public ctrlFlaechenbrechnungsItem()
        {
            InitializeComponent();
            log.TraceStart(".ctor");
        }

        #endregion

        #region Properties

        public ICommand SteckeMessen { get; private set; }
        /// <summary>
        /// A null context gives null, which the drawing methods check; a context of another type
        /// makes this cast throw.
        /// </summary>
        BerechnungsAnsatz Ansatz => (BerechnungsAnsatz)BindingContext;

        #endregion

        #region Overrides

        /// <summary>
        /// The handlers are attached before the first draw, so changes made while drawing are also
        /// shown. BeschreibeValues ends in CheckNeuEingabe, which needs frmRaum.Current to be set
        /// when a context arrives.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                Ansatz.PropertyChanged += Ansatz_PropertyChanged;
                Ansatz.Mittel.PropertyChanged += Mittel_PropertyChanged;
                BeschreibeValues();
                BeschreibeAbzug();
                BeschreibeMultiplikator();
            }
        }

        #endregion

        private void Mittel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BeschreibeValues();
        }

        /// <summary>
        /// Each branch returns, so one notification triggers at most one redraw; names not listed
        /// here are ignored.
        /// </summary>
        private void Ansatz_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Abzug")
            {
                BeschreibeAbzug();
                return;
            }

            if (e.PropertyName == "Multiplikator")
            {
                BeschreibeMultiplikator();
                return;
            }

            if (e.PropertyName == "Fokussieren")
            {
                // The model's "Fokussieren" notification puts the keyboard on the first measure
                // box of this row.
                txtA.Focus();
                return;
            }

            if (e.PropertyName == "hatDrempel")
            {
                BeschreibeAbzug();
                return;
            }

            // "Fläche" must match the model's property name exactly, including the umlaut. A room
            // switched to lump sums (IsPauschal) changes the area and the locks of every row.
            if (e.PropertyName == "A" || e.PropertyName == "B" || e.PropertyName == "Fläche" || e.PropertyName == "IsPauschal")
            {
                BeschreibeValues();
                return;
            }
        }

        /// <summary>
        /// Lock rules: with averaging, A, B and the area are all read-only; with lump sums, only A
        /// and B are locked and the area stays editable; otherwise all three are editable. Any
        /// exception is logged rather than rethrown, so one faulty row cannot break the page.
        /// </summary>
        private void BeschreibeValues()
        {
            try
            {
                if (Ansatz == null)
                {
                    return;
                }

                if (Ansatz.hatDrempel)
                {
                    // The button is drawn highlighted when the row has a knee wall and plain on
                    // white otherwise.
                    btnDrempel.ImageSource = Klassen.Konstanten.Icons.Drempel.Hell;
                    btnDrempel.BackgroundColor = Klassen.Konstanten.Farben.DetailColor;
                }
                else
                {
                    btnDrempel.ImageSource = Klassen.Konstanten.Icons.Drempel.Farbig;
                    btnDrempel.BackgroundColor = Color.White;
                }

                if (Ansatz.Mittel.hatMittelung())
                {
                    txtA.IsReadOnly = true;
                    txtB.IsReadOnly = true;
                    txtErgebnis.IsReadOnly = true;
                }
                else
                {
                    if (Ansatz.IsPauschal)
                    {
                        txtA.IsReadOnly = true;
                        txtB.IsReadOnly = true;
                    }
                    else
                    {
                        txtA.IsReadOnly = false;
                        txtB.IsReadOnly = false;
                    }
                    txtErgebnis.IsReadOnly = false;
                }

                // Averaged measures are wrapped in parentheses, which marks them as derived from
                // the averaging page and not typed in.
                if (Ansatz.Mittel.hatMittelung())
                {
                    txtA.Text = "(" + (string)con.Convert(Ansatz.A, typeof(string), 2, null) + ")";
                    txtB.Text = "(" + (string)con.Convert(Ansatz.B, typeof(string), 2, null) + ")";
                    txtErgebnis.Text = (string)con.Convert(Ansatz.Fläche, typeof(string), 2, null);
                }
                else
                {
                    txtA.Text = (string)con.Convert(Ansatz.A, typeof(string), 2, null);
                    txtB.Text = (string)con.Convert(Ansatz.B, typeof(string), 2, null);
                    txtErgebnis.Text = (string)con.Convert(Ansatz.Fläche, typeof(string), 2, null);
                }

                CheckNeuEingabe();
            }
            catch (Exception ex)
            {
                log.Error(ex, "BeschreibeValues");
            }
        }

        /// <summary>
        /// A share or multiplier other than 1 replaces "=" with "&lt;&gt;", because the area is
        /// then not just the product shown. For example, 0.5 gives "&lt;&gt;" and 1 gives "=".
        /// </summary>
        private void BeschreibeMultiplikator()
        {
            if (Ansatz != null)
            {
                if (Ansatz.Multiplikator != 1)
                {
                    lblGleichZeichen.Text = "<>";
                }
                else
                {
                    lblGleichZeichen.Text = "=";
                }
            }
        }

        /// <summary>
        /// Deduction rows show their area in red, so they stand out from rows that add area.
        /// </summary>
        private void BeschreibeAbzug()
        {
            log.TraceStart("BeschreibeAbzug");

            if (Ansatz != null)
            {
                if (Ansatz.Abzug == true)
                {
                    txtErgebnis.TextColor = Klassen.Konstanten.Farben.RoteFarbe;
                }
                else
                {
                    txtErgebnis.TextColor = Klassen.Konstanten.Farben.TextHell;
                }
            }
            else
            {
                log.Warning("Ansatz NULL");
            }
        }

        private void btnAddAbzug_Clicked(object sender, EventArgs e)
        {
            // Only the model is changed here; the colour follows through Ansatz_PropertyChanged
            // when the row reports "Abzug".
            Ansatz.Abzug = !Ansatz.Abzug;
        }

        /// <summary>
        /// Empty input stores 0, so clearing a field sets its value to zero; unreadable text, such
        /// as a typo or the parenthesised averaged value, leaves the stored value unchanged.
        /// </summary>
        private void ValuesEinlesen(object sender)
        {
            decimal Wert;
            Wert = 0;
            string neu = ((GsEntryBox)sender).Text;

            try
            {
                if (!string.IsNullOrWhiteSpace(neu))
                {
                    Wert = (decimal)con.Convert(neu, typeof(decimal), null, null);
                }
            }
            catch
            {
                return;
            }

            // The sender decides which value is written. A box other than these three is parsed
            // but stores nothing.
            if (sender == txtA)
            {
                Ansatz.A = Wert;
            }
            else if (sender == txtB)
            {
                Ansatz.B = Wert;
            }
            else if (sender == txtErgebnis)
            {
                Ansatz.Fläche = Wert;
            }
        }

        /// <summary>
        /// Called after every redraw and every edit. If the room's calculation returns a row, that
        /// row is asked to take focus, which can move focus away from the box just edited.
        /// </summary>
        void CheckNeuEingabe()
        {
            log.TraceStart("CheckNeuEingabe");
            BerechnungsAnsatz neuerAnsatz = frmRaum.Current.Berechnung.CheckNeuEingabe();
            if (neuerAnsatz != null)
            {
                neuerAnsatz.Fokusieren();
            }
        }

        #region Touchevents

        private void txt_Unfocused(object sender, FocusEventArgs e)
        {
            ValuesEinlesen(sender);
            CheckNeuEingabe();
        }

        private void txt_Completed(object sender, EventArgs e)
        {
            ValuesEinlesen(sender);

            // Completing A moves on to B before the check runs, so the check can still send focus
            // elsewhere.
            if (sender == txtA)
            {
                txtB.Focus();
            }
            CheckNeuEingabe();
        }

        /// <summary>
        /// Builds an action sheet of text labels and acts on the label that comes back, so each
        /// case string must match its list entry exactly.
        /// </summary>
        private async void btnMehr_Clicked(object sender, EventArgs e)
        {
            log.TraceStart("btnMehr_Clicked");

            try
            {
                List<string> lst = new List<string>();

                // The first entry switches between "ohne Abzug" and "als Abzug" depending on the
                // row's current deduction state, so only the opposite state is offered.
                if (Ansatz.Abzug == true)
                {
                    lst.Add("ohne Abzug");
                }
                else
                {
                    lst.Add("als Abzug");
                }
                lst.Add("Anteilig");
                lst.Add("Mitteln");
                lst.Add("Maße einsprechen");
                lst.Add("Notizen");
                lst.Add("Löschen");

                // The cancel button is "Abbruch" and there is no destructive button. The chosen
                // label is logged before it is handled.
                string Auswahl = await frmRaum.Current.DisplayActionSheet(string.Empty, "Abbruch", string.Empty, lst.ToArray());
                log.Information("Benutzerauswahl {0}", Auswahl);
                // Dismissing the sheet returns here and skips the final CheckNeuEingabe.
                if (string.IsNullOrWhiteSpace(Auswahl))
                {
                    return;
                }

                switch (Auswahl)
                {

                    case "ohne Abzug":
                        Ansatz.Abzug = false;
                        break;
                    case "Löschen":
                        // Deletion needs a "Ja" confirmation; the row is then removed from the
                        // room calculation's list of rows.
                        if (await frmRaum.Current.DisplayAlert(string.Empty, "Eintrag löschen?", "Ja", "Nein"))
                        {
                            frmRaum.Current.Berechnung.lstBerechnungsAnsätze.Remove(Ansatz);
                        }
                        break;
                    case "Anteilig":
                        List<decimal> AnteiligeOptionen = new List<decimal>();
                        AnteiligeOptionen.Add(0.25m);
                        AnteiligeOptionen.Add(0.5m);
                        AnteiligeOptionen.Add(0.75m);
                        AnteiligeOptionen.Add(1.0m);

                        // The labels are formatted as whole percentages in the current culture,
                        // for example 0.25m becomes "25 %" under German settings. They are kept in
                        // the same order as the decimals so an index maps back.
                        var OptionsItems = AnteiligeOptionen.Select(x => x.ToString("P0")).ToArray();

                        string NeueAnteil;
                        NeueAnteil = await frmRaum.Current.DisplayActionSheet("Anteil oder Multiplikator",
                                                                              "Abbruch", 
                                                                              "manuell", 
                                                                              OptionsItems);

                        // A null result (dismissed) or "Abbruch" (cancel button) leaves the share;
                        // the whole handler returns here, so CheckNeuEingabe at the end is skipped
                        // for this path only.
                        if (NeueAnteil == null || NeueAnteil == "Abbruch")
                        {
                            //Auswahl nur geschlossen
                            return;
                        }
                        else if (NeueAnteil == "manuell")
                        {
                            // The prompt is pre-filled with the current multiplier and uses a
                            // numeric keyboard; -1 sets no length limit. Cancelling returns null,
                            // TryParse then fails and the multiplier stays unchanged. Parsing
                            // follows the current culture, so "1,5" gives 1.5 under German
                            // settings.
                            NeueAnteil = await frmRaum.Current.DisplayPromptAsync(string.Empty,
                                                                               "Anteil oder Multiplikator",
                                                                               "Ja",
                                                                               "Abbruch", "1",
                                                                               -1,
                                                                               Keyboard.Numeric,
                                                                               Ansatz.Multiplikator.ToString());

                            if (decimal.TryParse(NeueAnteil, out decimal Result))
                            {
                                Ansatz.Multiplikator = Result;
                            }
                        }
                        else
                        {
                            // The chosen label is mapped back through its position. For example,
                            // the second label gives AnteiligeOptionen[1] = 0.5m.
                            Ansatz.Multiplikator = AnteiligeOptionen[OptionsItems.ToList().IndexOf(NeueAnteil)];
                        }
                        break;
                    case "als Abzug":
                        if (Ansatz == null)
                        {
                            log.Error("Ansatz ist NULL");
                        }
                        Ansatz.Abzug = true;
                        break;
                    case "Notizen":
                        // The notes page gets this row and is pushed animated onto the Shell
                        // navigation stack.
                        await Shell.Current.Navigation.PushAsync(new frmNotiz(Ansatz), true);
                        break;
                    case "Maße einsprechen":
                        // Spoken text is handed to BerechnungsSpracherkennung, and the row updates
                        // itself from it. A false result shows a hint to speak numbers without
                        // units. Empty recognition does nothing.
                        var Spracheingabe = await App.SpracheZuText.GetSpracheZuText("Berechnungsansatz");
                        if (!string.IsNullOrWhiteSpace(Spracheingabe))
                        {
                            if (!Ansatz.UpdatePerSprachString(new GEOwert.Projekt.Spracherkennung.BerechnungsSpracherkennung(Spracheingabe)))
                            {
                                await frmRaum.Current.DisplayAlert("Formel nicht verstanden", "Sprechen Sie Ihre Formel bitte ohne Einheiten / Einheitenkürzel ein\n\nBsp:\n 2,5 mal 3,67 oder 250 mal 367", 
                                   "OK");
                            }
                        }
                        break;
                    case "Mitteln":
                        // Reuses the averaging button handler with a placeholder sender, since
                        // that handler uses neither argument.
                        btnMittel_Clicked(new object(), new EventArgs());
                        break;
                    case "un. Raummessung":
                        await Shell.Current.Navigation.PushAsync(new Views.Projektauswahl.Projekt.Gebaude.Geschoss.Raum.frmUnregelmäßigeRaummessung(), true);
                        break;
                    default:
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from any action are logged, and control continues to the check below.
                log.Error(ex);
            }
            // Reached by every path that did not return early, including deletion, so focus can
            // move on after the list changed.
            CheckNeuEingabe();
        }

        private async void btnDrempel_Clicked(object sender, EventArgs e)
        {
            // Opens the knee-wall page for this row. Changes made there come back through the
            // row's property notifications.
            await Shell.Current.Navigation.PushAsync(new Views.frmDrempelEingabe(Ansatz));
        }

        private async void btnMittel_Clicked(object sender, EventArgs e)
        {
            // Opens the averaging page for this row. Once averaging is set there, BeschreibeValues
            // locks the boxes and shows A and B in parentheses.
            await Shell.Current.Navigation.PushAsync(new Views.frmMittellEingabe(Ansatz), true);
        }


        #endregion
    }
}
