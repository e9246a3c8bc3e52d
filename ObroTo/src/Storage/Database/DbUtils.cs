using System;
using System.Data;

namespace ObroTo.Storage.Database
{
    public class DbUtils
    {
        /// <summary>
        /// Get the Database SQL value, can be null.
        /// </summary>
        /// <param name="record">database value, if equal to DBNull.value the method returns the defaultValue parameter value</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>the value or defaultValue</returns>
        public static object GetDatabaseValue(object record, object defaultValue)
        {
            object value = defaultValue;

            // DBNull and null both fall back to defaultValue.
            if ((record != null) && (record != DBNull.Value))
            {
                // Can't cast int to uint :((((
                if ((record.GetType() == typeof(int)) && (defaultValue != null) && (defaultValue.GetType() == typeof(uint)))
                {
                    // An int is unboxed first and then converted, because a boxed int cannot be
                    // unboxed straight to uint. For example -1 becomes uint.MaxValue, the same
                    // value as UndefinedIndexValue.
                    uint i = (uint)(int)record;
                    value = i;
                }
                else
                {
                    value = record;
                }
            }

            return value;
        }

        public const uint UndefinedIndexValue = uint.MaxValue;

        /// <summary>
        /// Returns the last inserted entry.
        /// </summary>
        /// <param name="conn">connection sql</param>
        /// <returns></returns>
        public static uint GetLatestAutoIndex( IDbConnection conn )
        {
            // default error value
            uint ret = DbUtils.UndefinedIndexValue ;

            if (conn != null)
            {
                // prepare the sql request
                IDbCommand cmd = conn.CreateCommand();
                // This gives the last identity value created on this connection, which may come
                // from another table, for example through a trigger.
                cmd.CommandText = "SELECT @@IDENTITY";

                // exectue it
                ret = (uint) DbUtils.GetDatabaseValue(cmd.ExecuteScalar(), ret);
            }
            return ret;
        }
    }
}
