/*
 * Extends Serilog's ILogger with exception-only errors, method entry and exit traces, a string
 * source context and debugger-only stopwatches, and builds logger configurations. LoglevelSwitch
 * sets the minimum level of loggers built by CreateIxritraLogger, so changing it at runtime
 * affects them. Stopwatches live in one static dictionary keyed by name. StoppUhrStarten and
 * StoppUhrStoppen pair up through that name, which defaults to the calling member's name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

using IXRITRA.Funktionen.WebApi.MailClient;

using Serilog;
using Serilog.Core;
using Serilog.Exceptions;
using Serilog.Formatting;
using Serilog.Formatting.Json;
using Serilog.Sinks.Udp;
using Serilog.Sinks.Udp.TextFormatters;

namespace IXRITRA.Logging
{
    public static class SerilogExtension
    {
        /// <summary>
        /// Created on the first StoppUhrStarten under a debugger and stays null otherwise.
        /// </summary>
        private static Dictionary<string, Stopwatch> Stopuhren;

        /// <summary>
        /// Holds the Log.Logger reference from type initialization, not whatever Log.Logger is set
        /// to later.
        /// </summary>
        [Obsolete("Bitte auf Serilog.Log.Logger umstellen")]
        public static ILogger Logger { get; } = Serilog.Log.Logger;


        /// <summary>
        /// Anwendungsweite LogEvent Schwellwerte
        /// Standardeinstellungen:  Verbose 0 // Debug 1 // Information 2 // Warning 3 // Error 4 // Fatal 5
        /// </summary>
        public static LoggingLevelSwitch LoglevelSwitch { get; } = new LoggingLevelSwitch(Serilog.Events.LogEventLevel.Information)
        {
            MinimumLevel = Serilog.Events.LogEventLevel.Verbose
        };

        /// <summary>
        /// Uses an empty message template, so only the exception carries information.
        /// </summary>
        public static void Error(this ILogger logger, Exception Ex)
        {
            logger.Error(Ex, string.Empty);
        }

        /// <summary>
        /// CallerMemberName fills memberName with the calling method's name. The entry is written
        /// at Debug level, so it is dropped while the minimum level is above Debug.
        /// </summary>
        public static void TraceStart(this ILogger logger, [CallerMemberName] string memberName = "")
        {
            logger.Debug("Trace-Start {memberName}", memberName);
        }

        public static void TraceStop(this ILogger logger, [CallerMemberName] string memberName = "")
        {
            logger.Debug("Trace-Stop {memberName}", memberName);
        }

        /// <summary>
        /// Sets the same SourceContext property that ForContext&lt;T&gt; fills with a type name, so
        /// source-context filters match this string as well.
        /// </summary>
        public static ILogger ForContext(this ILogger logger, string kontext)
        {
            return logger.ForContext("SourceContext", kontext);
        }


        /// <summary>
        /// Does nothing without an attached debugger. A name already present restarts its stopwatch
        /// from zero instead of adding a duplicate key.
        /// </summary>
        public static void StoppUhrStarten(this ILogger logger, [CallerMemberName] string uniqueName = "")
        {
            if (Debugger.IsAttached)
            {
                if (Stopuhren == null)
                    Stopuhren = new Dictionary<string, Stopwatch>();
                if (Stopuhren.TryGetValue(uniqueName, out var Stoppuhr))
                {
                    Stoppuhr.Restart();
                    logger.Information("||=====>> Re-Starte StoppUhr \"{0}\" {1} ==========", uniqueName, DateTime.Now);
                }
                else
                {
                    Stopuhren.Add(uniqueName, new Stopwatch());
                    Stopuhren[uniqueName].Start();
                    logger.Information("  =====>> Starte StoppUhr \"{0}\" {1} ==========", uniqueName, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Removes the entry after logging the elapsed time, so the name can be started fresh
        /// later. An unknown name only logs at Debug.
        /// </summary>
        public static void StoppUhrStoppen(this ILogger logger, [CallerMemberName] string uniqueName = "")
        {
            if (Debugger.IsAttached)
            {
                if (Stopuhren == null || Stopuhren.Count == 0)
                {
                    logger.Debug("keine StoppUhr gestartet");
                    return;
                }

                if (!Stopuhren.ContainsKey(uniqueName))
                {
                    logger.Debug("StoppUhr {0} nicht gestartet", uniqueName);
                    return;
                }

                Stopuhren[uniqueName].Stop();
                logger.Information("<<=====   Stoppe StoppUhr \"{0}\" - Verstrichen {1} ==========", uniqueName, Stopuhren[uniqueName].Elapsed);
                Stopuhren.Remove(uniqueName);
            }
        }

        /// <summary>
        /// For loggerName "App", the file is "&lt;yyyy-MM-dd&gt; App.xml" in ZielOrdner, written as
        /// Log4net XML. The caller still has to call CreateLogger.
        /// </summary>
        public static LoggerConfiguration CreateIxritraLogger(string ZielOrdner, string loggerName)
        {
            // https://serilog.net/ 
            // https://github.com/serilog-contrib/serilog-sinks-udp

            string sFileLogPath = Path.Combine(ZielOrdner, DateTime.Now.ToString("yyyy-MM-dd") + " " + loggerName + ".xml");
            return new LoggerConfiguration()
                .MinimumLevel.ControlledBy(LoglevelSwitch)
                .Enrich.WithExceptionDetails()
                .Enrich.FromLogContext()
                .WriteTo.File(new Log4netTextFormatter(), sFileLogPath);
        }

        /// <summary>
        /// Replaces the global Log.Logger with a console-only logger that ignores LoglevelSwitch
        /// and uses Serilog's default minimum level.
        /// </summary>
        public static ILogger CreateConsoleLogger()
        {
            Serilog.Log.Logger = new LoggerConfiguration()
                .WriteTo.Console()
                .CreateLogger();
            return Serilog.Log.Logger;
        }
    }
}
