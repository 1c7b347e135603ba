using System;
using System.Linq;
using System.Security.Cryptography;

namespace IXRITRA.Funktionen.Verschlüsselung
{
    /// <summary>
    /// Passwort Generator. Der mit sehr überschaubaren Anforderungen an den erlaubten Zeichensatz auskommt.
    /// Die Zeichen die der Generator erstellt und nutzt setzen sich ausschließlich aus Ziffern zusammen.
    /// </summary>
    public class EinfachePasswörter : IPasswort
    {
        private int letzteZiffer = -1;

        public EinfachePasswörter()
        {
        }

        /// <summary>
        /// Neues Passwort erstellen
        /// </summary>
        /// <param name="Länge">Die Länge in Zeichen</param>
        /// <returns>Das Passwort</returns>
        public string getPasswort(int Länge)
        {
            // Länge 0 gives an empty string; a negative Länge throws.
            char[] Buffer = new char[Länge];

            for(int x = 0; x<Buffer.Length; x++)
            {
                Buffer[x] = generiereZiffer();
            }

            return string.Join("", Buffer);
        }

        /// <summary>
        /// Draws codes 48 to 57 (the upper bound 58 is exclusive), so digits only. It redraws until
        /// the result differs from the last digit, and that last digit carries over between
        /// getPasswort calls.
        /// </summary>
        private char generiereZiffer()
        {
            int i = 0;
            do
            {
                i = RandomNumberGenerator.GetInt32(48, 58);
            } while (i == letzteZiffer);
            letzteZiffer = i;
            return Convert.ToChar(i);
        }

    }
}
