/*
 * Turns a stored string into its encrypted string form and back again.
 */
namespace IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore.Verschlüsselung;

public interface ISqliteSchlüsselWertSpeicherVerschlüsselung
{
    string Encrypt(string value);

    string Decrypt(string value);
}
