using System.Net.NetworkInformation;

namespace IXRITRA.XF.Funktionen.Netzwerk
{
    public static class WIFI
    {
        /// <summary>
        /// True, wenn eine WLAN- oder LAN-Verbindung des Geräts aktiv ist (Verbindungen im lokalen Netz möglich).
        /// </summary>
        public static bool IsWifiEnabled => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
            && (n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || n.NetworkInterfaceType == NetworkInterfaceType.Ethernet));
    }
}
