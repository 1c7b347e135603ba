/*
 * Round-trips objects through XmlSerializer. getBytes writes any object by its runtime type, Laden
 * reads a T from bytes or a stream, and BlindKopie deep-copies by serializing and reading back.
 * Only Laden subscribes handlers for content the target type does not know. Unreferenced objects
 * and unknown attributes are treated as an incompatible project file and raise
 * NotSupportedException. Unknown nodes and elements are passed to the UpdateUnknownNode method of
 * a fixed set of project types so those types can take over the data; anything else only breaks
 * into an attached debugger and is otherwise skipped.
 */
using System;
using System.IO;

namespace GEOwert.Serialisierer
{
    public class Serialisierer
    {
        /// <summary>
        /// The serializer is created for Objekt.GetType(), so a derived instance is written with
        /// its own members; a null Objekt throws at GetType.
        /// </summary>
        public static byte[] getBytes(object Objekt)
        {
            using (var memStream = new MemoryStream())
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(Objekt.GetType());
                serializer.Serialize(memStream, Objekt);
                var data = memStream.ToArray();
                return data;
            }
        }

        public static T Laden<T>(byte[] Data)
        {
            // The stream wraps the array and is disposed after the inner overload returns.
            using (var memStream = new MemoryStream(Data))
            {
                return Laden<T>(memStream);
            }
        }

        public static T Laden<T>(Stream DataStream)
        {
            // A new serializer and new handler subscriptions are made for each call, so no state
            // is shared between loads.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            serializer.UnknownElement += new System.Xml.Serialization.XmlElementEventHandler(Serializer_UnknownElement);
            serializer.UnknownNode += new System.Xml.Serialization.XmlNodeEventHandler(Serializer_UnknownNode);
            serializer.UnknownAttribute += new System.Xml.Serialization.XmlAttributeEventHandler(Serializer_UnknownAttribute);
            serializer.UnreferencedObject += new System.Xml.Serialization.UnreferencedObjectEventHandler(Serializer_UnreferencedObject);
            try
            {
                // Whatever deserialization throws, including exceptions raised in the handlers
                // below, reaches the caller.
                return (T)serializer.Deserialize(DataStream);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        private static void Serializer_UnreferencedObject(object sender, System.Xml.Serialization.UnreferencedObjectEventArgs e)
        {
            Log.Standard.Error("Serializer_UnreferencedObject " + e.UnreferencedObject.ToString());
            // Throwing here aborts the whole load instead of silently dropping data.
            throw new NotSupportedException("Ihre Projekt-Datei scheint nicht mit der aktuellen GEOWert Version kompatibel zu sein. Bitte setzen Sie sich mit IXRITRA in Verbindung");
        }

        private static void Serializer_UnknownAttribute(object sender, System.Xml.Serialization.XmlAttributeEventArgs e)
        {
            Log.Standard.Error("Serializer_UnknownAttribute " + e.Attr.LocalName.ToString());
            throw new NotSupportedException("Ihre Projekt-Datei scheint nicht mit der aktuellen GEOWert Version kompatibel zu sein. Bitte setzen Sie sich mit IXRITRA in Verbindung");
        }

        private static void Serializer_UnknownNode(object sender, System.Xml.Serialization.XmlNodeEventArgs e)
        {
            // Nodes without a local name skip the type checks and go straight to the debugger
            // break.
            if (e.LocalName != null)
            {
                // Types are compared exactly, so a subclass of one of these types falls through to
                // the debugger break. Bewertungsteilbereich is handled both here and in
                // Serializer_UnknownElement.
                if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Flurstuecke.Bewertungsteilbereich))
                {
                    ((Projekt.Flurstuecke.Bewertungsteilbereich)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                    return;
                }

                if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(GEOwert.Projekt.Vergleichswert.VergleichswertItem))
                {
                    ((GEOwert.Projekt.Vergleichswert.VergleichswertItem)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                    return;
                }

                if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Information))
                {
                    ((Projekt.Information)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                    return;
                }

                if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(GEOwert.Projekt.Berechnungen.Taschenrechner.BarwertermittlungsBerechnung))
                {
                    ((GEOwert.Projekt.Berechnungen.Taschenrechner.BarwertermittlungsBerechnung)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                    return;
                }
            }

            // Without an attached debugger the node is ignored and deserialization continues.
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
        }

        private static void Serializer_UnknownElement(object sender, System.Xml.Serialization.XmlElementEventArgs e)
        {
            // Five types receive unknown elements; each is given the event args and returns before
            // the debugger check.
            if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Fotodokumentation.Fotodokumentation))
            {
                ((Projekt.Fotodokumentation.Fotodokumentation)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                return;
            }

            if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Druckoptionen))
            {
                ((Projekt.Druckoptionen)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                return;
            }

            if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Außenanlage.AußenanlageItem))
            {
                ((Projekt.Außenanlage.AußenanlageItem)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                return;
            }

            if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Bewirtschaftungskosten.Bewirtschaftungskosten))
            {
                ((Projekt.Bewirtschaftungskosten.Bewirtschaftungskosten)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                return;
            }

            if (e.ObjectBeingDeserialized != null && e.ObjectBeingDeserialized.GetType() == typeof(Projekt.Flurstuecke.Bewertungsteilbereich))
            {
                ((Projekt.Flurstuecke.Bewertungsteilbereich)e.ObjectBeingDeserialized).UpdateUnknownNode(e);
                return;
            }

            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
        }

        /// <summary>
        /// Round-trips through getBytes and a serializer for the same runtime type, so the copy
        /// shares no references with itm. No unknown-content handlers are attached here.
        /// </summary>
        public static object BlindKopie(object itm)
        {
            using var memStream = new System.IO.MemoryStream(getBytes(itm));
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(itm.GetType());
            return serializer.Deserialize(memStream);
        }

        /// <summary>
        /// Writes with itm's runtime type but reads as T, so T must accept the XML root element
        /// that itm produced.
        /// </summary>
        public static object BlindKopie<T>(object itm)
        {
            using var memStream = new System.IO.MemoryStream(getBytes(itm));
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            return serializer.Deserialize(memStream);
        }
    }
}
