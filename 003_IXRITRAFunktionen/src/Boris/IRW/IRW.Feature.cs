/*
 * One IRW result entry, a type plus its Properties; ToString hands back the text form of those
 * Properties.
 */
namespace IXRITRA.Funktionen.Boris.IRW
{
    public class Feature
    {
        public string type { get; set; }
        public Properties properties { get; set; }

        public override string ToString()
        {
            return this.properties.ToString();
        }
    }
}
