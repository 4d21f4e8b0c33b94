using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Linq;

namespace PELTANIX.VUE.Common.Data
{
    public static class DataHelper
    {
        /// <summary>
        /// Zero passed to CommandTimeout means no time limit; changing this static affects every
        /// command that reads it.
        /// </summary>
        public static int DATABASE_CONNECTION_TIMEOUT = 0;

        /// <summary>
        /// Adds the datarelation to the source dataset.
        /// </summary>
        /// <param name="dst">The DataSet.</param>
        /// <param name="dataRelationName">Name of the DataRelation.</param>
        /// <param name="parentTableName">Parent table's name.</param>
        /// <param name="childTableName">Child table's name.</param>
        /// <param name="parentColumnName">Name of the parent column.</param>
        /// <param name="childColumnName">Name of the child column.</param>
        /// <param name="createConstraints">if set to <c>true</c> [create constraints].</param>
        /// <param name="isNested">if set to <c>true</c> [is nested].</param>       
        public static void CreateNAddDataRelation(DataSet dst, string dataRelationName, string parentTableName,
                                    string childTableName, string parentColumnName,
                                        string childColumnName, bool createConstraints, bool isNested)
        {
            // Wraps the single column names into one-element arrays for the multi-column overload.
            CreateNAddDataRelation(dst, dataRelationName, parentTableName, childTableName, new string[] { parentColumnName }, new string[] { childColumnName }, createConstraints, isNested);
        }


        /// <summary>
        /// Adds the datarelation to the source dataset.
        /// </summary>
        /// <param name="dst">The DataSet.</param>
        /// <param name="dataRelationName">Name of the DataRelation.</param>
        /// <param name="parentTableName">Parent table's name.</param>
        /// <param name="childTableName">Child table's name.</param>
        /// <param name="parentColumnNames">Name of the parent columns.</param>
        /// <param name="childColumnNames">Name of the child columns.</param>
        /// <param name="createConstraints">if set to <c>true</c> [create constraints].</param>
        /// <param name="isNested">if set to <c>true</c> [is nested].</param>      
        public static void CreateNAddDataRelation(DataSet dst, string dataRelationName, string parentTableName,
                                    string childTableName, string[] parentColumnNames,
                                        string[] childColumnNames, bool createConstraints, bool isNested)
        {
            if (dst == null)
            {
                throw new Exception("DataSource for the DataRelation is null");
            }
            // A missing parent table fails fast; a missing child table is reported below with a
            // dump of every table.
            if (!dst.Tables.Contains(parentTableName))
            {
                throw new Exception("Parent table does not exist in the DataSource for the DataRelation");
            }
            var logmsg = new StringBuilder();

            if (dst != null && dst.Tables != null)
            {
                foreach (DataTable item in dst.Tables)
                {
                    logmsg.AppendLine("Dataset Table Name: " + item.TableName);
                    logmsg.AppendLine("Rows Count: " + item.Rows.Count);
                    logmsg.AppendLine("");
                }
            }
            logmsg.AppendLine("Child Table:" + childTableName);
            logmsg.AppendLine("Parent Table:" + parentTableName);
            logmsg.AppendLine("Relation:" + dataRelationName);

            if (!dst.Tables.Contains(childTableName))
            {
                // Includes the whole DataSet as XML in the exception message, so the message can
                // be large.
                logmsg.AppendLine(dst.GetXml());
                logmsg.AppendLine("Child table does not exist in the DataSource for the DataRelation");
                throw new Exception(logmsg.ToString());
            }

            // create the parent reference columns
            var parentRefCols = new List<DataColumn>();
            // Parent and child arrays must have the same length and matching types; DataRelation
            // throws otherwise. An unknown column name adds null and fails there as well.
            for (int i = 0; i < parentColumnNames.Length; i++)
            {
                DataColumn col = dst.Tables[parentTableName].Columns[parentColumnNames[i]];
                parentRefCols.Add(col);
            }

            // create the child reference columns
            var childRefCols = new List<DataColumn>();
            for (int i = 0; i < childColumnNames.Length; i++)
            {
                DataColumn col = dst.Tables[childTableName].Columns[childColumnNames[i]];
                childRefCols.Add(col);

            }

            // set up the relation
            var relParentChild = new DataRelation(dataRelationName, parentRefCols.ToArray(), childRefCols.ToArray(),createConstraints);
            relParentChild.Nested = isNested;

            // add the relation
            dst.Relations.Add(relParentChild);
        }

