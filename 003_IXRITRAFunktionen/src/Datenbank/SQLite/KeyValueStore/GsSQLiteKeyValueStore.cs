/*
 * Keeps serialized values in a SQLite table of unique text keys, with an optional name prefix that
 * separates several stores in one table. The constructor opens the connection if needed, picks a
 * serializer and creates the table. SetAsync then upserts, GetAsync deserializes into the
 * requested type or returns a default, ExistsAsync counts and RemoveAsync deletes. Every public
 * method prepends SharedName to the key before touching the table.
 */
using IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore.Serializer;
using Microsoft.Data.Sqlite;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore
{
    public class GsSQLiteKeyValueStore
    {
        public string SharedName { get; internal set; }



        private static readonly object locker = new object();

        internal class SchlüsselWert
        {
            public SchlüsselWert() { }
            internal SchlüsselWert(string Key, string Value)
            {
                this.Key = Key;
                this.Value = Value;
            }
            public string Key { get; set; }
            public string Value { get; set; }
        }
        private SqliteConnection Cn { get; set; }

        private ISqliteKeyValueStoreSerializer Serializer { get; set; }


        /// <summary>
        /// With the default sharedName "ohne", key "x" is stored as "ohne.x". A null, empty or
        /// whitespace name leaves SharedName null, and keys are then stored as given. Without a
        /// serializer, System.Text.Json is used.
        /// </summary>
        public GsSQLiteKeyValueStore(SqliteConnection cn, string sharedName = "ohne", ISqliteKeyValueStoreSerializer serializer = null)
        {
            this.Cn = cn;
            if (cn.State != ConnectionState.Open)
            {
                cn.Open();
            }
            if (serializer == null)
            {
                this.Serializer = new SystemTextJsonSerializer();
            }
            else { this.Serializer = serializer; }
            if (string.IsNullOrWhiteSpace(sharedName) == false)
            {
                this.SharedName = sharedName + ".";
            }

            // Table creation runs in its own committed transaction before any get or set.
            using (var trans = Cn.BeginTransaction())
            {
                using (var cmd = Cn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS KeyValueTable (key TEXT UNIQUE,value TEXT);";
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
        }




        /// <summary>
        /// Inserts the value, or updates it on an existing key via ON CONFLICT. Returns true when
        /// SQLite reports a changed row, and rolls back and rethrows on failure.
        /// </summary>
        public async Task<bool> SetAsync<T>(string Key, T value)
        {
            Key = SharedName + Key;
            using (var transaction = Cn.BeginTransaction())
            {
                try
                {
                    using (var cmd = Cn.CreateCommand())
                    {
                        cmd.CommandText = @"
                            INSERT INTO KeyValueTable (key, value)
                            VALUES (@key, @value)
                            ON CONFLICT(key) DO UPDATE SET value = excluded.value;";
                        _ = cmd.Parameters.AddWithValue("@key", Key ?? throw new ArgumentNullException(nameof(Key)));
                        _ = cmd.Parameters.AddWithValue("@value", Serializer.Serialize(value));
                        int ret = await cmd.ExecuteNonQueryAsync();
                        transaction.Commit();
                        return ret > 0;
                    }
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true when the prefixed key has a row; the stored value is not examined.
        /// </summary>
        public async Task<bool> ExistsAsync(string Key)
        {
            Key = SharedName + Key;
            using (var cmd = Cn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM KeyValueTable WHERE key=@key";
                _ = cmd.Parameters.AddWithValue("@key", Key ?? throw new ArgumentNullException(nameof(Key)));
                var result = Convert.ToInt32(await cmd.ExecuteScalarAsync());
                return result > 0;
            }
        }


        /// <summary>
        /// Returns defaultValue only when no row exists. A stored value is deserialized to T and
        /// cast, and failures in deserializing or casting propagate instead of falling back.
        /// </summary>
        public async Task<T> GetAsync<T>(string Key, T defaultValue)
        {
            Key = SharedName + Key;
            using (var cmd = Cn.CreateCommand())
            {
                cmd.CommandText = "SELECT value FROM KeyValueTable WHERE key = @key;";
                _ = cmd.Parameters.AddWithValue("@key", Key ?? throw new ArgumentNullException(nameof(Key)));

                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    if (reader.Read())
                    {
                        var serialized = reader.GetString(0);
                        return (T)Serializer.Deserialize(serialized,typeof(T));
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Deletes the prefixed key and reports whether a row was removed; no transaction is used
        /// here.
        /// </summary>
        public async Task<bool> RemoveAsync(string Key)
        {
            Key = SharedName + Key;
            if (string.IsNullOrEmpty(Key))
            {
                throw new ArgumentException("Key darf nicht null oder leer sein.", nameof(Key));
            }

            using (var cmd = Cn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM KeyValueTable WHERE key = @key;";
                _ = cmd.Parameters.AddWithValue("@key", Key);
                int ret = await cmd.ExecuteNonQueryAsync();
                return ret > 0;
            }
        }
    }
}
