/*
 * Sends a WhatsApp message through the desktop app by opening whatsapp send links via the shell.
 * IstWhatsAppInstalliert searches the Windows registry for a packaged app whose ApplicationName
 * contains whatsapp and caches the answer for the process. NachrichtSendenAsync checks that first
 * and opens a chat with the number. If the app was not yet running it waits, then opens the link
 * again with the URL-encoded text.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using IXRITRA.Logging;
using Microsoft.Win32;
using Serilog;
using System;
using System.Web;

namespace IXRITRA.Funktionen.Messanger.WhatsApp
{
    public class WhatsAppDesktop
    {
        /// <summary>
        /// The logger is created on first use and kept in _log.
        /// </summary>
        private static ILogger log => _log ??= Log.Logger.ForContext<WhatsAppDesktop>();

        public static bool IstWhatsAppInstalliert()
        {
            SerilogExtension.TraceStart(log, "IstWhatsAppInstalliert");
			// A registry error is logged and reported as false without caching, so the next call
			// searches again.
			try
            {
				// The search runs only while nothing is cached; once true or false is stored,
				// later calls return it without reading the registry.
				if (!_isWhatsAppInstalliert.HasValue)
                {
                    using RegistryKey classes = Registry.ClassesRoot.OpenSubKey(@"\", false);
                    if (classes != null)
                    {
                        // Scans each class key that starts with AppX, then its Application subkey,
                        // and stops at the first ApplicationName containing whatsapp in any case.
                        foreach (string keyName in classes.GetSubKeyNames())
                        {
                            if (keyName.StartsWith("AppX", StringComparison.OrdinalIgnoreCase))
                            {
                                using RegistryKey appx = classes.OpenSubKey(keyName, false);
                                if (appx != null)
                                {
                                    foreach (string internalKeyName in appx.GetSubKeyNames())
                                    {
                                        if (internalKeyName.Equals("Application", StringComparison.OrdinalIgnoreCase))
                                        {
                                            using RegistryKey app = appx.OpenSubKey(internalKeyName, false);
                                            object values = app?.GetValue("ApplicationName");
                                            if (values != null && values.ToString().ToLower().Contains("whatsapp"))
                                            {
                                                _isWhatsAppInstalliert = true;
                                                log.Debug("IstWhatsAppInstalliert: {0} ", _isWhatsAppInstalliert);
                                                return _isWhatsAppInstalliert.Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reached only when no key matched; because false is cached, an install made
                    // later is not seen until the process restarts.
                    _isWhatsAppInstalliert = false;
                }
                log.Debug("IstWhatsAppInstalliert: {0} ", _isWhatsAppInstalliert);
                return _isWhatsAppInstalliert.GetValueOrDefault();
            }
            catch (Exception ex)
            {
                SerilogExtension.Error(log, ex);
                return false;
            }
        }

        public static async Task<bool> NachrichtSendenAsync(string to, string nachricht, int StartUpDelay = 500)
        {
            SerilogExtension.TraceStart(log, "NachrichtSendenAsync");
            log.Debug("Nachricht an {0} mit Text: {1}", to, nachricht);

            if (IstWhatsAppInstalliert())
            {
                log.Verbose("Nachricht URLEncoden");
                string nachrichtenText = HttpUtility.UrlEncode(nachricht);

                // Checked before launching, because once the first link has been opened a WhatsApp
                // process would be found.
                bool laufendeWhatsAppinstanzVorhanden = Process.GetProcesses().Any(x => x.ProcessName.ToLower().Contains("whatsapp"));

                try
                {
                    log.Verbose("vorher starten und 500ms warten bis Nachricht übergeben wird");
                    // Opens the chat without text first; if the app had to start, the delay gives
                    // it time before the second link delivers the text.
                    Process.Start(new ProcessStartInfo("whatsapp://send?phone=" + to) { UseShellExecute = true });
                    if (!laufendeWhatsAppinstanzVorhanden)
                    {
                        log.Debug("laufende WhatsApp Desktop Instanz nicht gefunden");
                        // A StartUpDelay of zero or less skips the wait.
                        if (StartUpDelay > 0)
                            await Task.Delay(StartUpDelay);
                    }

                    log.Verbose("Starte WhatsApp erneut, und übergebe Text-Nachricht");

                    Process.Start(new ProcessStartInfo("whatsapp://send?phone=" + to + "&text=" + nachrichtenText) { UseShellExecute = true });
                    // True only means that both links were handed to the shell, not that the
                    // message was delivered.
                    return true;
                }
                catch (Exception e)
                {
                    log.Error("Fehler beim Versuch Whatsapp zu starten bzw. zu verwenden", e);

                    return false;
                }
            }

            return false;
        }

        private static bool? _isWhatsAppInstalliert;
        private static ILogger _log;
    }
}
