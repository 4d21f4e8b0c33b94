/*
 * One leftover column as a name and its value text.
 */
namespace PELTANIX.VUE.Common.Entities
{
    public class AdditionalData
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
