/*
 * Lists directory contents as DORRENIX_DokEx entries that can be serialized through the
 * data-contract attributes. getDokExEinträge reads one folder level. getDokExEinträgeRekursiv
 * builds a tree by filling each folder's Einträge with its own children. Both wrap every accepted
 * path through the path constructor, which reads the name, the creation time and, for files, the
 * length. Entries ending in .info, index.idx or .lnk are left out, and results are ordered folders
 * first, then by creation time, then by name; any exception during listing yields an empty list
 * instead of a partial one.
 */
using JallaTia.Data.Datenhaltung.JsonDB;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_DokEx
{
    [Serializable()]
    [DataContract]
    public class DORRENIX_DokEx
    {

        /// <summary>
        /// Ordner is declared first and so has the lower value, which is why sorting by Typ puts
        /// folders before files.
        /// </summary>
        public enum SystemEntry { Ordner, Datei }

        public override string ToString() => Pfad;

        [DataMember]
        public string Pfad { get; set; }
        [DataMember]
        public SystemEntry Typ { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public long Größe { get; set; }
        [DataMember]
        public DateTime Dt { get; set; }

        /// <summary>
        /// Display text for Dt: day.month.two-digit year, four spaces, then 24-hour hours:minutes.
        /// </summary>
        public string Datum => this.Dt.ToString("dd.MM.yy    HH:mm");

        /// <summary>
        /// Lists one folder level without descending. When mitZurückOrdner is set, a parent entry
        /// is inserted at index 0 after sorting, so it stays first whatever its type or date. At a
        /// root there is no parent, so nothing is inserted.
        /// </summary>
        public static List<DORRENIX_DokEx> getDokExEinträge(string Ordner, bool mitZurückOrdner = false)
        {
            try
            {
                var files = new List<DORRENIX_DokEx>();
                foreach (var file in Directory.EnumerateFileSystemEntries(Ordner))
                {
                    // ToLower makes the filter case-insensitive. The non-short-circuit | evaluates
                    // all three tests and gives the same result as ||.
                    if (file.ToLower().EndsWith(".info") | file.ToLower().EndsWith("index.idx") | file.ToLower().EndsWith(".lnk"))
                    {
                        continue;
                    }
                    else
                        files.Add(new DORRENIX_DokEx(file));
                }
                // OrderBy and ThenBy are stable sorts: folders precede files, older creation times
                // come first, and Name breaks ties.
                var res = files.OrderBy(x => x.Typ).ThenBy(x => x.Dt).ThenBy(x => x.Name).ToList();

                if (mitZurückOrdner == true)
                {
                    // The trailing separator is cut off first because Path.GetDirectoryName on
                    // "C:\a\b\" returns "C:\a\b" itself rather than its parent "C:\a".
                    if (Ordner.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        Ordner = Ordner.Remove(Ordner.Length - 1, 1);
                    }
                    Ordner = Path.GetDirectoryName(Ordner);
                    // GetDirectoryName yields null for a root such as "C:" (what remains of "C:\"
                    // after the cut), so no back entry is added there.
                    if (Ordner != null)
                    {
                        res.Insert(0, new DORRENIX_DokEx(Ordner));
                        // The name is changed after construction, so the entry still carries the
                        // parent's Pfad but displays as "...".
                        res[0].Name = "...";
                    }
                }

                return res;
            }
            catch
            {
                return new List<DORRENIX_DokEx>();
            }

        }

        /// <summary>
        /// Works like getDokExEinträge, but also skips names starting with "~" and recurses into
        /// every folder entry. A failure inside a subfolder empties only that subfolder's Einträge,
        /// because the nested call catches its own exceptions. A failure at this level returns an
        /// empty list for the whole level.
        /// </summary>
        public static List<DORRENIX_DokEx> getDokExEinträgeRekursiv(string Ordner)
        {
            try
            {
                var files = new List<DORRENIX_DokEx>();
                foreach (var file in Directory.EnumerateFileSystemEntries(Ordner))
                {
                    if (file.ToLower().EndsWith(".info") | file.ToLower().EndsWith("index.idx") | file.ToLower().EndsWith(".lnk") | Path.GetFileName(file).StartsWith("~"))
                    {
                        continue;
                    }
                    else
                        files.Add(new DORRENIX_DokEx(file));
                }
                var res = files.OrderBy(x => x.Typ).ThenBy(x => x.Dt).ThenBy(x => x.Name).ToList();

                foreach (var re in res)
                {
                    if (re.Typ == SystemEntry.Ordner)
                    {
                        // Recursion depth follows folder depth, and the children are sorted by the
                        // same rule inside the nested call.
                        re.Einträge.AddRange(getDokExEinträgeRekursiv(re.Pfad));
                    }
                }

                return res;
            }
            catch
            {
                return new List<DORRENIX_DokEx>();
            }
        }


        /// <summary>
        /// Filled only by the recursive listing; it stays empty for entries from getDokExEinträge.
        /// </summary>
        [DataMember]
        public List<DORRENIX_DokEx> Einträge { get; set; } = new List<DORRENIX_DokEx>();


        /// <summary>
        /// Parameterless constructor for deserialization; it leaves Einträge empty and all other
        /// members at their defaults.
        /// </summary>
        public DORRENIX_DokEx()
        {

        }
        /// <summary>
        /// Length is read only in the file branch, because FileInfo.Length throws for a directory;
        /// Größe therefore stays 0 for folders.
        /// </summary>
        public DORRENIX_DokEx(string Pfad)
        {
            this.Pfad = Pfad;
            var f = new FileInfo(Pfad);


            if (Directory.Exists(Pfad))
            {
                this.Name = Path.GetFileName(Pfad);
                this.Dt = f.CreationTime;
                this.Typ = SystemEntry.Ordner;
            }
            else
            {
                this.Name = Path.GetFileName(Pfad);
                this.Größe = f.Length;
                this.Dt = f.CreationTime;
                this.Typ = SystemEntry.Datei;
            }
        }

        /// <summary>
        /// Divides Größe by 1024 until it is below 1024 or TB is reached, then formats with at most
        /// two decimals. For example, 1536 gives 1.5 KB and 500 gives 500 B. Anything beyond that
        /// stays in TB, and the decimal separator follows the current culture.
        /// </summary>
        public string GrößeInKB
        {
            get
            {
                string[] suffixes = { "B", "KB", "MB", "GB", "TB" };
                double size = Größe;
                int order = 0;
                while (size >= 1024 && order < suffixes.Length - 1)
                {
                    order++;
                    size /= 1024;
                }
                return string.Format("{0:0.##} {1}", size, suffixes[order]);
            }
        }
    }
}
