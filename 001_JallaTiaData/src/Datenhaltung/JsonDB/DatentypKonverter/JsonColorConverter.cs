/*
 * Newtonsoft.Json converter for System.Drawing.Color that reads leniently and never throws on bad
 * input. Any value it cannot read becomes Color.Transparent. On writing, every color is turned
 * into its ARGB integer.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace JallaTia.Data.Datenhaltung.JsonDB.DatentypKonverter
{
    /// <summary>
    /// Liest Farben als ARGB-Zahl, als "R,G,B" oder als Farbnamen
    /// </summary>
    public class JsonColorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Color);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // A missing reader or a JSON null yields Transparent before anything is deserialized.
            if (reader == null || reader.Value == null)
            {
                return Color.Transparent;
            }

            var value = serializer.Deserialize<JValue>(reader);
            string text = value.Value.ToString();
            if (text == null)
            {
                return Color.Transparent;
            }

            try
            {
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // Trim('\'') strips surrounding single quotes only for this integer test, so
                    // "'123'" is read as the ARGB integer 123. The name lookup below gets the
                    // untrimmed text.
                    if (int.TryParse(text.Trim('\''), out int argb))
                    {
                        return Color.FromArgb(argb);
                    }
                    if (text.Contains(","))
                    {
                        string[] teile = text.Split(',');
                        // Only the first three parts are used, and alpha becomes 255, so
                        // "10,20,30" is opaque. Fewer than three parts, non-numbers or components
                        // outside 0–255 throw and end in the catch, which returns Transparent.
                        return Color.FromArgb(Convert.ToInt32(teile[0].Trim()), Convert.ToInt32(teile[1].Trim()), Convert.ToInt32(teile[2].Trim()));
                    }
                    return Color.FromName(text);
                }
                return Color.Transparent;
            }
            catch
            {
                return Color.Transparent;
            }
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            // A color read by name is written back as its integer, so the name does not survive a
            // round trip.
            writer.WriteValue(((Color)value).ToArgb());
        }
    }
}
