using System.Security.Cryptography;
using System.Text;

namespace IXRITRA.Funktionen.Verschlüsselung;

/// <summary>
/// Einfache Verschlüsselung nach MD5 Hash-Algorithmus.
/// </summary>
public class MD5
{
    /// <summary>
    /// Erzeugt einen MD5-Hash.
    /// </summary>
    /// <param name="bezeichnung">Die zu verschlüsselnde Eingabe.</param>
    /// <param name="Salt">Salt für die MD5-Verschlüsselung.</param>
    /// <returns>Einen MD5-Hash aus der Eingabe &amp; das Salt.</returns>
    public static string GetMd5Hash(string bezeichnung, string? Salt = null)
    {
        // A null salt is treated as empty, so the result then equals the hash of the input alone.
        Salt ??= string.Empty;

        // UnicodeEncoding produces UTF-16 little-endian bytes, so these hashes differ from hashes
        // over the UTF-8 bytes of the same text.
        return GetMd5Hash(new UnicodeEncoding().GetBytes(bezeichnung + Salt));
    }

    /// <summary>
    /// Erzeuge einen MD5-Hash.
    /// </summary>
    /// <param name="b">Die zu verschlüsselnde Eingabe.</param>
    /// <returns>Einen MD5-Hash aus dem byte-array.</returns>
    public static string GetMd5Hash(byte[] b)
    {
        MD5CryptoServiceProvider md5CSP = new();
        byte[] hash = md5CSP.ComputeHash(b);

        string temp, md5 = string.Empty;

        for (int i = 0; i <= hash.Length - 1; i++)
        {
            // "X2" gives two uppercase hex digits per byte, so 16 MD5 bytes become a 32-character
            // string.
            temp = hash[i].ToString("X2");

            if (temp.Length == 1)
            {
                temp = "0" + temp;
            }

            md5 += temp;
        }

        return md5;
    }
}
