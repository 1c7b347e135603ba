using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Serilog;

namespace IXRITRA.Funktionen.Verschlüsselung
{
    public static class AESManagedCompilerErweiterung
    {
        /// <summary>
        /// Entschlüssele einen Stream mit AES.
        /// Schlüssel und IV werden aus dem übergebenen AES-Objekt verwendet.
        /// </summary>
        public async static Task<MemoryStream> EntschlüsselAsync(this AesManaged aesAlg, Stream EingabeStream)
        {
            // Key and IV must be the ones used for encryption. The returned stream is left at its
            // end, so reset Position before reading. Disposing cs also disposes EingabeStream.
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            using (CryptoStream cs = new CryptoStream(EingabeStream, decryptor, CryptoStreamMode.Read))
            {
                MemoryStream Ziel = new MemoryStream();
                await cs.CopyToAsync(Ziel);
                return Ziel;
            }
        }

        /// <summary>
        /// Verschlüssele einen Stream mit AES.
        /// Der zurückgegebene Stream steht auf Position 0.
        /// </summary>
        public async static Task<MemoryStream> VerschlüsselAsync(this AesManaged aesAlg, Stream EingabeStream)
        {
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            await EingabeStream.CopyToAsync(csEncrypt);
            // FlushFinalBlock writes the padded last block; without it the ciphertext would be cut
            // short. csEncrypt is not disposed because that would also close msEncrypt.
            csEncrypt.FlushFinalBlock();
            msEncrypt.Position = 0;
            return msEncrypt;
        }
    }
}
