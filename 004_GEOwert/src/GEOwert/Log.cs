/*
 * Holds the two application loggers as static state, set up once by InitLog. InitLog creates the
 * log directory, builds a speech-recognition logger and a standard logger, and makes the standard
 * one the global Serilog logger. It then deletes log files older than seven days. Until InitLog
 * has run, Standard and Spracherkennung return null.
 */
using System;
using System.IO;
using Serilog;

namespace GEOwert
{
    public static class Log
    {
        private static ILogger _StandardLogger;
        private static ILogger _Spracherkennung;

        public static ILogger Standard
        {
            get
            {
                return _StandardLogger;
            }
        }

        public static ILogger Spracherkennung
        {
            get
            {
                return _Spracherkennung;
            }
        }

        public static void InitLog(string LogVerzeichnis, Version appversion, string loggingDSN)
        {
            try
            {
                //create LogFile directory
                var ld = LogVerzeichnis;
                // GetFiles below throws if the directory is missing, so it is created first.
                if (Directory.Exists(ld) == false)
                    Directory.CreateDirectory(ld);

                //Logging initialize
                _Spracherkennung = CreateIxritraLogger(LogVerzeichnis, "GEOWERT.Spracherkennung", appversion, string.Empty);
                _StandardLogger = CreateIxritraLogger(LogVerzeichnis, "GEOWERT.Standard", appversion, loggingDSN);

                _StandardLogger.Information("Suche und lösche Log-Dateien älter als {tage} Tage", 7);
                // Calls on the static Serilog.Log are routed to the standard logger as well.
                Serilog.Log.Logger = _StandardLogger;

                //Clean up existing Logfiles with an age (7 days)
                var filelist = new System.Collections.Generic.List<string>();
                // Only the top level of the folder is searched, and only files with these three
                // extensions count as logs.
                filelist.AddRange(System.IO.Directory.GetFiles(ld, "*.txt"));
                filelist.AddRange(System.IO.Directory.GetFiles(ld, "*.xml"));
                filelist.AddRange(System.IO.Directory.GetFiles(ld, "*.json"));

                foreach (var item in filelist)
                {
                    // Age is measured by creation time, not by last write time.
                    if (System.IO.File.GetCreationTime(item) <= System.DateTime.Now.AddDays(-7))
                    {
                        _StandardLogger.Information("Lösche Log-Datei {Datei}", Path.GetFileName(item));
                        System.IO.File.Delete(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors end the cleanup without being rethrown; the null check covers failures
                // before the standard logger exists, which then go unlogged.
                _StandardLogger?.Error(ex, "");
            }
        }

        /// <summary>
        /// Each call sets the shared minimum level switch to Debug again. It also adds a sink that
        /// sends events of Warning and above by email in log4net text format.
        /// </summary>
        public static ILogger CreateIxritraLogger(string ZielOrdner, string loggerName, Version AppVersion, string logginDSN)
        {
            var config = IXRITRA.Logging.SerilogExtension.CreateIxritraLogger(ZielOrdner, loggerName);
            IXRITRA.Logging.SerilogExtension.LoglevelSwitch.MinimumLevel = Serilog.Events.LogEventLevel.Debug;
            config.WriteTo.Sink(new IXRITRA.Logging.Sinks.GsEmailSink(new IXRITRA.Funktionen.WebApi.MailClient.MailAddress("absturzbericht@mailhost.example"), new Serilog.Sinks.Udp.TextFormatters.Log4netTextFormatter()), Serilog.Events.LogEventLevel.Warning);
            return config.CreateLogger();
        }
    }
}
