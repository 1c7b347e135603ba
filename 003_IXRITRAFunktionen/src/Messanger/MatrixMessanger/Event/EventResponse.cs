/*
 * Read-only holder for the id of an event that was sent.
 */
namespace IXRITRA.Funktionen.Messanger.MatrixMessanger.Event
{
    public class EventResponse
    {
        public EventResponse(string EventId)
        {
            this.EventId = EventId;
        }

        public string EventId { get; }
    }
}
