/*
 * Two string transforms behind the key-value store encryption interface: one passes text through
 * unchanged, the other AES-encrypts UTF-8 text to Base64 and decrypts it back. Key and IV depend
 * only on the password, so text decrypts only with the password that encrypted it, across
 * instances and restarts.
 */
using IXRITRA.Funktionen.Datenbank.SQLite.FileStorage;
using Microsoft.Data.Sqlite;
using Serilog;
using Serilog.Events;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;

namespace IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore.Verschlüsselung
{

    /// <summary>
    /// Used where no encryption is wanted; the stored text equals the input.
    /// </summary>
    internal class SqliteSchlüsselWertSpeicherOhneVerschlüsselung : ISqliteSchlüsselWertSpeicherVerschlüsselung
    {
        public string Decrypt(string value)
        {
            return value;
        }

        public string Encrypt(string value)
        {
            return value;
        }

    }

    internal class SqliteSchlüsselWertSpeicherVerschlüsselung : ISqliteSchlüsselWertSpeicherVerschlüsselung
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        /// <summary>
        /// The IV is the first half of the 32-byte key, so both are fixed for a given password.
        /// </summary>
        public SqliteSchlüsselWertSpeicherVerschlüsselung(string password)
        {
            // Generate a 32-byte key from the password using SHA256
            using (var sha256 = SHA256.Create())
            {
                _key = sha256.ComputeHash(Encoding.UTF8.GetBytes(password));
            }

            // Generate a 16-byte IV from the key
            _iv = new byte[16];
            Array.Copy(_key, _iv, 16);
        }


        public string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                aes.IV = _iv;

                // Aes.Create defaults to CBC with PKCS7 padding, so the output is the input
                // rounded up to the next 16-byte block: 5 bytes encrypt to 16, and 16 bytes
                // encrypt to 32.
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                var plainBytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
            }
        }

        public string Decrypt(string encryptedText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                aes.IV = _iv;

                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                // Input that is not valid Base64 throws FormatException before any decryption.
                var cipherBytes = Convert.FromBase64String(encryptedText);
                var plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                return Encoding.UTF8.GetString(plainBytes);
            }
        }
    }
}
