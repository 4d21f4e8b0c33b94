/*
 * Runs stored procedures for common services through the Database that BaseData resolved: rule
 * validation from entity XML, user-defined field lookup, logging settings, and writes of
 * service-tracking and performance records. Reads go straight through Database and return rows, a
 * table or a scalar. The two write methods build their own Database from AppInstanceKey and run
 * the procedure inside a transaction. They hand that transaction to DataHelper.EndTransaction to
 * commit, or to roll back before rethrowing. ConvertToObjectWithAdditionalData maps a DataTable
 * onto an entity and attaches the extra key/value pairs by reflection.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace PELTANIX.VUE.Common.Data
{
    using PELTANIX.VUE.Common.Entities;
    using PELTANIX.Common.Extensions;

    public class CommonData : BaseData
    {

        public CommonData() : base()
        { }
        public CommonData(string instanceName) : base(instanceName)
        {
        }

        #region Common Services

        public List<BrokenRule> ValidateCustomDBRules(string entityXML)
        {
            List<BrokenRule> lstbusRule = new List<BrokenRule>();

            string strCommandText = "USP_PP_Validate_CustomDBRulesInfo";
            DbCommand cmd = Database.GetStoredProcCommand(strCommandText);
            Database.AddInParameter(cmd, "@aXmlString", DbType.String, entityXML);

            DataSet dstBizRules = Database.ExecuteDataSet(cmd);

            // Reads only the first result set, and an empty set yields an empty list. A
            // MessageType text that names no MessageType member, or a null one, makes Enum.Parse
            // throw, so the whole call fails.
            foreach (DataRow dr in dstBizRules.Tables[0].Rows)
            {
                BrokenRule busRule = new BrokenRule();

                busRule.Message = dr.Field<string>("Message");
                busRule.MessageType = (MessageType)Enum.Parse(typeof(MessageType), dr.Field<string>("MessageType"));

                lstbusRule.Add(busRule);
            }

            return lstbusRule;
        }

        public DataTable GetUDFFieldInfo(string uDFieldCriteriaXML, string entityXML)
        {

            string strCommandText = "USP_CMN_GET_UDFIELDDATA";

            DbCommand cmd = Database.GetStoredProcCommand(strCommandText);

            Database.AddInParameter(cmd, "@aUDFXmlString", DbType.String, uDFieldCriteriaXML);
            Database.AddInParameter(cmd, "@aXmlString", DbType.String, entityXML);

            DataSet dstResults = Database.ExecuteDataSet(cmd);

            // Returns null rather than an empty table when the procedure returns no result set, so
            // callers must check for null.
            if (dstResults.Tables.Count > 0)
            {
                return dstResults.Tables[0];
            }
            else return null;

        }

        #region Helper
        /// <summary>
        /// Converts data table into business entity 
        /// </summary> 
        public T ConvertToObjectWithAdditionalData<T>(DataTable dtData) where T : BaseEntity
        {
            var result = dtData.ConvertToObjectWithAdditionalData<T>();
            // Item1 is the mapped entity and Item2 the leftover pairs. Pairs are attached only
            // when both exist and Item2 has at least one key; otherwise the entity comes back as
            // mapped, possibly null.
            if (result.Item1 != null && result.Item2 != null && result.Item2.Keys.Count > 0)
            {
                var lstAdditionalData = new List<AdditionalData>();
                foreach (var item in result.Item2)
                {
                    // Keys and values are trimmed, so " Code " becomes "Code"; a null value makes
                    // Trim throw.
                    lstAdditionalData.Add(new AdditionalData() { Key = item.Key.Trim(), Value = item.Value.Trim() });
                }
                // T must expose a public property named AdditionalDataList that accepts a
                // List<AdditionalData>; otherwise GetProperty returns null and the call throws
                // NullReferenceException.
                result.Item1.GetType().GetProperty("AdditionalDataList").SetValue(result.Item1, lstAdditionalData, null);
            }
            return result.Item1;
        }

        #endregion

        #region Service Tracking 
        public void SaveServiceTrackingInfo(string strServiceTrackingInfo)
        {
            DbConnection dbConnection = null;
            DbTransaction dbTransaction = null;
            try
            {

                string strCommandText = "USP_TRK_SERVICETRACKINGINFO";
                // Creates a separate Database instead of using the Database property. The length
                // test doesn't trim, so here a whitespace-only key is looked up by name, while
                // CreateDatabase treats it as blank.
                Database database = (AppInstanceKey.Length > 0) ? DatabaseFactory.CreateDatabase(AppInstanceKey) : DatabaseFactory.CreateDatabase();
                DbCommand command = database.GetStoredProcCommand(strCommandText);
                // Uses the shared DataHelper.DATABASE_CONNECTION_TIMEOUT; at its initial value 0,
                // ADO.NET lets the command run without a time limit.
                command.CommandTimeout = DataHelper.DATABASE_CONNECTION_TIMEOUT;
                if (IsDatabaseOracle)
                {
                    command.Parameters.Add(new System.Data.OracleClient.OracleParameter("aXmlString", System.Data.OracleClient.OracleType.VarChar, 2000, ParameterDirection.Input, true, 0, 0, string.Empty, DataRowVersion.Default, strServiceTrackingInfo));
                }
                else
                    database.AddInParameter(command, "@aXmlString", DbType.String, strServiceTrackingInfo);

                using (dbConnection = database.CreateConnection())
                {
                    dbConnection.Open();
                    dbTransaction = dbConnection.BeginTransaction();
                    database.ExecuteNonQuery(command, dbTransaction);
                    DataHelper.EndTransaction(dbTransaction, true);
                }
            }
            catch
            {
                // dbTransaction is still null if the failure came before BeginTransaction, so
                // nothing is ended. If the command failed, the using block has already disposed
                // the connection, so EndTransaction finds it not open and only disposes the
                // transaction.
                if (dbTransaction != null)
                {
                    DataHelper.EndTransaction(dbTransaction, false);

                }
                throw;
            }
        }

        #endregion
        #region Performance Metrics  
        public string GetNlogConfiguration(string componentName)
        {

            string strCommandText = "USP_LOG_GetNlogConfiguration";

            DbCommand cmd = Database.GetStoredProcCommand(strCommandText);
            cmd.CommandTimeout = DataHelper.DATABASE_CONNECTION_TIMEOUT;

            Database.AddInParameter(cmd, "@componentName", DbType.String, componentName);

            var result = Database.ExecuteScalar(cmd);

            // ExecuteScalar gives null when the procedure returns no rows, which maps to an empty
            // string; a DBNull first value also becomes "" through ToString.
            if (result != null)
            {
                return result.ToString();
            }
            else return "";
        }

        public bool IsPerformanceLoggingEnabled(string performanceSettingForLayer)
        {

            string strCommandText = "USP_CMN_IsPerformanceLoggingEnabled";

            DbCommand cmd = Database.GetStoredProcCommand(strCommandText);

            Database.AddInParameter(cmd, "@Source", DbType.String, performanceSettingForLayer);

            var result = Database.ExecuteScalar(cmd);

            // Any nonzero first value, such as 1 or -1, enables logging. No row or 0 disables it,
            // and a DBNull value makes Convert.ToInt32 throw InvalidCastException.
            if (result == null || Convert.ToInt32(result) == 0) { return false; }
            else return true;
        }

        public void LogPerformanceMetrics(string performanceData, string performanceDataForLayer)
        {


            DbConnection dbConnection = null;
            DbTransaction dbTransaction = null;

            try
            {
                // Follows the same steps as SaveServiceTrackingInfo, with two parameters: separate
                // Database, transaction committed by EndTransaction, and rollback and rethrow on
                // failure.
                string strCommandText = "USP_CMN_RECORD_PERFORMANCE_INFO";
                Database database = (AppInstanceKey.Length > 0) ? DatabaseFactory.CreateDatabase(AppInstanceKey) : DatabaseFactory.CreateDatabase();
                DbCommand command = database.GetStoredProcCommand(strCommandText);
                command.CommandTimeout = DataHelper.DATABASE_CONNECTION_TIMEOUT;
                if (IsDatabaseOracle)
                {
                    command.Parameters.Add(new System.Data.OracleClient.OracleParameter("aXmlString", System.Data.OracleClient.OracleType.VarChar, 2000, ParameterDirection.Input, true, 0, 0, string.Empty, DataRowVersion.Default, performanceData));
                    command.Parameters.Add(new System.Data.OracleClient.OracleParameter("@Source", System.Data.OracleClient.OracleType.VarChar, 50, ParameterDirection.Input, true, 0, 0, string.Empty, DataRowVersion.Default, performanceDataForLayer));
                }
                else
                {
                    database.AddInParameter(command, "@aXmlString", DbType.String, performanceData);
                    database.AddInParameter(command, "@Source", DbType.String, performanceDataForLayer);
                }

                using (dbConnection = database.CreateConnection())
                {
                    dbConnection.Open();
                    dbTransaction = dbConnection.BeginTransaction();
                    database.ExecuteNonQuery(command, dbTransaction);
                    DataHelper.EndTransaction(dbTransaction, true);
                }
            }
            catch (Exception)
            {
                if (dbTransaction != null)
                {
                    DataHelper.EndTransaction(dbTransaction, false);

                }
                throw;
            }


        }
        #endregion
        #endregion
    }
}
