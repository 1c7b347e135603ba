/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace IXRITRA.Funktionen.AI.GPT
{
    class ChatGpt
    {
        public ChatGpt()
        {

        }
    }
}
