/*
 * Stores files as rows of one SQLite table, keyed by a unique path and holding creation time, last
 * write time and the bytes as a BLOB. GsSQLiteFileStorage creates that table on construction and
 * then works over the connection it was given. It uploads by insert or replace, finds rows by
 * exact path or path prefix, reads bytes and deletes. Each GsSQLiteFileInfo it returns holds only
 * metadata and calls back into its storage for bytes or deletion. Upload and delete run in their
 * own transaction; reads log errors and return null or an empty list, while upload errors are
 * rethrown.
 */
using Microsoft.Data.Sqlite;
using Serilog;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRITRA.Logging;

namespace IXRITRA.Funktionen.Datenbank.SQLite.FileStorage;

/// <summary>
/// Metadata of one stored file, tied to the storage that produced it; its byte and delete calls go
/// back through that storage by FullName.
/// </summary>
public class GsSQLiteFileInfo
{
    private GsSQLiteFileStorage connection { get; set; }

    public GsSQLiteFileInfo(GsSQLiteFileStorage connection)
    {
        this.connection = connection;
    }
    /// <summary>
    /// Reads the three columns by name, so any query passed here must select FullName,
    /// CreationTimeUtc and LastWriteTimeUtc; FileData is not loaded.
    /// </summary>
    public GsSQLiteFileInfo(GsSQLiteFileStorage connection, SqliteDataReader reader) : this(connection)
    {
        int iFullName = reader.GetOrdinal("FullName");
        int iCreationTimeUtc = reader.GetOrdinal("CreationTimeUtc");
        int iLastWriteTimeUtc = reader.GetOrdinal("LastWriteTimeUtc");

        this.FullName = reader.GetString(iFullName);
        this.CreationTimeUtc = reader.GetDateTime(iCreationTimeUtc);
        this.LastWriteTimeUtc = reader.GetDateTime(iLastWriteTimeUtc);
    }
    public DateTime? CreationTimeUtc { get; internal set; }
    public DateTime? LastWriteTimeUtc { get; internal set; }
    public string FullName { get; internal set; }

    /// <summary>
    /// Returns the text after the last slash, so "/docs/a.pdf" gives "a.pdf"; a name without a
    /// slash is returned whole.
    /// </summary>
    public string FileName => FullName.Split('/').Last();
    public async Task<Byte[]> ToArrayAsync()
    {
        return await this.connection.GetBytesAsync(this.FullName);
    }

    public async Task<bool> DeleteAsync()
    {
        return await this.connection.DeleteAsync(this.FullName);
    }


}
public class GsSQLiteFileStorage
{
    /// <summary>
    /// Table name constant; the SQL strings below spell the same name inline, so a rename needs a
    /// change in each of them.
    /// </summary>
    internal const string TabellenName = "_FileStorasge";
    public SqliteConnection Connection { get; private set; } = null;

    ILogger log = Log.ForContext<GsSQLiteFileStorage>();

