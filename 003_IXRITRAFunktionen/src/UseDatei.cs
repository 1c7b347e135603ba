/*
 * Coordinates exclusive use of a shared resource through a small text lock file that records
 * machine, user, temp directory and time. Sperre removes a leftover file of the current user,
 * writes fresh details and keeps the file open through UseDateiInhalt.Lock. UseDateiLöschen
 * releases and deletes the file only when it names the current machine and user. IstGesperrt
 * treats the file as taken when an open handle blocks exclusive access, which includes this
 * process's own Lock, or when it names someone else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IXRITRA.Funktionen
{
    /// <summary>
    /// Class für Steuerung eine Funktion die noch nicht abgeschlossen wurde anzuzeigen.
    /// </summary>
    public class UseDatei
    {
        private string _DateiPfad;
        /// <summary>
        /// The instance whose stream holds the lock. It is replaced each time the file is read
        /// again.
        /// </summary>
        private UseDateiInhalt SperrDatei;

        public UseDatei(string DateiPfad)
        {
            _DateiPfad = DateiPfad;
        }

        public UseDateiInhalt GetSperrInfo()
        {
            return new UseDateiInhalt(_DateiPfad);
        }

        /// <summary>
        /// Returns true when no file exists or the file was ours and got deleted. It returns false
        /// and leaves the file when it names another machine or user. A held handle is released
        /// first so the delete can succeed.
        /// </summary>
        public bool UseDateiLöschen()
        {
            if (System.IO.File.Exists(_DateiPfad))
            {
                if (SperrDatei != null) SperrDatei.Unlock();
                SperrDatei = GetSperrInfo();
                if (SperrDatei.IstSelber())
                {
                    SperrDatei.Unlock();
                    System.IO.File.Delete(_DateiPfad);
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Schreiben der Lockdatei
        /// </summary>
        /// <param name="LokalesVerzeichnis"></param>
        public void Sperre(string LokalesVerzeichnis)
        {
            // noch existierenden Datei löschen - von letztem Nutzer
            UseDateiLöschen();
            // Runs whatever UseDateiLöschen returned, so a file naming another user is overwritten
            // too. Lock must come after Update, because Update writes the file that Lock opens.
            SperrDatei = GetSperrInfo();
            SperrDatei.Update(LokalesVerzeichnis);
            SperrDatei.Lock();
        }

        /// <summary>
        /// gibt true zurück, wenn die UseDatei von einem anderen Rechner oder Benutzer verwendet wird
        /// </summary>
        /// <returns></returns>
        public bool IstGesperrt()
        {
            // wenn keine UseDatei vorhanden ist
            if (!System.IO.File.Exists(_DateiPfad)) return false;
            // sperrdatei liegt auf Netzlaufwerk dort kann eine gelockte Datei hinterlassen sein
            // wenn windows abstürzt
            if (GsFile.IsFileLocked(_DateiPfad)) return true;
            // Sperrdatei kann von anderem Nutzer in Benutzung sein,
            // wenn wir nicht davon sein selber sind
            if (GetSperrInfo().IstSelber()) return false;
            // Reached when the file exists, opens exclusively and names another machine or user.
            return true;
        }

        /// <summary>
        /// Class für Steuerung eine Funktion die noch nicht abgeschlossen wurde anzuzeigen.
        ///
        /// Class für Steuerung die Funktion die eine Funktion nicht oft von mehreren Rechnern gleichzeitig
        /// durchgeführt wird.
        /// -> z.B. AVA Datenbanksicherung
        /// </summary>
        public class UseDateiInhalt
        {
            private string _Pfad;
            /// <summary>
            /// Opened with FileMode.Open only, so it has read-write access and lets others read the
            /// file but not write or delete it.
            /// </summary>
            private FileStream LockRd;

            public static string GetUsername()
            {
                return Environment.UserName;
            }

            public static string GetMachineName()
            {
                return Environment.MachineName;
            }

            public string Rechner { get; set; }
            public string Benutzer { get; set; }
            public string Tempverzeichnis { get; set; }
            public DateTime Zeit { get; set; }

            /// <summary>
            /// A missing file leaves every property at its default. Each non-blank line is split at
            /// its first colon, so "lokales Tempverzeichnis : C:\Temp" keeps "C:\Temp" whole. Keys
            /// are lower-cased and unknown keys are ignored. A non-blank line without a colon makes
            /// IndexOf return -1, and Substring then throws.
            /// </summary>
            public UseDateiInhalt(string Pfad)
            {
                _Pfad = Pfad;
                if (System.IO.File.Exists(Pfad))
                {
                    var inhalt = new List<string>();

                    using (var stream = new FileStream(Pfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            while (!reader.EndOfStream)
                                inhalt.Add(reader.ReadLine());
                        }
                    }
                    foreach (var Zeilenpaar in inhalt)
                    {
                        if (!string.IsNullOrWhiteSpace(Zeilenpaar))
                        {
                            string attribut = Zeilenpaar.Substring(0, Zeilenpaar.IndexOf(':', 0)).Trim().ToLower();
                            string Inhalt = Zeilenpaar.Remove(0, Zeilenpaar.IndexOf(':', 0) + 1).Trim();
                            switch (attribut)
                            {
                                case "rechner":
                                    Rechner = Inhalt;
                                    break;

                                case "benutzer":
                                    Benutzer = Inhalt;
                                    break;

                                case "lokales tempverzeichnis":
                                    Tempverzeichnis = Inhalt;
                                    break;

                                case "lokale rechnerzeit":
                                    Zeit = DateTime.Parse(Inhalt);
                                    break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Unlock runs first, so repeated calls do not leave an earlier stream open. The file
            /// must already exist, or FileMode.Open throws.
            /// </summary>
            public void Lock()
            {
                Unlock();
                LockRd = new FileStream(_Pfad, FileMode.Open);
            }

            /// <summary>
            /// Disposes but keeps the reference. A second call disposes the same stream again,
            /// which has no further effect.
            /// </summary>
            public void Unlock()
            {
                if (LockRd != null)
                {
                    LockRd.Dispose();
                }
            }

            public void Update(string LokalesVerzeichnis)
            {
                Benutzer = GetUsername();
                Rechner = GetMachineName();
                Tempverzeichnis = LokalesVerzeichnis;
                Zeit = DateTime.Now;
                Speichern();
            }

            public void Speichern()
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("Rechner : " + Rechner);
                text.AppendLine("Benutzer : " + Benutzer);
                text.AppendLine("lokales Tempverzeichnis : " + Tempverzeichnis);
                // Uses the current culture's long date and time formats, which the constructor
                // reads back with DateTime.Parse under the current culture.
                text.AppendLine("lokale Rechnerzeit : " + Zeit.ToLongDateString() + " " + Zeit.ToLongTimeString());
                System.IO.File.WriteAllText(_Pfad, text.ToString(), Encoding.UTF8);
            }

            /// <summary>
            /// Only machine and user name count, compared ordinally, so the same name in different
            /// case counts as someone else.
            /// </summary>
            public bool IstSelber()
            {
                if (Rechner == GetMachineName() &&
                    Benutzer == GetUsername()) return true;
                return false;
            }
        }
    }
}
