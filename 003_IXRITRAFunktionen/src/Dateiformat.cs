/*
 * Recognises file formats from their leading bytes: ZIP by the first two bytes, SQLite by a
 * 16-byte header text, and LiteDB by a 27-byte text at offset 32. The path overload of IstLiteDB
 * reads the first 100 bytes of a file and passes them to the byte-array check.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace IXRITRA.Funktionen
{
    public class Dateiformat
    {
        public static bool IstZIP(ref byte[] b)
        {
            return b != null && b.Length >= 2 && b[0] == 0x50 && b[1] == 0x4B;
        }
        public static bool IstSqliteDb(ref byte[] b)
        {
            // A null array throws in Take. Fewer than 16 bytes give a shorter string that cannot
            // match.
            string Header = Encoding.UTF8.GetString(b.Take(16).ToArray());
            return Header == "SQLite format 3\0";
        }
        public static bool IstLiteDB(ref byte[] b)
        {
            // https://github.com/mbdavid/LiteDB/wiki/Password-database-file
            if (b.Length > 60)
            {
                string Header = Encoding.UTF8.GetString(b.Skip(32).Take(27).ToArray());
                return Header == "** This is a LiteDB file **";
            }
            return false;
        }
        public static bool IstLiteDB(string Dateipfad)
        {
            using (FileStream fileStream = System.IO.File.OpenRead(Dateipfad))
            {
                fileStream.Position = 0;
                byte[] header = new byte[100];
                fileStream.Read(header, 0, header.Length);
                return IstLiteDB(ref header);
            }
        }
    }
}
