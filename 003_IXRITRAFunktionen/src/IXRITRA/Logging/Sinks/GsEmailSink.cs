/*
 * Serilog sink that turns each non-null log event into an HTML e-mail report and passes it to
 * MailClient when a network is available. The supplied formatter renders the event once. That text
 * is HTML-escaped inside a pre block of the body and also attached unchanged as a UTF-8 file. The
 * static App and Kunde objects supply the application and licence sections, so they should be
 * filled before events arrive, or "-" defaults appear.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security;
using System.Text;

using IXRITRA.Funktionen.WebApi.MailClient;

using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;

namespace IXRITRA.Logging.Sinks
{
    public class GsEmailSink : ILogEventSink
    {
        private MailAddress Empfänger { get; set; }
        private ITextFormatter formatter;

        public GsEmailSink(MailAddress Empfänger, ITextFormatter formatter)
        {
            this.Empfänger = Empfänger;
            this.formatter = formatter;
        }

        public void Emit(LogEvent logEvent)
        {
            if (logEvent == null)
                return;
            using (StringWriter s = new StringWriter())
            {                
                formatter.Format(logEvent, s);
                MailMessage mm = new MailMessage();
                // The subject ends with the exception message, or with nothing after the last
                // separator when the event has no exception.
                mm.Betreff = App.Name + " - " + logEvent.Level.ToString() + " - " + logEvent.Exception?.Message;
                mm.Empfänger = Empfänger;
                mm.Sender = new MailAddress("noreply@crashreports.example", App.Name + " Crashreport");
                // Both sections come from the static App and Kunde properties, which every sink
                // instance shares.
                string Text = App.Format() + Environment.NewLine + Kunde.Format() + Environment.NewLine + Environment.NewLine;
                if (logEvent.MessageTemplate != null)
                {
                    // An empty template still produces the Nachricht heading, with a dash as
                    // placeholder.
                    if (string.IsNullOrEmpty(logEvent.MessageTemplate.Text))
                        Text += "<strong>Nachricht</strong><br> - <br><br>";
                    else
                        Text += "<strong>Nachricht</strong><br>" + logEvent.MessageTemplate.Text + "<br><br>";
                }
                if (logEvent.Exception != null)
                    Text += "<strong>Fehlermeldung</strong><br>" + logEvent.Exception.ToString() + "<br><br>";
                // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, so
                // the formatted event shows as text inside the pre block.
                Text += "<strong>LogEvent</strong><br><pre>" + SecurityElement.Escape(s.ToString()) + "</pre><br><br>";
                // Double braces are escapes in an interpolated string and yield single braces in
                // the CSS.
                string MailText = $@"
        <html>
        <head>
            <style>
                body {{
                    font-family: 'DIN Next LT Pro Light', Arial, sans-serif;
                }}

 pre {{
                    font-family: 'Courier New', monospace;
                    background-color: #f4f4f4;
                    border: 1px solid #ddd;
                    padding: 10px;
                    white-space: pre-wrap;
                    word-wrap: break-word;
                }}
            </style>
        </head>
        <body>
            <p>{Text}</p> </body> </html>";

                mm.Body = MailText;
                mm.IsBodyHTML = true;
                string logEventText = s.ToString();
                mm.Attachments.Add(new Attachment("logEvent.Log4NetXml", Encoding.UTF8.GetBytes(logEventText)));
                try
                {
                    // Sending starts only when some network interface is up. The call is not
                    // awaited, so only exceptions thrown before it returns reach this catch.
                    if (NetworkInterface.GetIsNetworkAvailable())
                        MailClient.SendMailAsync(mm);
                }
                catch (Exception Ex)
                {
                    Console.WriteLine(Ex.ToString());
                }
            }
        }

        public class AppInfo
        { 
            public string Format()
            {
                // Reflects whether a debugger is attached when the mail is built, not the build
                // configuration.
                string Umgebung = "DEBUG";
                if (!System.Diagnostics.Debugger.IsAttached)
                    Umgebung = "RELEASE";
                StringBuilder Text = new StringBuilder("<strong>Anwendung</strong><br>");
                Text.Append("Projekt: " + this.Name + "<br>");
                Text.Append(String.Format("Version: {0}<br>", this.Version));
                Text.Append("Umgebung: " + Umgebung + "<br>");
                Text.Append("Betriebssystem: " + this.Betriebssystem + "<br>");
                return Text.ToString();
            }
            public string Name { get; set; } = "-";
            /// <summary>
            /// A default Version prints as "0.0".
            /// </summary>
            public Version Version { get; set; } = new Version();
            public string Betriebssystem { get; set; } = "-";
        }

        public class KundenInformationen
        { 
            public string Format()
            {
                StringBuilder Text = new StringBuilder("<strong>Lizenz</strong><br>");
                Text.Append("Name: " + this.Name + "<br>");
                Text.Append("Lizenznummer: " + this.Lizenznummer + "<br>");
                return Text.ToString();
            }
            public string Name { get; set; } = "-";
            public string Lizenznummer { get; set; } = "-";
        }

        /// <summary>
        /// Static and settable, so one replacement at startup applies to every sink.
        /// </summary>
        public static AppInfo App { get; set; } = new AppInfo();
        public static KundenInformationen Kunde { get; set; } = new KundenInformationen();
    }
}
