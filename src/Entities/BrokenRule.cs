/*
 * One failed rule check: its message text and severity.
 */
namespace PELTANIX.VUE.Common.Entities
{
    public class BrokenRule
    {
        public string Message { get; set; }
        public MessageType MessageType { get; set; }
    }
}
