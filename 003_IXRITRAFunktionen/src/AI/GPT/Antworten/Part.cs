/*
 * A single text fragment inside a candidate's content parts array.
 */
namespace IXRITRA.Funktionen.AI.GPT.Antworten
{
    class Part
    {
        public string text { get; set; }
    }
}
