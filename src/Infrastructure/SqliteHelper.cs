using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// Runs SQL on the local SQLite database through one connection that it opens and holds, so
    /// that what runs while a transaction is open is part of it. In the SQL, {0}, {1}, … stand for
    /// args[0], args[1], … and are bound as parameters; SQL with no args runs as it is given.
    /// </summary>
    public class SqliteHelper
    {
        private static readonly Regex _placeholder = new Regex(@"\{(\d+)\}");
        private readonly SQLiteConnection _conn;

        /// <summary>
        /// Opens the database file, creating it when it is absent.
        /// </summary>
        public SqliteHelper(string dbFile)
        {
            _conn = new SQLiteConnection("Data Source=" + dbFile);
            _conn.Open();
        }

        /// <summary>
        /// Reads every row into a T, each column into the property of the same name; columns
        /// without such a property and NULL values are left alone.
        /// </summary>
        public List<T> GetList<T>(string sql, params object[] args) where T : new()
        {
            List<T> list = new List<T>();
            using (SQLiteCommand cmd = PrepareCommand(sql, args))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                PropertyInfo[] properties = new PropertyInfo[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    properties[i] = typeof(T).GetProperty(reader.GetName(i));
                }
                while (reader.Read())
                {
                    T row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        if (properties[i] == null || value == DBNull.Value)
                        {
                            continue;
                        }
                        properties[i].SetValue(row, Convert.ChangeType(value, properties[i].PropertyType, CultureInfo.InvariantCulture));
                    }
                    list.Add(row);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row or it is NULL.
        /// </summary>
        public object GetSingle(string sql, params object[] args)
        {
            using (SQLiteCommand cmd = PrepareCommand(sql, args))
            {
                object obj = cmd.ExecuteScalar();
                if ((Equals(obj, null)) || (Equals(obj, System.DBNull.Value)))
                {
                    return null;
                }
                return obj;
            }
        }

        /// <summary>
        /// Runs the SQL and returns the number of rows it touched.
        /// </summary>
        public int ExecuteSql(string sql, params object[] args)
        {
            using (SQLiteCommand cmd = PrepareCommand(sql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Starts a transaction on the held connection.
        /// </summary>
        public SQLiteTransaction BeginSQLTrans()
        {
            return _conn.BeginTransaction();
        }

        /// <summary>
        /// Turns each {n} into the parameter @pn and binds args[n] to it.
        /// </summary>
        private SQLiteCommand PrepareCommand(string sql, object[] args)
        {
            SQLiteCommand cmd = _conn.CreateCommand();
            if (args == null || args.Length == 0)
            {
                cmd.CommandText = sql;
                return cmd;
            }
            cmd.CommandText = _placeholder.Replace(sql, "@p$1");
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return cmd;
        }
    }
}
