// Stand-in for Enterprise Library's Database: the members that this project calls, over ADO.NET.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly string _connectionString;

        /// <summary>
        /// Stores the arguments without checks; Enterprise Library's Database throws on an empty
        /// connection string or a null factory.
        /// </summary>
        public Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            _connectionString = connectionString;
            DbProviderFactory = dbProviderFactory;
        }

        public DbProviderFactory DbProviderFactory { get; }

        public DbConnection CreateConnection()
        {
            DbConnection connection = DbProviderFactory.CreateConnection();
            connection.ConnectionString = _connectionString;
            return connection;
        }

        /// <summary>
        /// No check on the name here; Enterprise Library throws for a null or empty stored
        /// procedure name.
        /// </summary>
        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            DbCommand command = DbProviderFactory.CreateCommand();
            command.CommandText = storedProcedureName;
            command.CommandType = CommandType.StoredProcedure;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            using (DbDataAdapter adapter = DbProviderFactory.CreateDataAdapter())
            {
                command.Connection = connection;
                adapter.SelectCommand = command;
                DataSet dataSet = new DataSet();
                connection.Open();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
            return command.ExecuteNonQuery();
        }
    }
}
