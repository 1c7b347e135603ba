/*
 * Stores objects of T as JSON text in one SQLite table that has an integer Id column and a
 * jsonData column, and uses the object's own long Id property as the row key. The constructor
 * creates the table if needed. InsertBulk assigns new keys as MAX(Id)+1 and writes them back into
 * the objects before serialising them; Insert, Upsert and the delete methods build on InsertBulk
 * and Delete(IEnumerable<long>). There are two query paths. Where and DeleteMany deserialise every
 * row and filter in memory, while Find has JsonQueryBuilder turn the predicate into SQL.
 * EnsureIndex adds generated vIndex_ columns with indexes, and listIndexColumns reports these
 * columns so Find can query them directly. All commands and transactions use the connection passed
 * in.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace IXRITRA.Funktionen.Datenbank.SQLite
{
    public class NoSQLiteCollection<T>
    {
        public string tabellenName { get; private set; }
        internal SqliteConnection Cn { get; set; }
        /// <summary>
        /// Looked up once per collection by the exact name Id; the constructor accepts it only if
        /// its type is long.
        /// </summary>
        internal PropertyInfo IdProperty { get; } = typeof(T).GetProperty("Id");
        internal NoSQLiteCollection(string name, SqliteConnection cn)
        {
            tabellenName = name;
            Cn = cn;

            // erstelle Tabelle falls nicht bekannt
            using (var cmd = cn.CreateCommand())
            {
                // The table name is inserted into the SQL unquoted, so it must be a valid SQLite
                // identifier. IF NOT EXISTS leaves an existing table and its rows untouched.
                cmd.CommandText = $"CREATE TABLE IF NOT EXISTS {name} (Id INTEGER PRIMARY KEY AUTOINCREMENT, jsonData TEXT);";
                cmd.ExecuteNonQuery();
            }

            getTabellenIndex();

            // einheitlicher Primär-Schlüssel mit Namen Id
            if (IdProperty.PropertyType != typeof(long))
                throw new Exception("keine Eigenschaft vom Namen Id und Typ LONG/INT64 gefunden");
        }

        HashSet<string> getTabellenIndex()
        {
            HashSet<string> indexName = new HashSet<string>();
            string indexNamePrefix = "idx_" + tabellenName + "_virtual_";
            int indexNameLänge = indexNamePrefix.Length;

            using (SqliteCommand command = Cn.CreateCommand())
            {
                command.CommandText = $"PRAGMA index_list({tabellenName})";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader["name"].ToString().StartsWith(indexNamePrefix))
                        {
                            indexName.Add(reader["name"].ToString().Remove(0, indexNameLänge));
                            break;
                        }
                    }
                }
            }
            return new HashSet<string>();
        }
        /// <summary>
        /// Reads the generated columns back from the table's stored CREATE TABLE text in
        /// sqlite_master. SQLite updates that text on ALTER TABLE ADD COLUMN, so columns added by
        /// EnsureIndex show up here.
        /// </summary>
        HashSet<string> listIndexColumns()
        {
            HashSet<string> virtualColumns = new HashSet<string>();

            using (SqliteCommand command = Cn.CreateCommand())
            {
                // Den SQL-Statement abrufen
                command.CommandText = @"SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @tableName";
                command.Parameters.AddWithValue("@tableName", tabellenName);
                var createTableSql = (string)command.ExecuteScalar();

                if (createTableSql != null)
                {
                    // Matches the exact column form that EnsureIndex writes and captures the
                    // column name. The lazy group still reaches the final parenthesis before
                    // VIRTUAL, so vIndex_Name TEXT GENERATED ALWAYS AS (json_extract(jsonData,
                    // '$.Name')) VIRTUAL yields vIndex_Name.
                    Regex regex = new Regex(@"(\w+)\s+TEXT\s+GENERATED\s+ALWAYS\s+AS\s+\((.+?)\)\s+VIRTUAL", RegexOptions.IgnoreCase);
                    MatchCollection matches = regex.Matches(createTableSql);

                    if (matches.Count > 0)
                    {
                        foreach (Match match in matches)
                        {
                            virtualColumns.Add(match.Groups[1].Value);
                        }
                        return virtualColumns;
                    }

                }

            }
            // An unknown table, or a table without generated columns, gives an empty set.
            return virtualColumns;
        }


        /// <summary>
        /// Reverses EnsureIndex for one property. On any failure it writes the message to the
        /// console and returns false; this includes a selector that is not a plain property access.
        /// </summary>
        public bool DropIndex<K>(Expression<Func<T, K>> keySelector, bool unique = false)
        {
            try
            {
                // hole den Namen der geparsten Eigenschaft
                if (!(keySelector.Body is MemberExpression memberExpression))
                    throw new ArgumentException("Der Ausdruck muss ein Memberzugriff sein.");
                if (!(memberExpression.Member is PropertyInfo propertyInfo))
                    throw new ArgumentException("Der Ausdruck muss auf eine Eigenschaft zugreifen.");
                string propertyName = propertyInfo.Name;

                // generiere den Index / oder virtuelle Spaltennamen
                string virtualColumnName = $"{NoSQLiteConnectionExtensions.praefixNameVirtuelleIndexSpalte}{propertyName}";
                string indexName = $"idx_{tabellenName}_{virtualColumnName}";


                using (var transaction = Cn.BeginTransaction())
                {
                    using (var cmd = Cn.CreateCommand())
                    {
                        // The index is dropped first because SQLite refuses to drop a column that
                        // an index still uses. DROP COLUMN has no IF EXISTS, so calling this for a
                        // property that was never indexed fails and returns false.
                        cmd.CommandText = $"DROP INDEX IF EXISTS {indexName};";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = $"ALTER TABLE {tabellenName} DROP COLUMN {virtualColumnName}";
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim löschen des Indexes: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A second call for the same property finds both the column and the index and changes
        /// nothing. Example: x =&gt; x.Name on table Kunden gives column vIndex_Name, index
        /// idx_Kunden_vIndex_Name and path $.Name. Errors are caught, printed and reported as
        /// false.
        /// </summary>
        public bool EnsureIndex<K>(Expression<Func<T, K>> keySelector, bool unique = false)
        {
            try
            {
                // hole den Namen der geparsten Eigenschaft
                if (!(keySelector.Body is MemberExpression memberExpression))
                    throw new ArgumentException("Der Ausdruck muss ein Memberzugriff sein.");
                if (!(memberExpression.Member is PropertyInfo propertyInfo))
                    throw new ArgumentException("Der Ausdruck muss auf eine Eigenschaft zugreifen.");
                string propertyName = propertyInfo.Name;

                // generiere den Index / oder virtuelle Spaltennamen
                string virtualColumnName = $"{NoSQLiteConnectionExtensions.praefixNameVirtuelleIndexSpalte}{propertyName}";
                string indexName = $"idx_{tabellenName}_{virtualColumnName}";
                // The path is built from the selected property's own name alone, relative to the
                // JSON root.
                string jsonPath = $"$.{propertyName}";

                using (var cmd = Cn.CreateCommand())
                {
                    // überprüfen, ob eine virtuelle Spalte existiert
                    cmd.CommandText = $"PRAGMA table_info({tabellenName})";
                    bool columnExists = false;
                    var indexColumns = listIndexColumns();
                    if (indexColumns.Contains(virtualColumnName))
                        columnExists = true;

                    if (!columnExists)
                    {
                        // erstellen einer virtuellen Spalte mit dem Index
                        cmd.CommandText = $"ALTER TABLE {tabellenName} ADD COLUMN {virtualColumnName} TEXT GENERATED ALWAYS AS (json_extract(jsonData, '{jsonPath}')) VIRTUAL";
                        cmd.ExecuteNonQuery();
                    }
                    // Prüfen, ob der Index bereits existiert
                    cmd.CommandText = $"PRAGMA index_list({tabellenName})";
                    bool indexExists = false;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (reader["name"].ToString() == indexName)
                            {
                                indexExists = true;
                                break;
                            }
                        }
                    }

                    // Index erstellen
                    if (!indexExists)
                    {
                        // With UNIQUE, a later write whose JSON repeats a value already held by
                        // another row fails in SQLite. Rows that lack the property yield NULL, and
                        // SQLite allows any number of NULLs in a unique index.
                        string unique_clausel = unique == true ? "UNIQUE" : "";
                        cmd.CommandText = $"CREATE {unique_clausel} INDEX {indexName} ON {tabellenName} ({virtualColumnName})";
                        cmd.ExecuteNonQuery();
                    }
                    return true;
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Erstellen des Indexes: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// The Id value is cast straight to long, which relies on the constructor's type check.
        /// </summary>
        internal long GetPrimärschlüssel(T entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity), "Entity kann nicht null sein.");

            return (long)IdProperty.GetValue(entity);
        }

        /// <summary>
        /// Fügt eine Liste von Datensätzen in die Datenbank hinzu, für die es noch keinen Primärschlüssel gibt
        /// Vergebene Primärschlüssel werden NICHT geprüft 
        /// </summary>
        /// <returns>Liste aller erstellten Primärschlüssel</returns>
        public List<long> InsertBulk(List<T> entitys)
        {
            // An empty list commits an empty transaction and returns an empty list.
            List<long> insertedIds = new List<long>();

            // Stelle sicher, dass der Primärschlüssel 'Id' existiert
            if (IdProperty == null)
                throw new Exception("Klasse besitzt keine Eigenschaft für den Primärschlüssel");

            using (var transaction = Cn.BeginTransaction())
            {
                // Keeps each entity's original Id before it is overwritten, so the catch block can
                // put the old value back if any later step fails.
                var zugewiesen = new List<KeyValuePair<T, long>>();
                try
                {
                    foreach (var entity in entitys)
                    {
                        long id = GetPrimärschlüssel(entity);

                        // Every entity must arrive with Id 0 or less. One with a positive Id
                        // aborts the whole batch and rolls back the rows already inserted in it.
                        if (id <= 0)
                        {
                            // hole aktuell max. Wert
                            using (var cmd_max = Cn.CreateCommand())
                            {
                                // MAX(Id) is read again for each entity inside the transaction, so
                                // it sees the rows just inserted. Example: with a highest Id of 7,
                                // three new entities get 8, 9 and 10. An empty table reports NULL,
                                // which becomes 0, so the first Id is 1.
                                cmd_max.CommandText = $"SELECT MAX(Id) FROM {tabellenName};";

                                Object w = cmd_max.ExecuteScalar();
                                if (w == DBNull.Value)
                                    w = (long)0;
                                id = (long)w;
                                id++;

                                zugewiesen.Add(new KeyValuePair<T, long>(entity, GetPrimärschlüssel(entity)));
                                // The new Id is set on the object before it is serialised, so the
                                // stored JSON carries the same Id as the row.
                                IdProperty.SetValue(entity, id);

                                cmd_max.CommandText = $"INSERT INTO {tabellenName} (Id, jsonData) VALUES(@id, @value); SELECT LAST_INSERT_ROWID();";
                                cmd_max.Parameters.AddWithValue("@id", id);
                                cmd_max.Parameters.AddWithValue("@value", JsonSerializer.Serialize(entity));
                                // LAST_INSERT_ROWID returns the explicitly given Id, because Id is
                                // the INTEGER PRIMARY KEY.
                                id = (long)(cmd_max.ExecuteScalar());
                            }//using
                            insertedIds.Add(id);
                        }
                        else
                        {
                            throw new Exception("Primärschlüssel ist bereits mit ID >0 belegt.");
                        }
                    } // foreach
                    transaction.Commit();
                    return insertedIds;
                }//try
                catch (Exception ex)
                {
                    // Restores the caller's objects to their state before the call, then rolls
                    // back and rethrows.
                    foreach (var z in zugewiesen)
                        IdProperty.SetValue(z.Key, z.Value);
                    transaction.Rollback();
                    throw ex;
                }
            }
        }

        public Int64 Insert(T entity)
        {
            // InsertBulk either returns one Id for the single entity or throws, so the result here
            // is the new Id.
            return InsertBulk(new List<T> { entity }).FirstOrDefault();
        }



        public IEnumerable<T> FindAll()
        {
            List<T> results = new List<T>();

            using (SqliteCommand command = Cn.CreateCommand())
            {
                command.CommandText = $"SELECT jsonData FROM {tabellenName}";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Rows whose jsonData is NULL are skipped rather than producing a default
                        // value.
                        string jsonData = reader["jsonData"] as string;
                        if (jsonData != null)
                        {
                            var obj = JsonSerializer.Deserialize<T>(jsonData);
                            results.Add(obj);
                        }
                    }
                }
            }
            return results;
        }




        /// <summary>
        ///  Listet alle Datensätze als IEnumerable auf, die den Filter bestehen
        /// </summary>
        public IEnumerable<T> Where(Expression<Func<T, bool>> predExpr)
        {

            // Konvertiere die LINQ-Expression in einen kompilierten funktionsaufruf
            Func<T, bool> compiledQuery = predExpr.Compile();
            // Every row is read and deserialised, and the compiled predicate runs in memory. Any
            // C# predicate therefore works, but the cost grows with the table size no matter which
            // indexes exist.
            var results = new List<T>();
            using (SqliteCommand command = Cn.CreateCommand())
            {
                command.CommandText = $"SELECT jsonData FROM {tabellenName}";

                var reader = command.ExecuteReader();
                {
                    while (reader.Read())
                    {
                        var item = JsonSerializer.Deserialize<T>((string)reader["jsonData"]);
                        if (compiledQuery(item))
                            results.Add(item);
                    }
                    reader.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Filtering happens inside SQLite. The predicate is translated using the table's current
        /// generated columns, so a property indexed by EnsureIndex is compared through its vIndex_
        /// column. Predicates outside the supported subset throw NotSupportedException before any
        /// query runs.
        /// </summary>
        public IEnumerable<T> Find(Expression<Func<T, bool>> predExpr)
        {
            // test Expression
            var jsonSql = JsonQueryBuilder.GenerateJsonSelect(predExpr, tabellenName, listIndexColumns());

            var results = new List<T>();
            using (SqliteCommand command = Cn.CreateCommand())
            {
                command.CommandText = jsonSql;

                var reader = command.ExecuteReader();
                {
                    while (reader.Read())
                    {
                        var item = JsonSerializer.Deserialize<T>((string)reader["jsonData"]);
                        results.Add(item);
                    }
                    reader.Close();
                }
            }
            return results;
        }

        public Boolean DeleteAll(long id)
        {
            return Delete(new[] { id }) > 0;
        }

        /// <summary>
        /// Removes the single row with this Id and reports whether such a row existed.
        /// </summary>
        public Boolean Delete(long id)
        {
            return Delete(new[] { id }) > 0;
        }

        /// <summary>
        ///  Löscht die Datensätze mit den angegebenen ID. Resultat; Anzahl gelöschter Datensätze
        /// </summary>
        public int Delete(IEnumerable<long> idsToDelete)
        {
            int delCount = 0;
            // Copied into a list so the batching loop can remove consumed Ids without touching the
            // caller's sequence. An empty input runs no DELETE and returns 0.
            var ids_left = idsToDelete.ToList();
            using (var transaction = Cn.BeginTransaction())
            {
                try
                {
                    using (var cmd_del = Cn.CreateCommand())
                    {
                        // SQlite kann max nur 1000 Parameter
                        while (ids_left.Count > 0)
                        {
                            // At most 999 Ids go into each statement. Example: 2500 Ids run as
                            // three DELETEs with 999, 999 and 502 Ids.
                            var iDs = ids_left.Take(999).ToList();
                            ids_left.RemoveRange(0, iDs.Count);

                            // Parameter names restart at @ID0 in every batch, which works because
                            // the parameters are cleared after each run.
                            var paramNames = iDs.Select((id, index) => $"@ID{index}").ToList();
                            cmd_del.CommandText = $"DELETE FROM {tabellenName} WHERE ID IN ({string.Join(",", paramNames)})";

                            for (int i = 0; i < iDs.Count; i++)
                                cmd_del.Parameters.AddWithValue($"@ID{i}", iDs[i]);

                            // Counts only rows actually removed, so Ids that do not exist, or that
                            // repeat, add nothing.
                            delCount += cmd_del.ExecuteNonQuery();
                            cmd_del.Parameters.Clear();// entferne die Parameter wieder, werden beim nächsten Zyklus neu gesetzt
                        }//while
                    }//using
                    transaction.Commit();
                    return delCount;
                }
                catch (Exception ex)
                {
                    // Any failure undoes all batches, not only the current one.
                    transaction.Rollback();
                    throw ex;
                }//catch
            }
        }

        public int DeleteMany(Expression<Func<T, bool>> predExpr)
        {
            // Uses Where, so the predicate runs in memory over all rows and may contain any C#
            // code; only the Ids of matching rows go on to Delete.
            var ids = Where(predExpr).Select(entity => GetPrimärschlüssel(entity)).ToList();

            return Delete(ids);
        }

        /// <summary>
        ///  Löscht das Entity aus der Datenbank
        /// </summary>
        /// <returns></returns>
        public Boolean Delete(T entity)
        {
            return Delete(GetPrimärschlüssel(entity));
        }

        /// <summary>
        ///  Liefert das Entity zurück
        /// </summary>
        public T FindById(long id)
        {
            // Returns default(T), which is null for a class, when no row has this Id or its
            // jsonData is NULL.
            using (SqliteCommand command = Cn.CreateCommand())
            {
                command.CommandText = $"SELECT jsonData FROM {tabellenName} WHERE Id = @id";
                command.Parameters.AddWithValue("@id", id);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        string jsonData = reader["jsonData"] as string;
                        if (jsonData != null)
                        {
                            return JsonSerializer.Deserialize<T>(jsonData);
                        }
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// Löscht die Entitys aus der Datenbank
        /// </summary>
        public int Delete(IEnumerable<T> entitys)
        {
            // Entities are mapped to their Id values. A null entity throws ArgumentNullException
            // when Delete enumerates the sequence, before its transaction starts.
            return Delete(entitys.Select(entity => GetPrimärschlüssel(entity)));
        }

        /// <summary>
        ///  Ändert das Entity in der Datenbank. 
        /// </summary>
        /// <returns>Erfolg der Operation</returns>
        public Boolean Update(T entity)
        {
            // Only Id 0 is rejected here. A negative or unknown Id reaches the UPDATE, matches no
            // row, and makes the method return false without inserting anything.
            if (GetPrimärschlüssel(entity) == 0)
                throw new Exception("Primärschlüssel = 0");
            try
            {
                var erfolg = false;
                using (var transaction = Cn.BeginTransaction())
                {
                    using (SqliteCommand command = Cn.CreateCommand())
                    {
                        command.CommandText = $"UPDATE {tabellenName} SET jsonData=@value WHERE Id = @id;";
                        command.Parameters.AddWithValue("@value", JsonSerializer.Serialize(entity));
                        command.Parameters.AddWithValue("@id", GetPrimärschlüssel(entity));
                        erfolg = command.ExecuteNonQuery() > 0;
                    }
                    // Commits only when a row was actually changed.
                    if (erfolg == true)
                    {
                        transaction.Commit();
                        return true;
                    }
                    else
                    {
                        transaction.Rollback();
                    }
                }//using Transaction
                return erfolg;
            }//try
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Boolean Upsert(T entity)
        {
            try
            {
                // Id 0 goes through Insert, which assigns a new Id and writes it into the entity.
                // Any other Id, including a negative one, is written by REPLACE under exactly that
                // Id.
                if (GetPrimärschlüssel(entity) == 0)
                {
                    Insert(entity);
                    return true;
                }

                using (var transaction = Cn.BeginTransaction())
                {
                    using (SqliteCommand command = Cn.CreateCommand())
                    {
                        // REPLACE deletes an existing row with this Id and inserts the new one, or
                        // simply inserts when no such row exists.
                        command.CommandText = $"REPLACE INTO {tabellenName} (Id, jsonData) VALUES (@id, @value);";
                        command.Parameters.AddWithValue("@id", GetPrimärschlüssel(entity));
                        command.Parameters.AddWithValue("@value", JsonSerializer.Serialize(entity));
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including one raised from Insert, reaches the caller wrapped,
                // with the original kept as the inner exception.
                throw new Exception("Fehler beim Upsert-Vorgang", ex);
            }
        }
    }






}
