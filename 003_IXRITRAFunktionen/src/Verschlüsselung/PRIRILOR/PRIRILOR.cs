/*
 * Provides a random password generator, a GUID token and a reversible text encryption pair.
 * Verschlüsseln derives a Rijndael key from an MD5 hash of a fixed string, puts a fresh random IV
 * in front of the ciphertext and returns the whole as Base64. Entschlüsseln checks the input with
 * IsBase64, reads the IV back from the first 16 bytes and decrypts with the same derived key.
 * Input that does not decode or decrypt is mostly returned unchanged, so plain text passed through
 * it comes back as is.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IXRITRA.Funktionen.Verschlüsselung.PRIRILOR;

public class Standardverschlüsselung
{
    /// <summary>
    /// Erstellt ein Zufallskennwort
    /// </summary>
    /// <param name="Länge">Länge des zu erstellenden Kennwortes</param>
    /// <returns>Zufallskennwort</returns>
    public static string KennwortGenerator(int Länge)
    {
        using RNGCryptoServiceProvider rng = new();
        // Characters 33 to 126 are the 94 printable ASCII characters without the space, so the
        // password uses only letters, digits and punctuation.
        char[] Ai = Enumerable.Range(33, 94).ToArray().Select(a => Convert.ToChar(a)).ToArray();

        string Source = new(Ai);

        // One random byte per character position; the extra last byte is not read by the sort
        // below.
        byte[] random = new byte[Source.Length + 1];
        rng.GetBytes(random);

        // Each character is sorted by the random byte at its own index and the first Länge are
        // taken, so no character repeats. A Länge above 94 yields all 94 characters, and ties
        // between bytes keep the original order.
        return new string(Source
            .Select(c => new { c, o = random[Source.IndexOf(c)] })
            .OrderBy(k => k.o)
            .Select(k => k.c)
            .Take(Länge).ToArray());
    }

    /// <summary>
    /// Gibt einen Guid zurück.
    /// </summary>
    public static string TokenGenerieren() => Guid.NewGuid().ToString();

    /// <summary>
    /// Führt eine einfache, kryptisch nicht stabile, Verschlüsselung per RijndaelManaged durch. 
    /// </summary>
    /// <param name="Text">Der zu verschlüsselnde Text</param>
    /// <returns>einen String in base64</returns>
    public static string Verschlüsseln(string Text)
    {
        if (Text.Length > 0)
        {
            string strReturn;

            RijndaelManaged rijndaelManaged = new();
            MD5CryptoServiceProvider md5CSP = new();

            // MD5 yields 16 bytes, so this is a 128-bit key; both methods must hash the same
            // string to agree.
            byte[] key = md5CSP.ComputeHash(Encoding.UTF8.GetBytes("<ENCRYPTION_KEY>"));
            md5CSP.Clear();

            rijndaelManaged.Key = key;
            // A fresh IV per call makes equal texts encrypt to different outputs; with the default
            // 128-bit block it is 16 bytes long.
            rijndaelManaged.GenerateIV();
            byte[] iv = rijndaelManaged.IV;

            MemoryStream memoryStream = new();
            // The IV goes ahead of the ciphertext so Entschlüsseln can read it back from the first
            // 16 bytes.
            memoryStream.Write(iv, 0, iv.Length);

            CryptoStream cryptoStream =
                new(memoryStream, rijndaelManaged.CreateEncryptor(),
                    CryptoStreamMode.Write);

            byte[] encodedText = Encoding.UTF8.GetBytes(Text);

            cryptoStream.Write(encodedText, 0, encodedText.Length);
            // FlushFinalBlock writes the padded last block; taking the array before it would lose
            // that block.
            cryptoStream.FlushFinalBlock();

            strReturn = Convert.ToBase64String(memoryStream.ToArray());

            cryptoStream.Close();
            rijndaelManaged.Clear();

            return strReturn;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Entschlüsselt einen in base64 formatierten String mit einer einfachen, kryptisch nicht stabilen Verschlüsselung.
    /// </summary>
    /// <param name="Text">Der zu entschlüsselnde Text</param>
    /// <returns>Der Klartext</returns>
    public static string Entschlüsseln(string Text)
    {
        if (Text.Length > 0)
        {
            if (IsBase64(Text, out byte[]? encenc))
            {
                try
                {
                    string strReturn = string.Empty;

                    RijndaelManaged rijndaelManaged = new();
                    const int iLengthIV = 16;
                    MD5CryptoServiceProvider md5CSP = new();

                    byte[] key = md5CSP.ComputeHash(Encoding.UTF8.GetBytes("<ENCRYPTION_KEY>"));
                    md5CSP.Clear();

                    MemoryStream memoryStream = new(encenc!);

                    // The first 16 bytes are the IV written by Verschlüsseln; the CryptoStream
                    // then reads the ciphertext from the current position.
                    byte[] ivByte = new byte[16];
                    _ = memoryStream.Read(ivByte, 0, iLengthIV);
                    rijndaelManaged.IV = ivByte;
                    rijndaelManaged.Key = key;

                    CryptoStream cryptoStream =
                        new(memoryStream, rijndaelManaged.CreateDecryptor(),
                            CryptoStreamMode.Read);

                    // The plaintext is not longer than the ciphertext, so the total minus the IV
                    // plus one is enough room; chars ends up holding the real byte count.
                    byte[] decodedText = new byte[memoryStream.Length - iLengthIV + 1];
                    int chars = 0;
                    int read;
                    while (chars < decodedText.Length && (read = cryptoStream.Read(decodedText, chars, decodedText.Length - chars)) > 0)
                        chars += read;
                    strReturn = Encoding.UTF8.GetString(decodedText, 0, chars);

                    cryptoStream.Close();
                    rijndaelManaged.Clear();

                    return strReturn;
                }
                catch (Exception ex)
                {
                    // Input ending in '=' is taken as real encrypted data and the failure is
                    // passed on; other input counts as plain text. For example, 'Hallo123' decodes
                    // to 6 bytes, too short for an IV, so sizing the buffer fails and the text
                    // comes back unchanged.
                    if (Text.EndsWith("="))
                    {
                        throw ex;
                    }
                    else
                    {
                        return Text;
                    }
                }
            }
            else
            {
                return Text;
            }
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Prüft auf ein Base64-Format.
    /// </summary>
    private static bool IsBase64(string base64String, out byte[]? encdata)
    {
        encdata = null;

        // Base64 text has a length that is a multiple of 4, so for example 'abc' is rejected
        // without trying to decode it.
        if (base64String.Replace(" ", "").Length % 4 != 0)
            return false;

        try
        {
            encdata = Convert.FromBase64String(base64String);
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
    }
}
