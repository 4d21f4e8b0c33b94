// Stand-in for Enterprise Library's container: resolves a Database through DatabaseFactory.
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    public class EnterpriseLibraryContainer
    {
        public static EnterpriseLibraryContainer Current { get; } = new EnterpriseLibraryContainer();

        /// <summary>
        /// Always builds a Database whatever T is; the real container resolves any registered type.
        /// </summary>
        public T GetInstance<T>()
        {
            return (T)(object)DatabaseFactory.CreateDatabase();
        }

        public T GetInstance<T>(string key)
        {
            return (T)(object)DatabaseFactory.CreateDatabase(key);
        }
    }
}
