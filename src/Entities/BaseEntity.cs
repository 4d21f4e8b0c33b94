using System.Collections.Generic;

namespace PELTANIX.VUE.Common.Entities
{
    /// <summary>
    /// Base of the entities; holds the columns that no property of the entity takes.
    /// </summary>
    public abstract class BaseEntity
    {
        public List<AdditionalData> AdditionalDataList { get; set; }
    }
}
