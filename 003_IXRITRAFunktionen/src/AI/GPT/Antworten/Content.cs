/*
 * The content of a candidate, whose parts carry the returned text.
 */
namespace IXRITRA.Funktionen.AI.GPT.Antworten
{
    class Content
    {
        public Part[] parts { get; set; }
    }
}
