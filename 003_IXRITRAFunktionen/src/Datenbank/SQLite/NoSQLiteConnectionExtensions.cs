using Microsoft.Data.Sqlite;
using System;

namespace IXRITRA.Funktionen.Datenbank.SQLite
{
    /// <summary>
    /// Extension methods on a plain SqliteConnection; the two constants are shared with the
    /// collection and the query builder, so a rename must match existing column names in the file.
    /// </summary>
    public static class NoSQLiteConnectionExtensions
    {
        internal const string praefixNameVirtuelleIndexSpalte = "vIndex_";
        internal const string jsonColumn = "jsonData";

        /// <summary>
        ///  Erstellt bei Bedarf die Tabelle in der Datenbank
        /// </summary>
        public static NoSQLiteCollection<T> GetCollection<T>(this SqliteConnection cn, string name)
        {
            // The constructor runs CREATE TABLE IF NOT EXISTS, so each call touches the database
            // even for an existing table.
            return new NoSQLiteCollection<T>(name, cn);
        }

        /// <summary>
        ///  Erstellt ein Datenbank-Befehl
        /// </summary>
        public static SqliteCommand CreateCommand(this SqliteConnection cn, string CommandText)
        {
            SqliteCommand cmd = cn.CreateCommand();
            cmd.CommandText = CommandText;
            return cmd;
        }

        /// <summary>
        /// Defragmentiere die Datenbank, damit der Speicherbedarf minimal wird.
        /// Dies ist nötig, wenn Einträge aus der Datenbank gelöscht werden. Dann 
        /// vergrößert sich die Datienbank im Speicher immer weiter.
        /// </summary>
        public static void Vacuum(this SqliteConnection cn)
        {
            try
            {
                // VACUUM rewrites the whole file and fails inside an open transaction.
                using (var c = CreateCommand(cn, "VACUUM;"))
                {
                    c.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this method.
                throw ex;
            }
        }
    }
}
