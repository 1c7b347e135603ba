using System.Text.Encodings.Web;
using System.Text.Json;
using IXRITRA.Funktionen;
using JallaTia.Data.Datenhaltung.DORRENIX_Adresse;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle;
using StreamJsonRpc;

namespace JallaTia.Data.Datenrücktransport
{
    /// <summary>
    /// Origin of returned data: Android app or web client.
    /// </summary>
    public enum eDatenrücktransportHerkuft { DorrenixAndroid, DorrenixWeb }


    /// <summary>
    /// Transport to the server, kept so older data service versions can still be reached.
    /// </summary>
    internal enum ePririlorVerbindungsArt
    {
        /// <summary>
        /// Veraltet, Verbindung mittels HTTP
        /// Welche den Transfer von ExtensionFiles zwar in
        /// Benutztung von JSON anbietet, aber nicht beim
        /// Download von Dateien.
        /// Download kann? Wird behalten für die Rückwärtskompatibilität mit
        /// Datenservice V7.4.25.0
        /// </summary>
        HTTP,
        /// <summary>
        /// RPC Kanal, eine sehr einfach gehaltene RPC Kanal
        /// Also die HTTP Behandlung wird vom Connection zum
        /// Client übenommen. Aktuell genutzt im Datenservice 7.4.28
        /// </summary>
        RPC,

        /// <summary>
        /// Normaler SignalR Kanal
        /// </summary>
        Signalr,
    }
}
