/*
 * Message bodies for file and image posts. msgtype is fixed per class, and url carries the content
 * URI that an upload returned. The lowercase property names become the JSON keys unchanged under
 * default System.Text.Json settings.
 */
namespace IXRITRA.Funktionen.Messanger.MatrixMessanger.Event
{
    public class FileMessageEvent
    {
        public FileMessageEvent(string body, string url)
        {
            this.body = body;
            this.url = url;
        }
        public string msgtype { get; } = "m.file";
        public string body { get; set; }
        public string url { get; set; }
    }

    public class ImageMessageEvent
    {
        public ImageMessageEvent(string body, string url)
        {
            this.body = body;
            this.url = url;
        }
        public string msgtype { get; } = "m.image";
        public string body { get; set; }
        public string url { get; set; }
    }
}
