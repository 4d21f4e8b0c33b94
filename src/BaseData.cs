/*
 * Gives data-access classes an Enterprise Library Database that is chosen once, at construction.
 * Each constructor stores the instance key and culture code, then calls CreateDatabase.
 * CreateDatabase resolves either the Database registered under a non-blank key or the container's
 * default one, and records whether its provider factory is the Oracle client one. Derived classes
 * read the result through the Database, DatabaseType and AppInstanceKey properties, and nothing
 * here changes it after construction.
 */
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace PELTANIX.VUE.Common.Data
{
    public abstract class BaseData
    {
        #region Private Fields
        private Database _database;
        private DatabaseType _databaseType;
        private string _appInstanceKey = string.Empty;
        private string _cultureCode = string.Empty;

        #endregion

        #region Public Constructors
        /// <summary>
        /// Constructor with default database instance
        /// </summary>
        public BaseData()
        {
            _appInstanceKey = string.Empty;
            _cultureCode = string.Empty;
            // Runs after both fields are set because CreateDatabase reads _appInstanceKey.
            CreateDatabase();
        }

        /// <summary>
        /// Constructor that initialises specific database instance
        /// </summary>
        public BaseData(string appInstanceKey)
        {
            // The key is kept as given, null included; CreateDatabase treats null like a blank
            // key, but AppInstanceKey then returns null to derived classes.
            _appInstanceKey = appInstanceKey;
            _cultureCode = string.Empty;
            CreateDatabase();
        }

        /// <summary>
        /// Constructor that initialises specific database instance
        /// </summary>
        public BaseData(string appInstanceKey, string cultureCode)
        {
            _appInstanceKey = appInstanceKey;
            _cultureCode = cultureCode;
            CreateDatabase();
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the application instance name.
        /// </summary>
        public string AppInstanceKey
        {
            [DebuggerStepThrough]
            get { return _appInstanceKey; }
        }

        /// <summary>
        /// Gets Database.
        /// </summary>
        public Database Database
        {
            [DebuggerStepThrough]
            get { return this._database; }
        }
        public DatabaseType DatabaseType
        {
            [DebuggerStepThrough]
            get { return _databaseType; }
        }

        public bool IsDatabaseOracle
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        public string CultureCode
        {
            get { return _cultureCode; }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the Database.
        /// </summary>
        private void CreateDatabase()
        {
            // A null, empty or whitespace-only key resolves the container's default Database; any
            // other key is looked up by name.
            this._database = (_appInstanceKey != null && _appInstanceKey.Trim().Length > 0) ? EnterpriseLibraryContainer.Current.GetInstance<Database>(_appInstanceKey)
                                : EnterpriseLibraryContainer.Current.GetInstance<Database>();
            // Compares the factory's ToString text, which for factories that don't override it is
            // the full type name. Only the System.Data.OracleClient factory yields Oracle; every
            // other provider, SqlClient included, is recorded as SqlServer.
            _databaseType = _database.DbProviderFactory.ToString().Equals("System.Data.OracleClient.OracleClientFactory") ? DatabaseType.Oracle : DatabaseType.SqlServer;
        }
        #endregion
    }
}
