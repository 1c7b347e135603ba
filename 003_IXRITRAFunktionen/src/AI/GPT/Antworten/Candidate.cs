/*
 * One generated answer candidate from the deserialized reply, holding its content.
 */
namespace IXRITRA.Funktionen.AI.GPT.Antworten
{
    class Candidate
    {
        public Content content { get; set; }
    }
}
