/*
 * The top-level deserialized reply, whose candidates array GoogleGemini reads first.
 */
namespace IXRITRA.Funktionen.AI.GPT.Antworten
{
    class Response
    {
        public Candidate[] candidates { get; set; }
    }
}
