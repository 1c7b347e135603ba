using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb.FileStorage;
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;

namespace IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb
{
    /// <summary>
    /// LiteDatabase with a process-wide cache of open files and change detection by file write
    /// time. lstCache is keyed by the lower-cased path, so paths differing only in case share one
    /// instance.
    /// </summary>
    public class GsLiteDatabase : LiteDatabase
    {
        /// <summary>
        /// Dictionary mit offenen Datenbanken
        /// </summary>
        public static Dictionary<string, GsLiteDatabase> lstCache = new();

        /// <summary>
        /// Write time at construction or at the last Checkpoint. IsDirty compares against it.
        /// </summary>
        private DateTime DirtyDate;

        private GsFileStorage _FileStorage;

        /// <summary>
        /// Used as DatabasePath for stream databases, which have no file to check.
        /// </summary>
        private static string strStream = ":stream:";


        /// <summary>
        /// Gibt den Pfad zur Datenbank zurück
        /// </summary>
        public string DatabasePath { get; }

        public GsLiteDatabase(string ConnectionString, BsonMapper mapper = null) : this(new ConnectionString(ConnectionString), mapper)
        { }

        public GsLiteDatabase(ConnectionString ConnectionString, BsonMapper mapper = null) : base(ConnectionString, mapper)
        {
            // BsonMapper.Global is shared, so these settings apply to every LiteDB mapping in the
            // process, not only to this instance.
            BsonMapper.Global.EmptyStringToNull = false;    // Defaulteinstellung übernhemen, wie sie vor der Aktualisierung der LiteDb gültig war
            BsonMapper.Global.TrimWhitespace = false;
            if (mapper != null)
            {
                // A passed mapper gets the same settings, so both map strings alike.
                mapper.EmptyStringToNull = BsonMapper.Global.EmptyStringToNull;
                mapper.TrimWhitespace = BsonMapper.Global.TrimWhitespace;
            }

            DatabasePath = ConnectionString.Filename;
            // Baseline for IsDirty.
            DirtyDate = this.GetDbLastWriteTimeUtc();
        }

        public GsLiteDatabase(Stream Stream, BsonMapper mapper = null) : base(Stream, mapper, null)
        {
            BsonMapper.Global.EmptyStringToNull = false;    // Defaulteinstellung übernhemen, wie sie vor der Aktualisierung der LiteDb gültig war
            BsonMapper.Global.TrimWhitespace = false;
            if (mapper != null)
            {
                mapper.EmptyStringToNull = BsonMapper.Global.EmptyStringToNull;
                mapper.TrimWhitespace = BsonMapper.Global.TrimWhitespace;
            }

            DatabasePath = strStream;
            // A stream has no file, and GetDbLastWriteTimeUtc returns the current time for it.
            DirtyDate = DateTime.Now;
        }

        /// <summary>
        /// Erstellt ein LiteRepository, das für den IXRITRA Datenabgleich unabdingbar ist.
        /// </summary>
        /// <returns>LiteRepository über die aktuelle Datenbank</returns>
        [Obsolete]
        public LiteRepository GetRepository()
        {
            return new LiteRepository(this);
        }

        /// <summary>
        /// Liefert den SchlüsselWertManager zum Laden und Speichern beliebiger Datensätze mit einem strings als Schlüssel
        /// </summary>
        /// <param name="sharedName">Der Name des Connection-Objektes, über den die Prozesse innerhalb der App Informationen austauschen können.</param>
        /// <returns></returns>
        [Obsolete]
        public GsLiteSchlüsselWertSpeicher GetSchlüsselWertSpeicher(string sharedName = "ohne")
        {
            return new GsLiteSchlüsselWertSpeicher(this, sharedName);
        }

        /// <summary>
        /// Diese Methode sorgt dafür, dass die Datenbanken aus dem Festspeicher nur einmal geöffnet werden. 
        /// </summary>
        /// <param name="Filename">vollständiger Pfad zur Datenbank. Wird im internen Dictionary als Key behandelt.</param>
        /// <returns></returns>
        [Obsolete]
        public static GsLiteDatabase OpenFromCache(string Filename)
        {
            // Wenn die Datenbank im Cache ist, diese verwenden
            if (!lstCache.TryGetValue(Filename.ToLower(), out GsLiteDatabase Db))
            {
                // Filename doubles as the connection string here.
                Db = new GsLiteDatabase(Filename, null);
                lstCache.Add(Filename.ToLower(), Db);
            }
            try
            {
                // Checkpoint serves as a probe. If the cached instance no longer works, for
                // example after Dispose, it is replaced by a new one. A successful call also
                // resets the IsDirty baseline.
                Db.Checkpoint();
            }
            catch
            {
                lstCache.Remove(Filename.ToLower());
                Db = new GsLiteDatabase(Filename, null);
                lstCache.Add(Filename.ToLower(), Db);
            }

            return Db;
        }

        private DateTime GetDbLastWriteTimeUtc()
        {
            if (DatabasePath == strStream) return DateTime.Now;

            DateTime LastWriteDate;
            // LiteDB keeps pending writes in a "-log" file beside the database until a checkpoint,
            // so daten.db gives daten-log.db. If that file exists, its write time counts.
            string tmpFile = Path.Combine(Path.GetDirectoryName(DatabasePath), Path.GetFileNameWithoutExtension(DatabasePath) + "-log" + Path.GetExtension(DatabasePath));

            if (!File.Exists(tmpFile))
                LastWriteDate = File.GetLastWriteTimeUtc(DatabasePath);
            else
                LastWriteDate = File.GetLastWriteTimeUtc(tmpFile);

            return LastWriteDate;
        }

        /// <summary>
        /// Prüft an Hand des LastWriteDate ob es seit dem letzen Schreiben eine Änderung an der Datenbank gegeben hat.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // True when the database or its log file was written after the baseline, including
                // writes from another process.
                if (this.GetDbLastWriteTimeUtc() > DirtyDate)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Checkpoint mit entsprechender Aktualisierung der internen Variablen DirtyDate
        /// </summary>
        public new void Checkpoint()
        {
            // Declared with new, so a call through a LiteDatabase reference skips the DirtyDate
            // update.
            base.Checkpoint();
            DirtyDate = this.GetDbLastWriteTimeUtc();
        }

        /// <summary>
        /// Schließt die Instanz der LiteDatabase Datenbankverbindung on der Anwendung
        /// </summary>
        public void Close()
        {
            // Removes the entry by the lower-cased DatabasePath, the same key form OpenFromCache
            // uses.
            this.Dispose();
            lstCache.Remove(DatabasePath.ToLower());
        }

        /// <summary>
        /// Gibt das FileStorage der LiteDb in einer eigenen Instanz des GsFileStorage
        /// </summary>
        public GsFileStorage FileStorage
        {
            get
            {
                // Wrapped once per instance and then reused.
                _FileStorage ??= new GsFileStorage(base.FileStorage);
                return _FileStorage;
            }
        }
    }

    /// <summary>
    /// Key/value record with a string Id and a string Value.
    /// </summary>
    [Obsolete]
    class GsLiteSchlüsselWert
    {
        public GsLiteSchlüsselWert()
        { }

        internal GsLiteSchlüsselWert(string Id, string Value)
        {
            this.Id = Id;
            this.Value = Value;
        }

        public string Id { get; set; }
        public string Value { get; set; }
    }
}
