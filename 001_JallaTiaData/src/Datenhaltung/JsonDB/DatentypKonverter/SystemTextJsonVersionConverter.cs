/*
 * System.Text.Json converter for System.Version that FromByte registers for reading. Write throws
 * NotSupportedException, so this converter must not be added to options used for serializing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace JallaTia.Data.Datenhaltung.JsonDB.DatentypKonverter
{
    /// <summary>
    /// Liest System.Version als Text oder als Objekt mit Major, Minor, Build und Revision
    /// </summary>
    public class SystemTextJsonVersionConverter : JsonConverter<Version>
    {
        public override Version Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                // An unparsable string does not return here. It falls through to the
                // JsonException, which makes FromByte retry with Newtonsoft.Json.
                if (Version.TryParse(reader.GetString(), out Version version))
                {
                    return version;
                }
            }
            else if (reader.TokenType == JsonTokenType.StartObject)
            {
                Dictionary<string, int> teile = JsonSerializer.Deserialize<Dictionary<string, int>>(ref reader);
                // A missing key throws KeyNotFoundException, and FromByte's catch turns that into
                // the Newtonsoft retry as well.
                return new Version(teile["Major"], teile["Minor"], teile["Build"], teile["Revision"]);
            }
            throw new JsonException($"Unable to convert value to {typeToConvert}");
        }

        public override void Write(Utf8JsonWriter writer, Version value, JsonSerializerOptions options)
        {
            throw new NotSupportedException();
        }
    }
}