        /// <summary>
        /// Ends a transaction
        /// </summary>
        /// <param name="dbTransaction">Transaction object</param>
        /// <param name="condition">Specifies whether to commit or rollback</param>
        public static void EndTransaction(DbTransaction dbTransaction, bool condition)
        {
            // Commits or rolls back only while the connection is open; on a closed or missing
            // connection, nothing is committed or rolled back, but the transaction is still
            // disposed.
            // The connection is taken first: a finished transaction no longer holds it.
            DbConnection connection = dbTransaction.Connection;
            if (connection != null && connection.State == ConnectionState.Open)
            {
                if (condition)
                {
                    dbTransaction.Commit();
                }
                else
                {
                    dbTransaction.Rollback();
                }
            }
            if (connection != null && connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
            // The transaction is disposed in every case, so it must not be used after this call.
            dbTransaction.Dispose();
        }

        /// <summary>
        /// Retrieves distinct rows from the given DataTable as per the target column
        /// </summary>
        public static DataTable SelectDistinct(DataTable dtSource,
            string strTargetCol, string strFilterExpression,
            string strSortExpression)
        {
            try
            {
                return SelectDistinct(dtSource, strTargetCol,
                    strFilterExpression, strSortExpression, true);
            }
            catch
            {

                throw;
            }
        }

        /// <summary>
        /// Retrieves distinct rows from the given DataTable as per the target column
        /// </summary>
        public static DataTable SelectDistinct(DataTable dtSource, string strTargetCol,
            string strFilterExpression, string strSortExpression, bool isTargetColCaseSensitive)
        {
            try
            {
                #region Filter and Sort source datatable
                DataTable dtDataSource = null;
                // The sort is applied only together with a filter; with no filter, the source
                // table is used as is.
                if ((strFilterExpression != null) && (strFilterExpression.Trim().Length > 0))
                {
                    DataView dvData = new DataView(dtSource);
                    dvData.RowFilter = strFilterExpression;
                    if ((strSortExpression != null) && (strSortExpression.Trim().Length > 0))
                    {
                        dvData.Sort = strSortExpression;
                    }
                    dtDataSource = dvData.ToTable(dtSource.TableName);
                }
                else
                {
                    dtDataSource = dtSource;
                }
                #endregion

                #region Create return datatable
                // Columns are copied by name and type only, without keys, defaults or constraints.
                DataTable dtReturn = new DataTable(dtSource.TableName);
                foreach (DataColumn dc in dtSource.Columns)
                {
                    dtReturn.Columns.Add(dc.ColumnName, dc.DataType);
                }
                #endregion

                #region Get Distinct rows and add to return datatable
                object objLast = null;
                // Rows are sorted by the target column so that equal values are next to each
                // other; each value is kept only the first time it appears. Example: A, a, B,
                // case-insensitive, gives A, B.
                foreach (DataRow dr in dtDataSource.Select("", strTargetCol))
                {
                    // A DBNull value is not C# null, so it is stored in objLast and null rows
                    // collapse into one row.
                    if ((objLast == null) || !(CompareValues(objLast, dr[strTargetCol], isTargetColCaseSensitive)))
                    {
                        objLast = dr[strTargetCol];
                        dtReturn.Rows.Add(dr.ItemArray);
                    }
                }
                #endregion

                #region Return
                return dtReturn;
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Compares data of two objects - either for case sensitive or case non-sensitive
        /// </summary>
        private static bool CompareValues(object objA, object objB, bool isCaseSensitive)
        {
            try
            {
                #region Handle Null conditions
                // Two DBNulls are equal; a DBNull and a value are not.
                if ((objA == DBNull.Value) && (objB == DBNull.Value))
                {
                    return true;
                }
                if ((objA == DBNull.Value) || (objB == DBNull.Value))
                {
                    return false;
                }
                #endregion

                #region Compare actual objects forms
                if (isCaseSensitive)
                {
                    return (objA.Equals(objB));
                }
                else
                {
                    // Case-insensitive comparison uses the current culture's ToUpper on string
                    // forms, so 1 and "1" compare equal.
                    return (objA.ToString().ToUpper().Equals(objB.ToString().ToUpper()));
                }
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the data format for the specified data type.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        public static string GetColumnFormat(string dataType)
        {
            // Unknown type names return an empty string, meaning no format.
            string format = string.Empty;
            switch (dataType)
            {
                case "Currency":
                    format = "c";
                    break;
                case "Double":
                case "Decimal":
                    // Fixed to two decimals, e.g. 3.14159 gives "3.14".
                    format = "0.00";
                    break;
                default:
                    break;
            }

            return format;
        }

    }
}
