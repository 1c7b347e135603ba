/*
 * Text message body. The constructor derives formatted_body by wrapping the text in a paragraph,
 * so "Hi" becomes "<p>Hi</p>" plus a newline.
 */
namespace IXRITRA.Funktionen.Messanger.MatrixMessanger.Event
{
    public class MessageEvent
    {
        public MessageEvent(string Message)
        {
            body = Message;
            formatted_body = "<p>" + body + "</p>\n";
        }

        public string msgtype { get; } = "m.text";
        public string format = "org.matrix.custom.html";
        public string body { get; }
        public string formatted_body { get; }
    }
}
