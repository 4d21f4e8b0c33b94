/*
 * Database kinds BaseData detects; each carries its name as StringValue.
 */
using PELTANIX.Common.Extensions;

namespace PELTANIX.VUE.Common.Data
{
    public enum DatabaseType
    {
        [StringValue("SqlServer")]
        SqlServer,
        [StringValue("Oracle")]
        Oracle
    }
}
