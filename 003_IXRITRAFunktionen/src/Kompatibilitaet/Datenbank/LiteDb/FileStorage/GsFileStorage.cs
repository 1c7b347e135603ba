/*
 * Wraps a LiteDB file store whose ids are path strings. It offers delete, copy, prefix listing,
 * uploads with timestamp metadata, and migration into an SQLite file store. GsSQLiteFileInfo reads
 * the three UTC timestamps from a file's metadata and can load the whole content into a byte
 * array; copy and migration both go through it. Uploads turn names into forward-slash paths with a
 * leading slash, so ids look like "/dir/file.txt", which is what GetFiles("/") relies on.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb.FileStorage
{
    public class GsSQLiteFileInfo
    {
        public LiteDB.LiteFileInfo<string> LiteFileInfo { get; }

        /// <summary>
        /// With this constructor every property stays null, and ToArray returns null.
        /// </summary>
        public GsSQLiteFileInfo()
        {
        }

        public GsSQLiteFileInfo(LiteDB.LiteFileInfo<string> LiteFileInfo)
        {
            this.LiteFileInfo = LiteFileInfo;
            FullName = this.LiteFileInfo.Id;
            // Each timestamp is read only when its metadata key exists; otherwise it stays null.
            if (this.LiteFileInfo.Metadata.TryGetValue("CreationTimeUtc", out BsonValue tme))
            {
                CreationTimeUtc = tme;
            }
            if (this.LiteFileInfo.Metadata.TryGetValue("LastWriteTimeUtc", out BsonValue lwme))
            {
                LastWriteTimeUtc = lwme;
            }
            if (this.LiteFileInfo.Metadata.TryGetValue("LastAccessTimeUtc", out BsonValue laceme))
            {
                LastAccessTimeUtc = laceme;
            }
        }

        public DateTime? CreationTimeUtc { get; private set; }
        public DateTime? LastWriteTimeUtc { get; private set; }
        public DateTime? LastAccessTimeUtc { get; private set; }
        public string FullName { get; private set; }

        /// <summary>
        /// Loads the full file content into memory, rewound and copied into a new array.
        /// </summary>
        public byte[] ToArray()
        {
            if (LiteFileInfo == null)
            {
                return null;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                LiteFileInfo.CopyTo(ms);
                ms.Position = 0;
                return ms.ToArray();
            }
        }
    }

    public class GsFileStorage
    {
        private LiteDB.ILiteStorage<string> FileStorage;

        public GsFileStorage(LiteDB.ILiteStorage<string> speicher)
        {
            this.FileStorage = speicher;
        }

        /// <summary>
        /// löscht eine Datei aus dem Speicher
        /// </summary>
        public bool Delete(string FullName)
        {
            // Returns LiteDB's result, which is false when no file has this id.
            return FileStorage.Delete(FullName);
        }

        [Obsolete()]
        public void Copy(string sourceFileName, string destFileName, bool overwrite = false)
        {
            // Checks run in this order: equal names, then a missing source, then an existing
            // target without overwrite. Each failure throws a plain Exception.
            if (sourceFileName == destFileName)
            {
                throw new Exception("Quell- und Ziel Datei sind identisch");
            }
            LiteDB.LiteFileInfo<string> quelleInfo = FileStorage.FindById(sourceFileName);
            GsSQLiteFileInfo quelle = quelleInfo == null ? null : new GsSQLiteFileInfo(quelleInfo);
            if (quelle == null)
            {
                throw new Exception("Quell-Datei nicht vorhanden");
            }
            LiteDB.LiteFileInfo<string> zielInfo = FileStorage.FindById(destFileName);
            GsSQLiteFileInfo ziel = zielInfo == null ? null : new GsSQLiteFileInfo(zielInfo);
            if (ziel != null && overwrite == false)
            {
                throw new Exception("Datei bereits vorhanden " + destFileName);
            }

            if (ziel != null && overwrite == true)
            {
                Delete(ziel.FullName);
            }

            // The copy keeps the source metadata, so its timestamps carry over. The target path is
            // also used as the file name.
            using (var ms = new MemoryStream(quelle.ToArray()))
            {
                FileStorage.Upload(destFileName, destFileName, ms, quelle.LiteFileInfo.Metadata);
            }
        }

        public List<GsSQLiteFileInfo> GetFiles(string Path)
        {
            // Matches by id prefix: GetFiles("/docs/") returns "/docs/a.txt" and also
            // "/docs/sub/b.txt", so subfolders are included.
            return FileStorage.Find("_id LIKE @0", Path + "%").Select(x => new GsSQLiteFileInfo(x)).ToList();
        }

        [Obsolete()]
        public GsSQLiteFileInfo Upload(string DbDateiname, System.IO.FileInfo FileInfo)
        {
            // Example: "sub\a.txt" becomes "/sub/a.txt", and "/x" stays unchanged.
            DbDateiname = DbDateiname.Replace("\\", "/");
            if (DbDateiname.StartsWith("/") == false)
            {
                DbDateiname = "/" + DbDateiname;
            }
            BsonDocument Metadata = new BsonDocument();
            Metadata.Add("CreationTimeUtc", FileInfo.CreationTimeUtc);
            Metadata.Add("LastWriteTimeUtc", FileInfo.LastWriteTimeUtc);
            Metadata.Add("LastAccessTimeUtc", FileInfo.LastWriteTimeUtc);

            LiteDB.LiteFileInfo<string> f = null;

            using (FileStream fs = FileInfo.OpenRead())
            {
                // The stored file name is the local file's name, while the id is the normalized
                // path.
                f = FileStorage.Upload(DbDateiname, FileInfo.Name, fs, Metadata);
            }
            return new GsSQLiteFileInfo(f);
        }

        [Obsolete()]
        public GsSQLiteFileInfo Upload(string DbDateiname, byte[] data)
        {
            // Delegates to the MemoryStream overload, which normalizes the name and sets current
            // timestamps.
            using (MemoryStream ms = new MemoryStream(data))
            {
                return Upload(DbDateiname, ms);
            }
        }

        [Obsolete()]
        public GsSQLiteFileInfo Upload(string DbDateiname, MemoryStream data)
        {
            DbDateiname = DbDateiname.Replace("\\", "/");
            if (DbDateiname.StartsWith("/") == false)
            {
                DbDateiname = "/" + DbDateiname;
            }

            BsonDocument Metadata = new BsonDocument();
            // All three timestamps get the current time in UTC.
            Metadata.Add("CreationTimeUtc", DateTime.Now.ToUniversalTime());
            Metadata.Add("LastWriteTimeUtc", DateTime.Now.ToUniversalTime());
            Metadata.Add("LastAccessTimeUtc", DateTime.Now.ToUniversalTime());
            // Rewinds so the whole stream is uploaded, even if it was just written to.
            data.Position = 0;
            return new GsSQLiteFileInfo(FileStorage.Upload(DbDateiname, DbDateiname, data, Metadata));
        }

        [Obsolete()]
        public async Task<GsSQLiteFileInfo> UploadAsync(string DbDateiname, MemoryStream data)
        {
            // Runs the synchronous upload on a thread-pool thread, so the caller must not touch
            // the stream until the task completes.
            return await Task.Run(() =>
            {
                return Upload(DbDateiname, data);
            });
        }

        [Obsolete()]
        public async Task<GsSQLiteFileInfo> UploadAsync(string DbDateiname, byte[] data)
        {
            return await Task.Run(() =>
            {
                return Upload(DbDateiname, data);
            });
        }

        /// <summary>
        /// Migriert vorhandene Dateien auf eine SQLite Datenbank
        /// alle dateien in dieser DB werden dort geschrieben.
        /// </summary>
        public int MigrateToSQLite(IXRITRA.Funktionen.Datenbank.SQLite.GsSQLiteDatabase sqlite)
        {
            int ergebnis = 0;
            // "/" selects every file whose id starts with a slash, which is every id these upload
            // methods produce.
            List<GsSQLiteFileInfo> infos = GetFiles("/");
            IXRITRA.Funktionen.Datenbank.SQLite.FileStorage.GsSQLiteFileStorage fs = sqlite.FileStorage;

            foreach (var item in infos)
            {
                // The counter rises before each upload; if an upload fails, the exception leaves
                // the loop and no count is returned.
                ergebnis++;
                byte[] content = item.ToArray();
                // Value throws InvalidOperationException when a file lacks CreationTimeUtc or
                // LastWriteTimeUtc metadata. That stops the migration there, and files already
                // copied stay in the target.
                fs.Upload(item.FullName, item.CreationTimeUtc.Value, item.LastWriteTimeUtc.Value, content);
            }
            return ergebnis;
        }
    }
}
