/*
 * Holds one outcome, Success or Fail, together with a message string.
 */
namespace DRARINIX.Models
{
    public class AddressPortabilitySettingEvent
    {
        public EventType Type;
        public string Message;

        public enum EventType
        {
            Success,
            Fail,
        }
    }
}
