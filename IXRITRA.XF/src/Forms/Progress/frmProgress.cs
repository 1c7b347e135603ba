using IXRITRA.Funktionen.WebApi.BlobStorage;
using IXRITRA.Logging;
using Serilog;
using Xamarin.Forms;

namespace IXRITRA.XF.Forms.Progress
{
    /// <summary>
    /// Fortschrittsanzeige als modale Seite mit Titel, Meldung, Fortschrittsbalken und Abbrechen-Schaltfläche
    /// (bricht CancellationTokenSource ab). Sichtbar ab Show oder PerformStep bis Close oder Dispose; alle Aufrufe
    /// sind aus jedem Thread erlaubt und laufen der Reihe nach im UI-Thread, auch die mehrerer Anzeigen: das Close
    /// der einen kommt vor dem Show der nächsten, sonst bliebe sie unter dieser im Modal-Stapel stehen.
    /// </summary>
    public class frmProgress : IDisposable
    {
        #region Variablen

        private readonly ContentPage seite;
        private readonly Label lblTitel = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
        private readonly Label lblMeldung = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly ProgressBar pgbFortschritt = new ProgressBar { IsVisible = false };
        private static readonly object sperre = new object();
        private static Task ablauf = Task.CompletedTask;
        private bool offen;

        #endregion

        #region Eigenschaften

        public CancellationTokenSource CancellationTokenSource { get; }

        public string Titel
        {
            get => lblTitel.Text;
            set => Ausführen(() => lblTitel.Text = value, null);
        }

        #endregion

        #region Initialisierung

        public frmProgress() : this(new CancellationTokenSource())
        {
        }

        public frmProgress(CancellationTokenSource cancellationTokenSource)
        {
            CancellationTokenSource = cancellationTokenSource;
            var btnAbbrechen = new Button { Text = "Abbrechen" };
            btnAbbrechen.Clicked += (s, e) =>
            {
                Log.Logger.Information("Fortschritt abgebrochen: {Titel}", lblTitel.Text);
                CancellationTokenSource.Cancel();
                Close();
            };
            seite = new ContentPage
            {
                Title = "Bitte warten",
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(24),
                    Children = { lblTitel, lblMeldung, pgbFortschritt, btnAbbrechen }
                }
            };
        }

        #endregion

        #region Anzeige

        public void Show()
        {
            Ausführen(null, true);
        }

        public void Show(string meldung)
        {
            Ausführen(() => lblMeldung.Text = meldung, true);
        }

        /// <summary>Fortschritt in Prozent (0 - 100).</summary>
        public void PerformStep(int prozent)
        {
            Ausführen(() =>
            {
                pgbFortschritt.IsVisible = true;
                pgbFortschritt.Progress = Math.Clamp(prozent, 0, 100) / 100.0;
            }, true);
        }

        public void Close()
        {
            Ausführen(null, false);
        }

        /// <summary>
        /// Fortschritt einer Übertragung (z.B. Upload in Stücken) mit dieser Meldung und Prozent anzeigen.
        /// </summary>
        public ProgressDelegate SetBlobStorage(string meldung)
        {
            Show(meldung);
            return (bytes, totalBytes, totalBytesExpected) =>
            {
                if (totalBytesExpected > 0)
                    PerformStep((int)(100 * totalBytes / totalBytesExpected));
            };
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Ändert die Anzeige im UI-Thread und öffnet (anzeigen true) oder schließt (false) sie; in Aufrufreihenfolge.
        /// </summary>
        private void Ausführen(Action änderung, bool? anzeigen)
        {
            lock (sperre)
            {
                ablauf = ablauf.ContinueWith(_ => Device.InvokeOnMainThreadAsync(async () =>
                {
                    änderung?.Invoke();
                    var navigation = Application.Current.MainPage.Navigation;
                    if (anzeigen == true && !offen)
                    {
                        offen = true;
                        Log.Logger.TraceStart("Fortschritt anzeigen");
                        await navigation.PushModalAsync(seite, false);
                    }
                    else if (anzeigen == false && offen)
                    {
                        offen = false;
                        if (navigation.ModalStack.LastOrDefault() == seite)
                            await navigation.PopModalAsync(false);
                    }
                }), TaskScheduler.Default).Unwrap();
            }
        }

        #endregion
    }
}
