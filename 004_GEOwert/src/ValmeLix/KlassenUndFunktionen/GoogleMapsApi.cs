/*
 * Opens the Google Maps place page for an address with the system's default URL handler, after
 * logging the URL it builds.
 */
using System;
using System.Diagnostics;

namespace GEOwert.KlassenUndFunktionen
{
    static class GoogleMapsApi
    {
        public static void ZeigeAufMaps(string Adresse)
        {
            Log.Standard.Debug("https://www.google.de/maps/place/" + Adresse.Replace(" ", "+"));
            // UseShellExecute makes the OS open the URL with its handler instead of starting it as
            // an executable.
            Process.Start(new ProcessStartInfo("https://www.google.de/maps/place/" + Adresse.Replace(" ", "+")) { UseShellExecute = true });
        }
    }
}
