/*
 * Newtonsoft.Json converter for int that accepts JSON floats, integers and numeric strings. It
 * only reads: CanWrite is false, so Newtonsoft uses its default writing for int.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace JallaTia.Data.Datenhaltung.JsonDB.DatentypKonverter
{
    public class JsonIntegerConverter : JsonConverter
    {
        //Important Functions
        public override bool CanConvert(Type objectType)
        {
            //Triggers before Read function and tells us wheter to use this converter or not
            if (objectType == typeof(int)) { return true; }
            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var value = serializer.Deserialize<JValue>(reader);

            if (value.Type == JTokenType.Float)
            {
                double d1 = Convert.ToDouble(value.Value);
                // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Values beyond
                // the int range throw OverflowException.
                return Convert.ToInt32(Math.Round(d1));
            }
            else if (value.Type == JTokenType.Integer)
            {
                return Convert.ToInt32(value.Value);
            }
            else if (value.Type == JTokenType.String)
            {
                // The string is parsed with the current culture. Non-numeric text such as "abc"
                // throws FormatException.
                return Convert.ToInt32(value.Value);
            }
            else
                return value.Value;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
