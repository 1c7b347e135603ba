using IXRITRA.Logging;
using Serilog;
using Xamarin.Forms;

namespace IXRITRA.XF.Funktionen
{
    /// <summary>
    /// Dienst der Plattform (per DependencyService registriert): Fensterleisten und App-Store des Geräts.
    /// </summary>
    public interface IAnwendungPlattform
    {
        void SetNavigationBarColor(System.Drawing.Color farbe);

        void SetStatusBarColor(System.Drawing.Color farbe);

        /// <summary>True, wenn der App-Store eine neuere Version als die installierte anbietet.</summary>
        Task<bool> IstNeuereVersionVerfügbarAsync();

        /// <summary>Öffnet die Seite der Anwendung im App-Store.</summary>
        Task StoreÖffnenAsync();
    }

    public static class Anwendung
    {
        private static IAnwendungPlattform Plattform => DependencyService.Get<IAnwendungPlattform>();

        public static class Fenster
        {
            public static void SetNavigationBarColor(System.Drawing.Color farbe)
            {
                Plattform.SetNavigationBarColor(farbe);
            }

            public static void SetStatusBarColor(System.Drawing.Color farbe)
            {
                Plattform.SetStatusBarColor(farbe);
            }
        }

        /// <summary>
        /// Fragt den App-Store nach einer neueren Version und bietet dann die Aktualisierung an; mit
        /// meldungWennAktuell wird auch gemeldet, dass die Version aktuell ist.
        /// </summary>
        public static async Task CheckForUpdateAsync(bool meldungWennAktuell)
        {
            Log.Logger.TraceStart();
            try
            {
                if (await Plattform.IstNeuereVersionVerfügbarAsync())
                {
                    if (await Application.Current.MainPage.DisplayAlert("Aktualisierung", "Eine neue Version ist verfügbar. Jetzt aktualisieren?", "Ja", "Nein"))
                        await Plattform.StoreÖffnenAsync();
                }
                else if (meldungWennAktuell)
                {
                    await Application.Current.MainPage.DisplayAlert("Aktualisierung", "Sie verwenden die aktuelle Version.", "OK");
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "Suche nach Aktualisierung");
            }
        }
    }

    /// <summary>
    /// Dienst der Plattform (per DependencyService registriert): Spracheingabe.
    /// </summary>
    public interface ISpracheZuText
    {
        /// <summary>Erkannter Text der Spracheingabe; hinweis wird dabei angezeigt. Null oder leer bei Abbruch.</summary>
        Task<string> GetSpracheZuText(string hinweis);
    }
}
