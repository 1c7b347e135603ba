using System.Text.RegularExpressions;
using Host;
using Xunit;

// The app's model keeps the open project in one global (GEOwert.Projekt.Datei.Instanz, e.g. photo names and counts
// read it); model tests that make a Datei would replace it under a running app test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GEOWertWF.Tests
{
    /// <summary>Tests that run the app as the host starts it; the app's singletons allow one app a process.</summary>
    [CollectionDefinition("App")]
    public class AppSammlung : ICollectionFixture<AppSitzung> { }

    public class AppSitzung
    {
        public string Appdaten { get; } = Path.Combine(Path.GetTempPath(), "gwapp-" + Guid.NewGuid());
        public Bildschirm Schirm { get; }

        public AppSitzung()
        {
            Environment.SetEnvironmentVariable("GEOWERT_APPDATA", Appdaten);
            Schirm = Programm.Starten(null);
        }

        /// <summary>Runs the lines (commands or dialog answers) and returns the screen after the last.</summary>
        public string Eingabe(params string[] zeilen)
        {
            string bild = Schirm.Ausgabe();
            foreach (var zeile in zeilen)
            {
                Schirm.Befehl(Regex.Replace(zeile, @"#\{(.+?)\}", m => Nr(bild, m.Groups[1].Value).ToString()));
                bild = Schirm.Ausgabe();
                // A progress page without a question stands for work still running: wait for it as a user does.
                for (int i = 0; i < 300 && bild.Contains("=== Bitte warten (modal) ===") && !bild.Contains("--- Dialog ---"); i++) { Thread.Sleep(100); bild = Schirm.Ausgabe(); }
            }
            return bild;
        }

        /// <summary>The number of the first element on the screen whose line contains text.</summary>
        public static int Nr(string bild, string text)
        {
            var zeile = bild.Split('\n').FirstOrDefault(z => z.Contains(text) && Regex.IsMatch(z, @"^\s*\[\d+\]"));
            Assert.True(zeile != null, $"'{text}' nicht auf dem Bildschirm:\n{bild}");
            return int.Parse(Regex.Match(zeile, @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>Back to the project list.</summary>
        public string Projektliste()
        {
            string bild = Schirm.Ausgabe();
            for (int i = 0; i < 8 && !bild.Contains("=== GEOWert Projekte ==="); i++)
                bild = Eingabe("back");
            return bild;
        }

        /// <summary>Creates a project from the list and opens it.</summary>
        public string NeuesProjekt(string name)
        {
            Projektliste();
            return Eingabe("tap #{Neues Projekt}", name);
        }
    }
}
