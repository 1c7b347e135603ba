/*
 * Newtonsoft.Json converter for System.Version that only reads. It accepts a version string or an
 * object holding Major, Minor, Build and Revision, and returns null for every other token.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;


namespace JallaTia.Data.Datenhaltung.JsonDB.DatentypKonverter
{
    public class JsonVersionConverter : JsonConverter
    {
        //Important Functions
        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(Version)) { return true; }
            return false;
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            JsonToken jt = reader.TokenType;

            if (jt == JsonToken.StartObject)
            {
                Dictionary<string, int> ao = serializer.Deserialize<Dictionary<string, int>>(reader);
                return new Version(ao["Major"], ao["Minor"], ao["Build"], ao["Revision"]);
            }
            else if (jt == JsonToken.String)
            {
                // The Version constructor parses the text and throws on malformed input such as
                // "abc".
                return new Version(reader.Value.ToString());
            }
            return null;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
