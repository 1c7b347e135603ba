/*
 * Gives two folder paths: the app's data folder from Xamarin.Essentials, and a documents folder
 * from XDG_DOCUMENTS_DIR or else the profile's Documents, created if missing.
 */
using Xamarin.Essentials;

namespace IXRITRA.XF.Funktionen
{
    public static class Dateisystem
    {
        /// <summary>Datenordner der Anwendung.</summary>
        public static string GetAppdataPath()
        {
            return FileSystem.AppDataDirectory;
        }

        /// <summary>
        /// Öffentlicher Dokumente-Ordner des Benutzers (XDG_DOCUMENTS_DIR, sonst ~/Documents); wird angelegt.
        /// </summary>
        public static string GetPublicDocumentsPath()
        {
            var pfad = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
            if (string.IsNullOrEmpty(pfad))
                pfad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
            // CreateDirectory leaves an existing folder as it is, and FullName makes a relative
            // variable value absolute.
            return Directory.CreateDirectory(pfad).FullName;
        }
    }
}
