/*
 * Base class that turns objects into UTF-8 JSON bytes and back; the program parameters use it to
 * store their file. AsByte calls the optional Before_SerializeObject hook and then serializes with
 * System.Text.Json. FromByte first tries System.Text.Json with a Version converter. If that
 * throws, it logs the error and parses the same bytes again with Newtonsoft.Json and three lenient
 * converters, and only this fallback calls After_DeserializeObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;

using IXRITRA.Funktionen.MVVM;
using JallaTia.Data.Datenhaltung.JsonDB.DatentypKonverter;



namespace JallaTia.Data.Datenhaltung.JsonDB
{
    /// <summary>
    /// Basisklasse für Daten, die als JSON gespeichert werden
    /// </summary>
    [Serializable]
    [DataContract]
    public class JsonDatenSpeicherung : gsBindableBase
    {
        /// <summary>
        /// Serialisiert das Objekt als JSON in UTF-8-Bytes
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] AsByte<T>(T obj)
        {
            if (obj is Before_Json_SerializeObject)
            {
                ((Before_Json_SerializeObject)obj).Before_SerializeObject();
            }

            JsonSerializerOptions options = new JsonSerializerOptions();
            options.IgnoreReadOnlyFields = true;
            options.IgnoreReadOnlyProperties = true;
            options.IncludeFields = false;
            byte[] dataBuffer = System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(obj);

            return dataBuffer;
        }


        public static T FromByte<T>(ref byte[] b)
        {
            List<Newtonsoft.Json.JsonConverter> lijco;

            try
            {
                JsonSerializerOptions jso = new JsonSerializerOptions();
                jso.Converters.Add(new SystemTextJsonVersionConverter());
                jso.IgnoreReadOnlyFields = true;
                jso.IgnoreReadOnlyProperties = true;
                jso.IncludeFields = false;
                using (MemoryStream ms = new MemoryStream(b))
                {
                    // A successful parse returns here, and that includes a null result for a JSON
                    // null. In that case there is no Newtonsoft retry and no
                    // After_DeserializeObject hook.
                    return System.Text.Json.JsonSerializer.Deserialize<T>(ms, jso);
                }
            }
            catch (Exception ex)
            {
                IXRITRA.Logging.SerilogExtension.Logger.Error(ex, $"Fehler bei Deserialisierung mit System.Text.Json; Versuche mit Newtonsoft.Json");
            }

            lijco = new List<Newtonsoft.Json.JsonConverter>();
            lijco.Add(new JsonIntegerConverter());
            lijco.Add(new JsonColorConverter());
            lijco.Add(new JsonVersionConverter());

            // The bytes are decoded as UTF-8 to match AsByte. Errors from this second attempt are
            // not caught and reach the caller, for example Datenladen.
            T obj = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(b), lijco.ToArray());
            lijco = null;
            if (obj is After_Json_DeserializeObject)
            {
                ((After_Json_DeserializeObject)obj).After_DeserializeObject();
            }

            return obj;
        }
    }
}
