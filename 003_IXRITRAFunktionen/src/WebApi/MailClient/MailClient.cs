/*
 * Defines simple mail types and sends a mail through the WebApi. A MailMessage holds subject,
 * recipient, sender, body and its attachments. SendMailAsync posts the whole message as JSON to
 * api/v1/mail/ and throws when the server does not answer with a success status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using IXRITRA.Logging;

namespace IXRITRA.Funktionen.WebApi.MailClient
{
    public class MailAddress
    {
        /// <summary>
        /// The one-argument form leaves DisplayName null.
        /// </summary>
        public MailAddress(string address) : this(address, null) { }
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }
        public string Address { get; set; }
        public string DisplayName { get; set; }
    }

    public class Attachment
    {
        public Attachment(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }
        public string Name { get; set; }
        public byte[] Data { get; set; }
    }

    public class MailMessage
    {
        public string Betreff { get; set; }
        public MailAddress Empfänger { get; set; }
        public MailAddress Sender { get; set; }
        public string Body { get; set; }
        public bool IsBodyHTML { get; set; }
        /// <summary>
        /// The list is created with the message and cannot be replaced, so attachments are added to
        /// it.
        /// </summary>
        public List<Attachment> Attachments { get; } = new List<Attachment>();
    }

    /// <summary>
    /// Versendet Mails über die WebApi (POST api/v1/mail/) als JSON.
    /// </summary>
    public static class MailClient
    {
        public static async Task SendMailAsync(MailMessage Mail)
        {
            // Each send uses a new client, which is disposed once the response has been checked.
            using (WebApiClient client = new WebApiClient())
            {
                var response = await client.PostAsJsonAsync("api/v1/mail/", Mail);
                // A failed status surfaces as an exception from the awaited task, so callers must
                // catch it to handle a failed send.
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
