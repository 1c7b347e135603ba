// Stand-in for the package Serilog.Sinks.Udp (not served): only its Log4netTextFormatter, which
// writes each Serilog event as one log4net XML event.
using System.Security;
using Serilog.Events;
using Serilog.Formatting;

namespace Serilog.Sinks.Udp.TextFormatters
{
    public class Log4netTextFormatter : ITextFormatter
    {
        public void Format(LogEvent logEvent, TextWriter output)
        {
            string logger = logEvent.Properties.TryGetValue("SourceContext", out var ctx) && ctx is ScalarValue sv ? sv.Value?.ToString() : "";
            string thread = logEvent.Properties.TryGetValue("ThreadId", out var tid) ? tid.ToString() : Environment.CurrentManagedThreadId.ToString();
            output.Write($"<log4net:event logger=\"{X(logger)}\" timestamp=\"{logEvent.Timestamp:yyyy-MM-ddTHH:mm:ss.fffzzz}\" level=\"{Level(logEvent.Level)}\" thread=\"{X(thread)}\" xmlns:log4net=\"http://logging.apache.org/log4net/schemas/log4net-events-1.2/\">");
            output.Write($"<log4net:message>{X(logEvent.RenderMessage())}</log4net:message>");
            output.Write("<log4net:properties>");
            foreach (var p in logEvent.Properties)
                output.Write($"<log4net:data name=\"{X(p.Key)}\" value=\"{X(p.Value is ScalarValue s ? s.Value?.ToString() : p.Value.ToString())}\" />");
            output.Write("</log4net:properties>");
            if (logEvent.Exception != null)
                output.Write($"<log4net:exception>{X(logEvent.Exception.ToString())}</log4net:exception>");
            output.WriteLine("</log4net:event>");
        }

        private static string X(string s) => SecurityElement.Escape(s ?? "");

        private static string Level(LogEventLevel level) => level switch
        {
            LogEventLevel.Verbose => "TRACE",
            LogEventLevel.Debug => "DEBUG",
            LogEventLevel.Information => "INFO",
            LogEventLevel.Warning => "WARN",
            LogEventLevel.Error => "ERROR",
            _ => "FATAL"
        };
    }
}
