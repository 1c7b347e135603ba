/*
 * Network helpers: a VPN check that treats any operational point-to-point interface as an active
 * VPN, and two lookups of the public IP address that return the response text of a public echo
 * service.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using IXRITRA.Logging;
using Serilog;

namespace IXRITRA.Funktionen.Netzwerk
{
    public class Netzwerk
    {
        /// <summary>
        /// Three-state cache: 0 means not checked yet, 1 means a VPN was found, and -1 means none
        /// was found or the check failed. Once it is nonzero, the check never runs again in this
        /// process.
        /// </summary>
        private static int _IstVpnAktiv = 0;

        public static bool IstVpnAktiv()
        {
            ILogger log = Log.Logger.ForContext<Netzwerk>();
            
            SerilogExtension.TraceStart(log, "IstVpnAktiv");
            try
            {
                if (_IstVpnAktiv == 0)
                {
                    // Set to -1 before scanning, so no network or no matching interface leaves the
                    // answer false.
                    _IstVpnAktiv = -1;
                    if (NetworkInterface.GetIsNetworkAvailable())
                    {
                        foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
                        {
                            if (netInterface.OperationalStatus == OperationalStatus.Up && netInterface.NetworkInterfaceType == NetworkInterfaceType.Ppp && netInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                            {
                                _IstVpnAktiv = 1;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _IstVpnAktiv = -1;
                SerilogExtension.Error(log, ex);
            }

           log.Information($"IstVpnAktiv {_IstVpnAktiv}");
            if (_IstVpnAktiv == 1)
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Throws WebException when the request fails; the response text is returned as it is.
        /// </summary>
        public static string GetPublicIpAddressV4()
        {
            using WebClient client = new();
            string responseString = client.DownloadString("https://api.ipify.org");


            return responseString;
        }
        public static string GetPublicIpAddressV6V4()
        {
            using WebClient client = new();
            string responseString = client.DownloadString("https://api64.ipify.org");

            return responseString;
        }
    }
}