    /// <summary>
    /// When true, uploading an existing FullName replaces that row; when false, the insert hits the
    /// UNIQUE constraint and the upload throws.
    /// </summary>
    public bool UpsertMode {  get; set; } = true;
    /// <summary>
    /// Creates the table and an index on FullName if they are missing. The connection must already
    /// be open, because this constructor does not open it.
    /// </summary>
    public GsSQLiteFileStorage(SqliteConnection connection) 
    {
        this.Connection = connection;
        String Table = $"CREATE TABLE IF NOT EXISTS _FileStorasge ( FullName TEXT NOT NULL UNIQUE, CreationTimeUtc INTEGER NOT NULL, LastWriteTimeUtc INTEGER NOT NULL, FileData BLOB);";
        String Index = $"CREATE INDEX IF NOT EXISTS idx_FileStorage_FullName ON _FileStorasge (FullName);";

        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = Table;
            cmd.ExecuteNonQuery();
        }
        
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = Index;
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs in its own transaction. Returns true only if a row was removed, and false for an
    /// unknown name or after a logged error and rollback.
    /// </summary>
    public async Task<bool> DeleteAsync(String FullName)
    {
        using (var ta = this.Connection.BeginTransaction())
        {
            try
            {
                using (var command = this.Connection.CreateCommand())
                {
                    command.CommandText = $"DELETE FROM _FileStorasge WHERE FullName=@FullName";
                    command.Parameters.AddWithValue("@FullName", FullName);
                    var ret = await command.ExecuteNonQueryAsync() > 0;
                    ta.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Delete");
                ta.Rollback();
            }
            return false;
        }
    }

    public async Task<bool> DeleteAsync(GsSQLiteFileInfo item)
    {
        return await DeleteAsync(item.FullName);
    }
    /// <summary>
    /// Matches the stored path exactly; upload normalized it to forward slashes with a leading
    /// slash, so pass that form. Returns null when nothing matches or on error.
    /// </summary>
    public async Task<GsSQLiteFileInfo> GetFileAsync(string Path)
    {
        Serilog.Log.ForContext<GsSQLiteFileStorage>().TraceStart("GetFileAsync");
        GsSQLiteFileInfo itm = null;
        try
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT FullName, CreationTimeUtc, LastWriteTimeUtc FROM _FileStorasge WHERE FullName=@FullName";
                cmd.Parameters.AddWithValue("@FullName", Path);

                var rd = await cmd.ExecuteReaderAsync();
                if (await rd.ReadAsync())
                {
                    itm = new GsSQLiteFileInfo(this,rd);
                }
                rd.Close();
            }
        }
        catch (Exception e)
        {
            itm = null;
            log.Error(e, "GetFiles");
        }
        return itm;
    }

    /// <summary>
    /// Prefix search: "/docs" plus "%" matches "/docs/a.pdf" and also "/docsarchiv/b.txt", and any
    /// % or _ inside Path also acts as a LIKE wildcard. Errors are logged and give an empty list.
    /// </summary>
    public async Task<List<GsSQLiteFileInfo>> GetFilesAsync(string Path)
    {
        Serilog.Log.ForContext<GsSQLiteFileStorage>().TraceStart("GetFilesAsync");
        List<GsSQLiteFileInfo> ret = new List<GsSQLiteFileInfo>();
        try
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT FullName, CreationTimeUtc, LastWriteTimeUtc FROM _FileStorasge WHERE FullName LIKE @FullName";
                cmd.Parameters.AddWithValue("@FullName", Path + "%");

                var rd = await cmd.ExecuteReaderAsync();
                while (await rd.ReadAsync())
                {
                    ret.Add(new GsSQLiteFileInfo(this, rd));
                }
                rd.Close();
            }
        }
        catch (Exception e)
        {
            ret = new List<GsSQLiteFileInfo>();
            log.Error(e, "GetFiles");
        }
        return ret;
    }

    [Obsolete]
    public List<GsSQLiteFileInfo> GetFiles(string Path)
    {
        Serilog.Log.ForContext<GsSQLiteFileStorage>().TraceStart("GetFiles");
        List<GsSQLiteFileInfo> ret = new List<GsSQLiteFileInfo>();
        try
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT FullName, CreationTimeUtc, LastWriteTimeUtc FROM _FileStorasge WHERE FullName LIKE @FullName";
                cmd.Parameters.AddWithValue("@FullName", Path + "%");

                var rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    ret.Add(new GsSQLiteFileInfo(this, rd));
                }
                rd.Close();
            }
        }
        catch (Exception e)
        {
            ret = new List<GsSQLiteFileInfo>();
            log.Error(e, "GetFiles");
        }
        return ret;
    }

    /// <summary>
    /// Copies the whole stream from position 0 into memory, so the stream must support seeking.
    /// Creation and write time are both set to the current UTC time.
    /// </summary>
    public async Task<GsSQLiteFileInfo> UploadAsync(String DbDateiname, System.IO.Stream stream)
    {
        stream.Position = 0;
        using (var fs = new MemoryStream())
        {
            stream.CopyTo(fs);
            return await this.UploadAsync(DbDateiname, DateTime.UtcNow, DateTime.UtcNow, fs.ToArray());
        }
    }

    public async Task<GsSQLiteFileInfo> UploadAsync(String DbDateiname, Byte[] data)
    {
        return await this.UploadAsync(DbDateiname, DateTime.UtcNow, DateTime.UtcNow, data);
    }

    [Obsolete("Auf Async Funktion aktualisieren")]
    public GsSQLiteFileInfo Upload(String DbDateiname, Byte[] data)
    {
        return this.Upload(DbDateiname, DateTime.UtcNow, DateTime.UtcNow, data);
    }

    /// <summary>
    /// Normalizes a path: backslashes become slashes and a leading slash is added, so "docs\a.pdf"
    /// becomes "/docs/a.pdf"; a null name throws.
    /// </summary>
    private string DateinameAufbereiten(String DbDateiname)
    {
        DbDateiname = DbDateiname.Replace("\\", "/");
        if (!DbDateiname.StartsWith("/"))
        {
            DbDateiname = "/" + DbDateiname;
        }
        return DbDateiname;
    }
    /// <summary>
    /// Takes a System.IO.FileInfo, keeps its UTC timestamps, and reads the whole file from disk
    /// synchronously before storing it.
    /// </summary>
    public async Task<GsSQLiteFileInfo> UploadAsync(String DbDateiname, FileInfo FileInfo)
    {
        return await this.UploadAsync(DbDateiname, FileInfo.CreationTimeUtc, FileInfo.LastWriteTimeUtc, System.IO.File.ReadAllBytes(FileInfo.FullName));
    }
    /// <summary>
    /// Central upload: normalizes the name, writes one row inside a transaction, and returns
    /// metadata built from the arguments rather than read back from the table.
    /// </summary>
    public async Task<GsSQLiteFileInfo> UploadAsync(String DbDateiname, DateTime CreationTimeUtc, DateTime LastWriteTimeUtc, Byte[] data)
    {
        DbDateiname = DateinameAufbereiten(DbDateiname);
        GsSQLiteFileInfo info;
        using (var ta = this.Connection.BeginTransaction())
        {
            try
            {
                info = new GsSQLiteFileInfo(this);
                info.FullName = DbDateiname;
                info.CreationTimeUtc = CreationTimeUtc;
                info.LastWriteTimeUtc = LastWriteTimeUtc;
                using (var cmd = Connection.CreateCommand())
                {
                    var upsert = "";
                    // OR REPLACE turns the insert into an overwrite when a row with the same
                    // FullName exists.
                    if (UpsertMode)
                    {
                        upsert = "OR REPLACE";
                    }
                    cmd.CommandText +=  $"INSERT {upsert} INTO _FileStorasge (Fullname, CreationTimeUtc, LastWriteTimeUtc, FileData) VALUES (@FullName, @CreationTimeUtc, @LastWriteTimeUtc, @FileData)";
                    cmd.Parameters.AddWithValue("@FullName", info.FullName);
                    cmd.Parameters.AddWithValue("@CreationTimeUtc", info.CreationTimeUtc);
                    cmd.Parameters.AddWithValue("@LastWriteTimeUtc", info.LastWriteTimeUtc);
                    cmd.Parameters.AddWithValue("@FileData", data);
                    await cmd.ExecuteNonQueryAsync();
                }
                ta.Commit();
                return info;
            }
            catch (Exception e)
            {
                // On any failure the transaction is rolled back, the error logged and the
                // exception passed on to the caller, unlike the read methods.
                ta.Rollback();
                log.Error(e, "UploadAsync mit System.IO.FileInfo");
                throw e;
            }
        }
    }

    [Obsolete("Auf Async Funktion aktualisieren")]
    public GsSQLiteFileInfo Upload(String DbDateiname, DateTime CreationTimeUtc, DateTime LastWriteTimeUtc, Byte[] data)
    {
        DbDateiname = DateinameAufbereiten(DbDateiname);
        GsSQLiteFileInfo info = null;
        using (var ta = this.Connection.BeginTransaction())
        {
            try
            {
                info = new GsSQLiteFileInfo(this);
                info.FullName = DbDateiname;
                info.CreationTimeUtc = CreationTimeUtc;
                info.LastWriteTimeUtc = LastWriteTimeUtc;
                using (var cmd = Connection.CreateCommand())
                {
                    var upsert = "";
                    if (UpsertMode)
                    {
                        upsert = "OR REPLACE";
                    }
                    cmd.CommandText += $"INSERT {upsert} INTO _FileStorasge (Fullname, CreationTimeUtc, LastWriteTimeUtc, FileData) VALUES (@FullName, @CreationTimeUtc, @LastWriteTimeUtc, @FileData)";
                    cmd.Parameters.AddWithValue("@FullName", info.FullName);
                    cmd.Parameters.AddWithValue("@CreationTimeUtc", info.CreationTimeUtc);
                    cmd.Parameters.AddWithValue("@LastWriteTimeUtc", info.LastWriteTimeUtc);
                    cmd.Parameters.AddWithValue("@FileData", data);
                    cmd.ExecuteNonQuery();
                }
                ta.Commit();
                return info;
            }
            catch (Exception e)
            {
                ta.Rollback();
                log.Error(e, "UploadAsync mit System.IO.FileInfo");
                throw e;
            }
        }
    }
    /// <summary>
    /// Streams the row's BLOB into a byte array; returns null when no row has that FullName or when
    /// reading fails.
    /// </summary>
    public async Task<byte[]> GetBytesAsync(string FullName)
    {
        try
        {
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT FileData FROM _FileStorasge WHERE FullName=@FullName";
                cmd.Parameters.AddWithValue("@FullName", FullName);
                var rd = await cmd.ExecuteReaderAsync();
                if (await rd.ReadAsync())
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        await rd.GetStream(0).CopyToAsync(ms);
                        return ms.ToArray();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Serilog.Log.ForContext<GsSQLiteFileInfo>().Error(e, "ToArray");
        }
        return null;
    }

}
