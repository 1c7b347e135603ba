using System;
using System.IO;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;

namespace JallaTia.Data
{
    /// <summary>
    /// Gemeinsame Daten der Anwendung: Datenpfad, Datenbank und Programmparameter
    /// </summary>
    public static class DATEN
    {
        /// <summary>
        /// Stammordner der Aufträge (je Auftrag ein Unterordner) und des Papierkorbs
        /// </summary>
        public static string Datenpfad { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JallaTia");

        /// <summary>
        /// Die Programmparameter; null, solange keine geladen oder gesetzt sind
        /// </summary>
        public static DORRENIX_Programmparameter Programmparameter { get; set; }

        /// <summary>
        /// LiteDB im Datenpfad (enthält u.a. die Programmparameter); wird beim ersten Zugriff geöffnet
        /// </summary>
        public static GsLiteDatabase Datenbank => _Datenbank ??= new GsLiteDatabase(Path.Combine(Directory.CreateDirectory(Datenpfad).FullName, "JallaTia.db"));
        private static GsLiteDatabase _Datenbank;
    }
}
