// Stand-in for Enterprise Library's DatabaseFactory: a Database from the config file's
// connectionStrings, the default name from <dataConfiguration defaultDatabase="..."/>.
using System.Collections;
using System.Configuration;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase()
        {
            var settings = (IDictionary)ConfigurationManager.GetSection("dataConfiguration");
            return CreateDatabase(settings == null ? null : (string)settings["defaultDatabase"]);
        }

        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = (name == null ? null : ConfigurationManager.ConnectionStrings[name])
                ?? throw new ConfigurationErrorsException("No connection string named '" + name + "' in the configuration.");
            return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
        }
    }
}
