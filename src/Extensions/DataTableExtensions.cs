using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace PELTANIX.Common.Extensions
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Builds a T from the first row: each column named as a public settable property of T sets
        /// it (DBNull leaves it unset); every other column goes into Item2 as its name and value text.
        /// A table with no rows gives no entity.
        /// </summary>
        public static Tuple<T, Dictionary<string, string>> ConvertToObjectWithAdditionalData<T>(this DataTable dtData)
        {
            var additionalData = new Dictionary<string, string>();
            if (dtData == null || dtData.Rows.Count == 0)
            {
                return Tuple.Create(default(T), additionalData);
            }

            DataRow row = dtData.Rows[0];
            T entity = Activator.CreateInstance<T>();
            foreach (DataColumn column in dtData.Columns)
            {
                PropertyInfo property = typeof(T).GetProperty(column.ColumnName);
                if (property == null || !property.CanWrite)
                {
                    additionalData[column.ColumnName] = Convert.ToString(row[column]);
                }
                else if (row[column] != DBNull.Value)
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(entity, Convert.ChangeType(row[column], type), null);
                }
            }
            return Tuple.Create(entity, additionalData);
        }
    }
}
