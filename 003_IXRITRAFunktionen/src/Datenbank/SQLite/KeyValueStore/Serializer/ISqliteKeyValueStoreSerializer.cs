/*
 * Converts values to strings for storage and back, with the target type supplied when reading.
 */
namespace IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore.Serializer;

public interface ISqliteKeyValueStoreSerializer
{
    object? Deserialize(string value, Type type);

    string Serialize<T>(T value);
}
