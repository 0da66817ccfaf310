/*
 * Pairs one SQLite command's text with its parameter list, so a statement and its bindings are
 * carried together as a single item.
 */
using System.Data.SQLite;

namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// SQLite事务参数
    /// </summary>
    public class SqlLiteTranParm
    {
        /// <summary>
        /// Starts empty, so reading CommandText before any assignment gives "" rather than null.
        /// </summary>
        private string _commandText = string.Empty;
        /// <summary>
        /// Null until SqlParam is assigned.
        /// </summary>
        private System.Collections.Generic.List<SQLiteParameter> _sqlParam;

        public string CommandText
        {
            get { return _commandText; }
            set { _commandText = value; }
        }

        public System.Collections.Generic.List<SQLiteParameter> SqlParam
        {
            get { return _sqlParam; }
            set { _sqlParam = value; }
        }
    }
}
