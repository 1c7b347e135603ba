/*
 * Wraps one open SQLite connection and hands out a binary file store and a key-value store that
 * both run on that same connection. Instances come from OpenFromFile or a constructor, and each of
 * these opens the connection at once. The two stores are built lazily on first access and then
 * cached. Close and Dispose release the connection and leave Cn null. IsSQLiteDb checks a file's
 * header without opening any connection.
 */
using IXRITRA.Funktionen.Datenbank.SQLite.FileStorage;
using IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime;
using System.Text;

namespace IXRITRA.Funktionen.Datenbank.SQLite
{
    public class GsSQLiteDatabase : IDisposable
    {
        private GsSQLiteFileStorage _fileStorage;
        private GsSQLiteKeyValueStore _keyValueStore;

        /// <summary>
        /// Returns false for a blank path, a missing file, a file shorter than 16 bytes, a read or
        /// open error, or a header that does not start with the SQLite 3 magic string, so an empty
        /// file counts as not a database.
        /// </summary>
        public static bool IsSQLiteDb(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
                return false;

            try
            {
                byte[] header = new byte[16];
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    if (stream.Read(header, 0, header.Length) < header.Length)
                        return false;
                }

                // Prüfe auf den SQLite-Header
                return Encoding.ASCII.GetString(header).StartsWith("SQLite format 3\0");
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Rohdaten Verbindung für aktuelle Parameterdatei
        /// </summary>
        public SqliteConnection Cn { get; internal set; }

        /// <summary>
        /// Öffnet die Datenbank aus einer Datei
        /// </summary>
        public static GsSQLiteDatabase OpenFromFile(string DataSource)
        {
            return new GsSQLiteDatabase(new SqliteConnectionStringBuilder
            {
                DataSource = DataSource
            });
        }

        /// <summary>
        /// Öffnet die Datenbank mit den angegebenen Verbindungsparametern
        /// </summary>
        public static GsSQLiteDatabase OpenFromFile(SqliteConnectionStringBuilder connectionStringBuilder)
        {
            return new GsSQLiteDatabase(connectionStringBuilder);
        }
        /// <summary>
        /// The connection string is used exactly as given, so unlike the builder overload no cache,
        /// mode or pooling settings are forced.
        /// </summary>
        public GsSQLiteDatabase(string connectionString)
        {
            Cn = new SqliteConnection(connectionString);
            Cn.Open();
        }

        /// <summary>
        /// Changes the caller's builder object itself: shared cache, create-if-missing and no
        /// pooling are set on it before the connection opens. With pooling off, Close releases the
        /// underlying connection instead of returning it to a pool.
        /// </summary>
        public GsSQLiteDatabase(SqliteConnectionStringBuilder connectionStringBuilder)
        {
            connectionStringBuilder.Cache = SqliteCacheMode.Shared;
            connectionStringBuilder.Mode = SqliteOpenMode.ReadWriteCreate;
            connectionStringBuilder.Pooling = false;

            Cn = new SqliteConnection(connectionStringBuilder.ToString());
            Cn.Open();
        }
        public void EnableWriteAheadLogging()
        {
            // SQLite records WAL mode in the database file, so it stays in effect for later
            // connections as well.
            using (SqliteCommand cmd = Cn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA journal_mode = WAL;";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        ///  Zugriff auf den Binärdaten-Speicher
        /// </summary>
        public GsSQLiteFileStorage FileStorage
        {
            get
            {
                // Created once and then reused; it keeps the connection that Cn held at the moment
                // of first access.
                if (_fileStorage == null) _fileStorage = new GsSQLiteFileStorage(Cn);
                return _fileStorage;
            }
        }
        
        /// <summary>
        ///  Zugriff auf den Key-Value Speicher
        /// </summary>
        public GsSQLiteKeyValueStore KeyValueStore
        {
            get
            {
                // Same lazy pattern as FileStorage; the store is always created with the fixed
                // arguments "ohne" and null.
                if (_keyValueStore == null) _keyValueStore = new GsSQLiteKeyValueStore(Cn,"ohne",null);
                return _keyValueStore;
            }
        }


        public void Close()
        {
            // The null check turns every call after the first into a no-op, and Dispose relies on
            // that.
            if (Cn != null)
            {
                Cn.Close();
                Cn.Dispose();
                Cn = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Dispose only calls Close, so a using block closes the connection when it ends.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

    }
}
