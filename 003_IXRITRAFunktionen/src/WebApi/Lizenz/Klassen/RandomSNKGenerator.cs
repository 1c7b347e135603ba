using System.Security.Cryptography;

namespace IXRITRA.Funktionen.WebApi.Lizenz.Klassen;

public static class RandomSNKGenerator
{
    private const string Zeichen = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    /// <summary>
    /// Zufälliger alphanumerischer Schlüssel, so lang wie der Wert von <paramref name="Länge"/>.
    /// </summary>
    public static string GetSerialKeyAlphaNumaric(SNKeyLength Länge)
    {
        return RandomNumberGenerator.GetString(Zeichen, (int)Länge);
    }
}
