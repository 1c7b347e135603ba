/*
 * Turns key-value store values into JSON strings and back with System.Text.Json, using options
 * passed in or the library defaults.
 */
using System;
using System.Text.Json;

namespace IXRITRA.Funktionen.Datenbank.SQLite.KeyValueStore.Serializer
{
    public class SystemTextJsonSerializer : ISqliteKeyValueStoreSerializer
    {
        /// <summary>
        /// Null with the parameterless constructor, which System.Text.Json treats as its default
        /// options.
        /// </summary>
        private JsonSerializerOptions _options;

        public SystemTextJsonSerializer() { }
        public SystemTextJsonSerializer(JsonSerializerOptions options)
        {
            this._options = options;
        }

        public object Deserialize(string value, Type type)
        {
            return JsonSerializer.Deserialize(value, type, _options);
        }

        public string Serialize<T>(T value)
        {
            return JsonSerializer.Serialize(value, _options);
        }
    }
}
