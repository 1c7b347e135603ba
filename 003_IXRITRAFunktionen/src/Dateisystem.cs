using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen
{
    /// <summary>
    /// Konflikt ... Windows
    /// System.IO.File.ProcessInvalidFilesystemPath(path, origInput);
    /// </summary>
    public class Dateisystem
    {
        private static string UngültigeDateinamenZeichen = @"[\\/:?*^""<>|]";

        public const string AndroidInternerGemeinsamerSpeicher = @"/storage/emulated/0";
        /// <summary>
        /// Entfernt alle ungültigen Zeichen im Dateinamen
        /// </summary>
        /// <param name="Dateiname"></param>
        /// <param name="Ersatzzeichen"></param>
        /// <returns></returns>
        public static string BereinigeDateiname(string Dateiname, string Ersatzzeichen = "")
        {
            // Tabs are removed regardless of the replacement character, because they are not in
            // the character class.
            Dateiname = Regex.Replace(Dateiname, UngültigeDateinamenZeichen, Ersatzzeichen);
            // Tabulatorzeichen im Dateinamen haben auch immer im zu
            // Fehlern beim WriteFile geführt 
            Dateiname = Dateiname.Replace("\t", "");
            return Dateiname;
        }

        public static string GetNächstenFreienDateiNamen(string PfadZurDatei)
        {
            string strTrenner = ""; // vor dem (x) einfügen
            string Umgebung = Path.GetDirectoryName(PfadZurDatei);
            string Dateiname = Path.GetFileName(PfadZurDatei);
            string Result = PfadZurDatei;
            int Z = 1;
            // Yields "name.ext" if free, otherwise "name (1).ext", "name (2).ext" and so on. The Z
            // == 2 pass rebuilds the original name, so the first suffix tried is (1).
            while (System.IO.File.Exists(Result))
            {
                Z++;
                if (!string.IsNullOrWhiteSpace(Result))
                {
                    if (Z == 2)
                        Result = Path.Combine(Umgebung, Path.GetFileNameWithoutExtension(Dateiname) + strTrenner + Path.GetExtension(Dateiname));
                    else
                        Result = Path.Combine(Umgebung, Path.GetFileNameWithoutExtension(Dateiname) + strTrenner + " (" + (Z - 1).ToString() + ")" + Path.GetExtension(Dateiname));
                }
            }
            return Result;
        }

        public static void Copy(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
            DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);
            CopyAll(diSource, diTarget);
        }

        /// <summary>
        /// Files that already exist in the target are overwritten. Only files and folders are
        /// copied; timestamps are not.
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// Ordner inkl. Unterordner kopieren
        /// </summary>
        /// <param name="quelle"></param>
        /// <param name="ziel"></param>
        /// <param name="DateienÜberschreiben"></param>
        /// <returns></returns>
        public static async Task OrdnerKopierenAsync(string quelle, string ziel, bool DateienÜberschreiben = false)
        {
            await Task.Run(() =>
            {
                var tasks = new System.Collections.Generic.List<Task>();
                // Führen Sie den Kopiervorgang auf Verzeichnisebene aus.
                Directory.CreateDirectory(ziel);

                // Rufen Sie die einzelnen Unterverzeichnisse ab.
                // Rufen Sie die Dateien in diesem Verzeichnis ab und kopieren Sie sie in das neue Ziel.
                var directories = Directory.GetDirectories(quelle, "*", SearchOption.TopDirectoryOnly);
                foreach (string subdir in directories)
                {
                    // The target path is built from the target folder and the subfolder name.
                    string neuerDestSubDir = Path.Combine(ziel, Path.GetFileName(subdir));
                    tasks.Add(OrdnerKopierenAsync(subdir, neuerDestSubDir, DateienÜberschreiben));
                }
                // Kopieren Sie nun alle Dateien und benennen Sie sie gleichzeitig um.
                string[] files = Directory.GetFiles(quelle, "*", SearchOption.TopDirectoryOnly);
                foreach (string file in files)
                {
                    string destFile = Path.Combine(ziel, Path.GetFileName(file));
                    // Without overwrite, any existing target file throws and ends the whole copy.
                    System.IO.File.Copy(file, destFile, DateienÜberschreiben);
                }
                // Waits for the subfolder copies only after this level's files are done; an
                // exception from them surfaces as an AggregateException.
                Task.WaitAll(tasks.ToArray());
            });
        }

        /// <summary>
        /// Prüft ob ein AccessToken für das File/DirectorySystem zugewiesen ist
        /// <para>Return true wenn Fehlerfrei.</para> 
        /// <para>Path kann ein Datei oder Ordnerpfad sin</para>
        /// </summary>
        /// <param name="Pfad">Datei oder Verzeichnispfad</param>
        /// <param name="EventLogFehlerProtokollieren">optionale Fehlerausgabe ins Log</param>
        /// <returns></returns>
        public static bool ZugriffVorhanden(string Pfad, bool EventLogFehlerProtokollieren = true)
        {
            // 1. Verzeichnis: Schreibzugriff über eine temporäre Datei prüfen
            if (Directory.Exists(Pfad))
            {
                bool Berechtigt = false;
                try
                {
                    // Creates a random file with DeleteOnClose, so the check leaves nothing behind
                    // in the folder.
                    using (var fs = System.IO.File.Create(Path.Combine(Pfad, Path.GetRandomFileName()),
                        1, FileOptions.DeleteOnClose))
                    {
                        fs.Close();
                    }
                    Berechtigt = true;
                }
                catch (Exception Ex)
                {
                    if (EventLogFehlerProtokollieren)
                        Funktionen.Logger.Error(Ex, "ZugriffVorhanden(" + Pfad + ")");
                    Berechtigt = false;
                }
                return Berechtigt;
            }
            // 2. Datei: Schreibzugriff durch Öffnen prüfen
            else if (System.IO.File.Exists(Pfad))
            {
                bool Berechtigt = true;
                try
                {
                    // OpenWrite does not truncate, so the file content stays unchanged.
                    using (var fs = System.IO.File.OpenWrite(Pfad))
                    {
                        fs.Close();
                    }
                    Berechtigt = true;
                }
                catch (Exception Ex)
                { 
                    if (EventLogFehlerProtokollieren)
                        Funktionen.Logger.Error(Ex, "ZugriffVorhanden(" + Pfad + ")");
                    Berechtigt = false;
                }
                return Berechtigt;
            }
            else
                return false;
        }

        /// <summary>
        /// Prüft ob es sich um zip Datei handelt (DOCX, XSLX, XSLM ect sind auch zip)
        /// </summary>
        /// <param name="Pfad"></param>
        /// <returns></returns>
        public static bool IstZipArchiv(string Pfad)
        {
            // Throws on a null path.
            if (Pfad.Length > 0 && System.IO.File.Exists(Pfad))
            {
                FileStream Stream = new FileStream(Pfad, FileMode.Open, FileAccess.Read);
                byte[] StreamBuffer = new byte[2];
                Stream.Read(StreamBuffer, 0, 2);
                Stream.Close();
                Stream.Dispose();
                return Dateiformat.IstZIP(ref StreamBuffer);
            }
            return false;
        }

        /// <summary>
        /// C# Funktion um Temporären Dateinamen zu generieren
        /// </summary>
        /// <param name="extension">z.B. ".txt", ".zip" wenn "" dann .tmp</param>
        /// <returns></returns>
        public static string GetTempFileName(string extension = ".tmp")
        {
            // Only the empty string maps to .tmp; an extension without a leading dot gets one, for
            // example "zip" becomes ".zip".
            if (extension == "")
                extension = ".tmp";
            else if (!extension.StartsWith("."))// wenn extension nicht mit "." beginnt - die Punkt übergeben wird
                extension = "." + extension.Trim();

            string tempDirectory = System.IO.Path.GetTempPath();// folder to store our file in
            string tempFilename = string.Format("{0}{1}", Guid.NewGuid(), extension);// filename with GUID and extension
            return Path.Combine(tempDirectory, tempFilename);
        }
    }

    public class GsFile
    {
        public static System.Collections.Generic.List<string> ReadAllLines(string Pfad, Encoding encoding)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            // FileShare.ReadWrite allows reading files that another process still has open for
            // writing.
            using (FileStream stream = new FileStream(Pfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The encoding is detected from the byte order mark; the given encoding is only
                // the fallback.
                StreamReader reader = new StreamReader(stream, encoding, true, 128);// ...UTF8 - Encoding.Default - ANSI
                string line;
                while ((line = reader.ReadLine()) != null)
                    list.Add(line);
            }
            return list;
        }

        public static bool IsFileLocked(string Path)
        {
            FileInfo file = new FileInfo(Path);
            FileStream stream = null;
            try
            {
                // Only an IOException counts as locked; missing access rights throw
                // UnauthorizedAccessException, which is passed on to the caller.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return false;
        }

        public static void Copy(string Source, string Target, bool overwrite = false)
        {
            System.IO.File.Copy(Source, Target, overwrite);
            // Timestamps are copied after the copy itself, so the target carries the source's
            // creation, access and write times.
            System.IO.File.SetCreationTimeUtc(Target, System.IO.File.GetCreationTimeUtc(Source));
            System.IO.File.SetLastAccessTimeUtc(Target, System.IO.File.GetLastAccessTimeUtc(Source));
            System.IO.File.SetLastWriteTimeUtc(Target, System.IO.File.GetLastWriteTimeUtc(Source));
        }

        public static async Task CopyAsync(string Source, string Target, bool overwrite = false)
        {
            await Task.Run(() =>
            {
                Copy(Source, Target, overwrite);
            });
        }
    }
}
