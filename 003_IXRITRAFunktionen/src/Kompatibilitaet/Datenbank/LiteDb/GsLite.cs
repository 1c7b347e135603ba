/*
 * Key-value store on a LiteDB collection that keeps values as JSON text, with keys optionally
 * namespaced by a prefix. It also offers a one-time copy of all entries into an SQLite
 * KeyValueTable. All instances share one static lock, so reads and writes across every store in
 * the process are serialized. The async variants just run the synchronous methods on the thread
 * pool.
 */
using LiteDB;
using Microsoft.Data.Sqlite;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb
{
    [Obsolete]
    public class GsLiteSchlüsselWertSpeicher
    {
        public string sharedName { get; private set; }
        public GsLiteDatabase db { get; private set; }
        internal ILiteCollection<GsLiteSchlüsselWert> Tabelle { get; set; }

        private static readonly object locker = new object();

        public GsLiteSchlüsselWertSpeicher(GsLiteDatabase db, string sharedName)
        {
            // A name of "app" makes every key "app.<key>". With an empty or whitespace name,
            // sharedName stays null and keys are used unchanged, since concatenating null yields
            // the other string.
            if (string.IsNullOrWhiteSpace(sharedName) == false)
            {
                this.sharedName = sharedName + ".";
            }

            this.db = db;
            Tabelle = db.GetCollection<GsLiteSchlüsselWert>("SchlüsselWert", BsonAutoId.ObjectId);
        }

        /// <summary>
        /// Returns true when the entry was inserted or its JSON changed, and false when it already
        /// held the same JSON. Example: Set("x", 5) gives true, repeating it gives false, and
        /// Set("x", 6) gives true.
        /// </summary>
        public bool Set<T>(string Key, T value)
        {
            lock (locker)
            {
                Key = sharedName + Key;
                GsLiteSchlüsselWert eintrag = Tabelle.FindOne(x => x.Id == Key);
                if (eintrag != null)
                {
                    string sValue = System.Text.Json.JsonSerializer.Serialize(value);
                    if (sValue != eintrag.Value)
                    {
                        eintrag.Value = sValue;
                        Tabelle.Update(eintrag);
                        return true;
                    }
                }
                else
                {
                    eintrag = new GsLiteSchlüsselWert(Key, System.Text.Json.JsonSerializer.Serialize<T>(value));
                    Tabelle.Insert(eintrag);
                    return true;
                }

                return false;
            }
        }

        public async Task<bool> SetAsync<T>(string Key, T value)
        {
            return await Task.Run(() =>
            {
                return Set<T>(Key, value);
            });
        }

        public bool Exists(string Key)
        {
            lock (locker)
            {
                Key = sharedName + Key;
                GsLiteSchlüsselWert lue = Tabelle.FindOne(x => x.Id == Key);
                if (lue == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool Remove(string Key)
        {
            // Exists prefixes the key itself and releases the lock before returning. The lookup is
            // repeated under the lock because another thread may remove the entry in between.
            if (Exists(Key) == true)
            {
                lock (locker)
                {
                    Key = sharedName + Key;
                    GsLiteSchlüsselWert lue = Tabelle.FindOne(x => x.Id == Key);
                    if (lue != null)
                    {
                        Tabelle.Delete(lue.Id);
                        return true;
                    }
                }
            }
            return false;
        }

        public async Task<bool> ExistsAsync(string Key)
        {
            return await Task.Run(() =>
            {
                return Exists(Key);
            });
        }

        public T Get<T>(string Key, T defaultValue)
        {
            lock (locker)
            {
                Key = sharedName + Key;
                GsLiteSchlüsselWert value = Tabelle.FindOne(x => x.Id == Key);
                if (value == null)
                {
                    return defaultValue;
                }
                else
                {
                    // Uses default System.Text.Json options; stored JSON that does not fit T
                    // throws a JsonException.
                    return (T)System.Text.Json.JsonSerializer.Deserialize(value.Value, typeof(T));
                }
            }
        }

        public async Task<T> GetAsync<T>(string Key, T defaultValue)
        {
            return await Task.Run(() =>
            {
                return Get<T>(Key, defaultValue);
            });
        }

        public void MigrateToGsSQLite(IXRITRA.Funktionen.Datenbank.SQLite.GsSQLiteDatabase sqlite)
        {
            var result = sqlite.KeyValueStore;
            // All inserts run in one transaction. On any error it is rolled back, so nothing is
            // copied, and the error is rethrown.
            using (SqliteTransaction transaction = sqlite.Cn.BeginTransaction())
            {
                try
                {
                    using (SqliteCommand cmd = sqlite.Cn.CreateCommand())
                    {
                        cmd.CommandText = @"INSERT INTO KeyValueTable (key ,value) VALUES(@key,@value);";
                        cmd.Parameters.Add("@key", SqliteType.Text);
                        cmd.Parameters.Add("@value", SqliteType.Text);
                        // Prepared once; only the parameter values change for each row.
                        cmd.Prepare();
                        // FindAll ignores sharedName, so entries from every prefix are copied with
                        // their full prefixed keys.
                        foreach (var item in Tabelle.FindAll())
                        {
                            cmd.Parameters["@key"].Value = item.Id;
                            cmd.Parameters["@value"].Value = item.Value;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw ex;
                }
            }
        }
    }

}
