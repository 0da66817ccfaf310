/*
 * Wraps ADO.NET access to SQL Server in static methods, most of which share one connection, _conn,
 * together with its connection string and a separate secondary connection. SetSqlConn builds the
 * connection string and opens _conn. It must run before the query, execute, transaction, procedure
 * and paging methods, which dereference _conn and reopen it whenever it is not Open. Most calls
 * send their SQL and parameters through PrepareCommand or BuildQueryCommand, execute on _conn, and
 * often rethrow SqlException as a plain Exception carrying only the message. Transactions are
 * either self-contained in the ExecuteSqlTran overloads that take only statements, or begun with
 * BeginSQLTrans and passed to the overloads taking IDbTransaction, none of which commit. The
 * paging methods wrap caller SQL in one batch that returns the total, the page rows and optional
 * column sums in a single round trip.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// The class has no instance members and keeps all its state in static fields, so every caller
    /// in the process shares _conn. Without multiple active result sets, a SqlConnection serves one
    /// command or reader at a time.
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// 连接字符串
        /// </summary>
        private static string _connectString = "";
        /// <summary>
        /// Main connection used by nearly every method below. It is null until SetSqlConn runs, so
        /// calling a query method first throws NullReferenceException on _conn.State. The
        /// _connectString field above keeps the text used for _conn, so GetAllDataTable can open a
        /// connection of its own with the same settings.
        /// </summary>
        private static SqlConnection _conn = null;
        /// <summary>
        /// Second public connection, independent of _conn, opened by SetBackSqlConn and closed by
        /// CloseBackSqlConn. Its settings can point to a different server or database than _conn.
        /// </summary>
        public static SqlConnection _backConn = null;
        /// <summary>
        /// 设置数据库连接
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="ServerPort"></param>
        /// <param name="DbName"></param>
        /// <param name="DbUser"></param>
        /// <param name="DbPass"></param>
        /// <returns></returns>
        public static bool SetSqlConn(string ServerName, string ServerPort, string DbName, string DbUser, string DbPass,string AppId)
        {
            // Replaces the main connection: it stores the string, closes the previous _conn, then
            // creates and opens a new SqlConnection. If Open throws, _connectString and _conn
            // already hold the new settings while the exception propagates, so later calls try to
            // reopen with them.
            try
            {
                string strSet = GetConnectString(ServerName, ServerPort, DbName, DbUser, DbPass, AppId);
                if (strSet == null)
                {
                    throw new System.Exception("未指定数据库连接参数！");
                }
                _connectString = strSet;
                // Closing first ends the old session; with Pooling=False in the string, Close also
                // closes the physical connection to the server.
                CloseSqlConn();
                _conn = new System.Data.SqlClient.SqlConnection(strSet);
                _conn.Open();
                bool blnCheck = false;
                // Open either succeeds or throws, so the flag reports the state right after a
                // completed Open.
                if (_conn.State == System.Data.ConnectionState.Open)
                {
                    blnCheck = true;
                }
                return blnCheck;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// 设置数据库连接
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="ServerPort"></param>
        /// <param name="DbName"></param>
        /// <param name="DbUser"></param>
        /// <param name="DbPass"></param>
        /// <returns></returns>
        public static bool SetBackSqlConn(string ServerName, string ServerPort, string DbName, string DbUser, string DbPass, string AppId)
        {
            // Same steps as SetSqlConn, applied to _backConn. _connectString is left unchanged, so
            // GetAllDataTable keeps using the main settings.
            try
            {
                string strSet = GetConnectString(ServerName, ServerPort, DbName, DbUser, DbPass, AppId);
                if (strSet == null)
                {
                    throw new System.Exception("未指定数据库连接参数！");
                }
                CloseBackSqlConn();
                _backConn = new System.Data.SqlClient.SqlConnection(strSet);
                _backConn.Open();
                bool blnCheck = false;
                if (_backConn.State == System.Data.ConnectionState.Open)
                {
                    blnCheck = true;
                }
                return blnCheck;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        /// <returns></returns>
        public static bool CloseBackSqlConn()
        {
            // Returns true when there is no secondary connection or when it ends up Closed. An
            // exception from Close is swallowed, and the result then depends on the state Close
            // left behind.
            if (_backConn != null)
            {
                try
                {
                    if (_backConn.State != System.Data.ConnectionState.Closed)
                    {
                        _backConn.Close();
                    }
                }
                catch
                {
                }
                if (_backConn.State == System.Data.ConnectionState.Closed)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        /// <returns></returns>
        public static bool CloseSqlConn()
        {
            // Also called by SetSqlConn and Dispose. It returns true when _conn was never created
            // or is Closed afterwards, and it swallows any error from Close. _conn itself is kept,
            // so later methods can reopen the same object.
            if (_conn != null)
            {
                try
                {
                    if (_conn.State != System.Data.ConnectionState.Closed)
                    {
                        _conn.Close();
                    }
                }
                catch (System.Exception)
                {

                }
                if (_conn.State == System.Data.ConnectionState.Closed)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <param name="ServerName">服务器名(IP地址)</param>
        /// <param name="DbName">数据库名</param>
        /// <param name="DbUser">数据库用户名</param>
        /// <param name="DbPass">数据库密码</param>
        /// <returns></returns>
        public static string GetConnectString(string ServerName, string ServerPort, string DbName, string DbUser, string DbPass,string AppId)
        {
            // Builds a SqlClient connection string from trimmed arguments. Every argument except
            // AppId must be non-null, because Trim is called on it. Port 1433 is the SQL Server
            // default and is left out of Data Source; any other port is appended after a comma.
            // Example: ServerName " db01 " with port "1500" gives Data Source=db01,1500, while
            // port "1433" gives Data Source=db01.
            string strConnString = string.Empty;
            if (ServerPort.Trim().Equals("1433"))
            {
                // Connect Timeout=5 makes a failing Open give up after five seconds. Pooling=False
                // means each Open creates a new server session and each Close ends it. The local
                // host name goes into Workstation ID, and AppId followed by "_branch" goes into
                // Application Name; both show in the server's session listings.
                strConnString = "Data Source=" + ServerName.Trim()
                                    + ";Initial Catalog=" + DbName.Trim()
                                    + ";User ID=" + DbUser.Trim()
                                    + ";Password=" + DbPass.Trim()
                                    + ";Connect Timeout=5;Workstation ID= " + System.Net.Dns.GetHostName().Trim()
                                    + ";Application Name=" + AppId + "_branch; Pooling=False;";
            }
            else
            {
                strConnString = "Data Source=" + ServerName.Trim() + "," + ServerPort.Trim()
                                    + ";Initial Catalog=" + DbName.Trim()
                                    + ";User ID=" + DbUser.Trim()
                                    + ";Password=" + DbPass.Trim()
                                    + ";Connect Timeout=5;Workstation ID= " + System.Net.Dns.GetHostName().Trim()
                                    + ";Application Name=" + AppId + "_branch; Pooling=False;";
            }
            return strConnString;
        }

        /// <summary>
        /// 测试连接DB是否成功并返回布尔值
        /// </summary>
        /// <param name="ServerName">参数</param>
        /// <param name="ServerPort">参数</param>
        /// <param name="DbName">参数</param>
        /// <param name="DbUser">参数</param>
        /// <param name="DbPass">参数</param>
        /// <returns></returns>
        public static bool TestConnect(string ServerName, string ServerPort, string DbName, string DbUser, string DbPass, string AppId)
        {
            // Checks the settings with a throwaway connection that is never stored, so _conn and
            // _connectString are untouched. A failure to connect surfaces as an exception from
            // Open rather than as a false return.
            try
            {
                string strSet = GetConnectString(ServerName, ServerPort, DbName, DbUser, DbPass,AppId);
                if (strSet == null)
                {
                    throw new System.Exception("未指定数据库连接参数！");
                }
                var testConnection = new SqlConnection(strSet);
                if (testConnection.State == System.Data.ConnectionState.Open)
                {
                    testConnection.Dispose();
                }
                testConnection.Open();
                bool blnCheck = false;
                if (testConnection.State == System.Data.ConnectionState.Open)
                {
                    blnCheck = true;
                }
                testConnection.Close();
                return blnCheck;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// 数据库链接是否正常 True正常 False不正常
        /// </summary>
        /// <returns></returns>
        public static bool DbConnect()
        {
            // Probes the main connection with a trivial query against sysobjects. GetSingle
            // reopens _conn when it is not Open, so true can also mean the connection was just
            // reopened. Any exception, including the NullReferenceException from a null _conn,
            // yields false.
            try
            {
                DBHelper.GetSingle("select top 1 1 From dbo.sysobjects");
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 重新打开
        /// </summary>
        /// <returns></returns>
        public static bool ReOpenConnect()
        {
            // Returns false only when SetSqlConn has never created _conn. Otherwise it calls Open
            // for a Closed or Broken connection and returns true; a failing Open throws.
            if (_conn == null)
            {
                return false;
            }
            if (_conn.State == System.Data.ConnectionState.Closed || _conn.State == System.Data.ConnectionState.Broken)
            {
                _conn.Open();
            }
            return true;
        }

        /// <summary>
        /// 判断数据表字段是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static bool ColumnExists(string tableName, string columnName)
        {
            // The names go to the server as parameters rather than as part of the text. object_id
            // yields NULL for an unknown table, so the count is 0 and the result is false. A null
            // argument becomes an empty string, so each parameter always carries a value.
            string sql = "select count(1) from syscolumns where [id]=object_id(@tableName) and [name]=@columnName";
            object res = GetSingle(sql, new SqlParameter("@tableName", tableName ?? string.Empty), new SqlParameter("@columnName", columnName ?? string.Empty));
            if (res == null)
            {
                return false;
            }
            return Convert.ToInt32(res) > 0;
        }

        /// <summary>
        /// 获得数据表中字段最大值+1
        /// </summary>
        /// <param name="FieldName">字段名</param>
        /// <param name="TableName">表名</param>
        /// <returns></returns>
        public static int GetMaxID(string FieldName, string TableName)
        {
            // Field and table names are concatenated into the text as given, so they must be valid
            // SQL identifiers. On an empty table max() is NULL and NULL + 1 stays NULL; GetSingle
            // maps that to null and the method returns 1. A current maximum of 41 returns 42. A
            // non-integer column such as 41.5 makes int.Parse throw.
            string strSql = @"select max(" + FieldName + ") + 1 from " + TableName;
            object objResult = GetSingle(strSql);
            if (objResult == null)
            {
                return 1;
            }
            else
            {
                return int.Parse(objResult.ToString());
            }
        }

        /// <summary>
        /// 判断数据库表是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static bool TabExists(string TableName)
        {
            // The name is wrapped in brackets before object_id, so "Label" is looked up as
            // [Label]. A schema-qualified name such as dbo.Label becomes the single identifier
            // [dbo.Label]. OBJECTPROPERTY IsUserTable limits the match to user tables, so a view
            // with that name gives false.
            object tabRows = GetSingle(@"select count(1) from sysobjects " +
                " where id = object_id(@tableName) and OBJECTPROPERTY(id, N'IsUserTable') = 1",
                new SqlParameter("@tableName", "[" + TableName + "]"));
            int rowCount = 0;
            if (object.Equals(tabRows, null) || object.Equals(tabRows, System.DBNull.Value))
            {
                rowCount = 0;
            }
            else
            {
                // count(1) without GROUP BY always returns exactly one integer row, so Parse sees
                // a plain number such as 0 or 1.
                rowCount = int.Parse(tabRows.ToString());
            }
            if (rowCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 判断数据库表是否存在条件记录
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        public static bool Exists(string strSql)
        {
            // Reads the first column of the first row as an integer. No row or NULL counts as 0
            // and gives false; any nonzero number gives true, so "select count(1) from T where
            // ..." returning 3 gives true. The query must return an integer: 'abc' or 2.5 makes
            // int.Parse throw FormatException.
            object obj = GetSingle(strSql);
            int cmdresult;
            if ((Equals(obj, null)) || (Equals(obj, System.DBNull.Value)))
            {
                cmdresult = 0;
            }
            else
            {
                cmdresult = int.Parse(obj.ToString());
            }
            if (cmdresult == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 判断数据库表是否存在条件记录
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static bool Exists(string strSql, params SqlParameter[] cmdParms)
        {
            // Same rule as the overload above, except that the parameters are passed to GetSingle
            // and attached to its command.
            object obj = GetSingle(strSql, cmdParms);
            int cmdresult;
            if ((Equals(obj, null)) || (Equals(obj, System.DBNull.Value)))
            {
                cmdresult = 0;
            }
            else
            {
                cmdresult = int.Parse(obj.ToString());
            }
            if (cmdresult == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #region 执行简单SQL语句

        /// <summary>
        /// 执行查询语句，返回第一行第一列
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns></returns>
        public static object GetSingle(string SQLString)
        {
            // Passing null as the params array leaves parms null, so no parameters are added.
            return GetSingle(SQLString, null);
        }

        /// <summary>
        /// 执行带参数的查询语句，返回第一行第一列
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="parms">参数</param>
        /// <returns></returns>
        public static object GetSingle(string SQLString, params SqlParameter[] parms)
        {
            // Opens _conn lazily before executing. ExecuteScalar yields null when no row comes
            // back and DBNull when the first value is NULL; both are returned as null, so callers
            // cannot tell the two apart. The parameters are not cleared from this command, so
            // adding the same SqlParameter objects to another command raises ArgumentException.
            object obj = null;
            try
            {
                SqlCommand cmd = new SqlCommand(SQLString, _conn);
                if (parms != null)
                {
                    cmd.Parameters.AddRange(parms);
                }
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                obj = cmd.ExecuteScalar();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw e;
            }
            if ((Equals(obj, null)) || (Equals(obj, System.DBNull.Value)))
            {
                return null;
            }
            return obj;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string SQLString, string tableName)
        {
            // Mind the argument order: this overload takes the SQL first and forwards it as the
            // second argument of the three-argument overload, which takes the table name first. A
            // call with exactly two strings binds here, not to the params overload.
            return GetDataSet(tableName, SQLString, null);
        }

        /// <summary>
        /// 执行带参数的查询语句，返回DataSet
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string tableName, string SQLString, params SqlParameter[] cmdParms)
        {
            // The first result table is named tableName, and further result sets of a batch become
            // tableName1, tableName2 and so on. Only SqlException is rewrapped as a plain
            // Exception; other exceptions pass through with their original type.
            try
            {
                DataSet ds = new DataSet();
                SqlCommand cmd = new SqlCommand();
                // PrepareCommand drops parameters whose Value is null, sets a 120-second timeout
                // and attaches no transaction.
                PrepareCommand(cmd, _conn, null, SQLString, cmdParms);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                da.Fill(ds, tableName);
                return ds;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行查询语句，返回DataTable
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns></returns>
        public static DataTable GetData(string SQLString)
        {
            // PageNum -1 selects the branch that fills every row.
            return GetData(0, -1, SQLString, null);
        }

        /// <summary>
        /// 执行带参数的查询语句，返回DataTable
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns></returns>
        public static DataTable GetData(string SQLString, params SqlParameter[] cmdParms)
        {
            return GetData(0, -1, SQLString, cmdParms);
        }

        /// <summary>
        /// 执行带参数的查询语句，按起始行和行数返回DataTable
        /// </summary>
        /// <param name="PageIndex">起始行</param>
        /// <param name="PageNum">行数,小于等于0时返回全部</param>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns></returns>
        public static DataTable GetData(int PageIndex, int PageNum, string SQLString, params SqlParameter[] cmdParms)
        {
            // PageIndex is a zero-based row offset, not a page number. PageIndex 20 with PageNum
            // 10 fills rows 21 to 30 of the result, while a PageNum of 0 or less ignores PageIndex
            // and fills all rows. The adapter still reads the skipped rows from the server and
            // discards them on the client. Every exception, not only SqlException, is rewrapped as
            // a plain Exception with the original message.
            try
            {
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand(SQLString, _conn);
                PrepareCommand(cmd, _conn, null, SQLString, cmdParms);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                if (PageNum > 0)
                {
                    da.Fill(PageIndex, PageNum, new DataTable[] { dt });
                }
                else
                {
                    da.Fill(dt);
                }
                return dt;
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行查询语句，返回SqlDataReader
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns></returns>
        public static SqlDataReader GetReader(string SQLString)
        {
            return GetReader(SQLString, null);
        }

        /// <summary>
        /// 执行带参数的查询语句，返回SqlDataReader
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns></returns>
        public static SqlDataReader GetReader(string SQLString, params SqlParameter[] cmdParms)
        {
            // The returned reader keeps _conn busy. Until the caller closes it, any other command
            // on the shared connection fails, because the connection string does not enable
            // multiple active result sets. SingleResult returns only the first result set of a
            // batch, and closing the reader leaves _conn open.
            try
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, _conn, null, SQLString, cmdParms);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
                // Clearing detaches the caller's SqlParameter objects from this command, so they
                // can be added to another command later.
                cmd.Parameters.Clear();
                return reader;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行带@content参数的查询语句，返回第一行第一列
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="content">参数内容</param>
        /// <returns></returns>
        public static object GetDataSqlGet(string SQLString, string content)
        {
            // The SQL must reference @content. The value is bound as NText, so long or quote-heavy
            // text travels as data instead of being spliced into the statement. _conn is opened
            // before the try block, so a connection failure keeps its original exception type. The
            // result is null for no row or a NULL value.
            SqlCommand cmd = new SqlCommand(SQLString, _conn);
            System.Data.SqlClient.SqlParameter myParameter = new System.Data.SqlClient.SqlParameter("@content", SqlDbType.NText);
            myParameter.Value = content;
            cmd.Parameters.Add(myParameter);
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            try
            {
                object obj = cmd.ExecuteScalar();
                if ((Equals(obj, null)) || (Equals(obj, System.DBNull.Value)))
                {
                    return null;
                }
                return obj;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行查询语句，返回按顺序读取大字段的SqlDataReader
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns></returns>
        public static SqlDataReader GetBlobReader(string SQLString)
        {
            // SequentialAccess streams each row instead of buffering it. Columns must therefore be
            // read in ascending order, and large values are read in pieces with GetBytes or
            // GetChars. Closing the reader does not close _conn, which stays busy until then.
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = SQLString;
                cmd.Connection = _conn;
                cmd.CommandType = CommandType.Text;
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                return cmd.ExecuteReader(CommandBehavior.SequentialAccess);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string SQLString)
        {
            // Returns the rows affected, summed over the statements of the batch. It returns -1
            // when no statement reports a count, for example for DDL or under SET NOCOUNT ON.
            try
            {
                SqlCommand cmd = new SqlCommand(SQLString, _conn);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                return cmd.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="cmdParms">参数</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            // Parameters with a null Value are skipped by PrepareCommand. To write SQL NULL the
            // caller sets DBNull.Value; otherwise a referenced parameter is missing and the server
            // reports an undeclared variable. The clear after execution frees the parameter
            // objects for reuse.
            try
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, _conn, null, SQLString, cmdParms);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                int rows = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return rows;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行带简单SQL语句
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <param name="content">参数内容,比如一个字段是格式复杂的文章，有特殊符号，可以通过这个方式添加</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string SQLString, string content)
        {
            // A call with two strings binds here rather than to the params overload, so the second
            // string is always the @content value, and the SQL text must reference @content. NText
            // carries text of any length with quotes and other special characters intact.
            SqlCommand cmd = new SqlCommand(SQLString, _conn);
            System.Data.SqlClient.SqlParameter myParameter = new System.Data.SqlClient.SqlParameter("@content", SqlDbType.NText);
            myParameter.Value = content;
            cmd.Parameters.Add(myParameter);
            try
            {
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                int rows = cmd.ExecuteNonQuery();
                return rows;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static int ExecuteSqlTran(List<String> SQLStringList)
        {
            // Opens _conn if needed and runs the entries in list order inside one transaction,
            // returning the summed row counts. Entries whose trimmed length is 0 or 1 are skipped.
            // A SqlException rolls back and is rethrown as a plain Exception. Example: an UPDATE
            // touching 3 rows followed by a CREATE TABLE, which counts -1, returns 2.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = _conn;
            // ReadUncommitted lets statements in this transaction read rows that other sessions
            // have changed but not yet committed.
            SqlTransaction tx = _conn.BeginTransaction(IsolationLevel.ReadUncommitted);
            cmd.Transaction = tx;
            try
            {
                int count = 0;
                for (int n = 0; n < SQLStringList.Count; n++)
                {
                    string strsql = SQLStringList[n];
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        count += cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
                return count;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                tx.Rollback();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static int ExecuteSqlTran(Dictionary<SqlParameter[], String> SQLStringList)
        {
            // Keys are parameter arrays and values are SQL text, the reverse of the Hashtable
            // overload. Arrays compare by reference, so two arrays with equal contents are
            // separate entries, and one array instance carries only one statement. The statements
            // run in the dictionary's enumeration order in a transaction begun without an explicit
            // isolation level.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = _conn;
            cmd.Transaction = _conn.BeginTransaction();
            try
            {
                int count = 0;
                foreach (SqlParameter[] parmeters in SQLStringList.Keys)
                {
                    string strsql = SQLStringList[parmeters];
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        // Unlike PrepareCommand, this adds every parameter of the array, including
                        // those whose Value is null; the Clear below empties the reused command
                        // before the next statement.
                        foreach (SqlParameter parameter in parmeters)
                        {
                            cmd.Parameters.Add(parameter);
                        }
                        count += cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                cmd.Transaction.Commit();
                return count;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                cmd.Transaction.Rollback();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">SQL语句的哈希表（key为sql语句，value是该语句的SqlParameter[]）</param>
        public static int ExecuteSqlTran(Hashtable SQLStringList)
        {
            // Each key is SQL text and each value its SqlParameter[]. A Hashtable enumerates in
            // hash order, not insertion order, so the statements must not depend on running in
            // sequence, and the same SQL text cannot be added twice. Runs under ReadUncommitted
            // and returns the summed row counts after commit.
            int count = 0;
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlTransaction tx = _conn.BeginTransaction(IsolationLevel.ReadUncommitted);
            try
            {
                SqlCommand cmd = new SqlCommand();
                foreach (DictionaryEntry myDE in SQLStringList)
                {
                    string cmdText = myDE.Key.ToString();
                    // The value must be a SqlParameter[] or null; null adds no parameters.
                    SqlParameter[] cmdParms = (SqlParameter[])myDE.Value;

                    PrepareCommand(cmd, _conn, tx, cmdText, cmdParms);
                    count += cmd.ExecuteNonQuery();

                    // The same command object is reused for every statement. Without this clear,
                    // the next statement would carry these parameters too.
                    cmd.Parameters.Clear();
                }
                tx.Commit();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                tx.Rollback();
                throw new Exception(e.Message);
            }

            return count;
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">SQL语句的有序字典，如OrderedDictionary（key为sql语句，value是该语句的SqlParameter[]），按加入的顺序执行，后面的语句才能取到前面语句返回的主键</param>
        public static void ExecuteSqlTranWithIndentity(IDictionary SQLStringList)
        {
            // Runs the entries of an ordered dictionary in one ReadUncommitted transaction and
            // passes an identity from each statement to the next. Before a statement, every
            // InputOutput parameter receives the last captured value, starting at 0. After it, any
            // Output parameter's value becomes the new last value. Example: an insert whose Output
            // @id returns 57, then an insert whose InputOutput @parentId is set to 57. A
            // SqlException rolls back and is rethrown as a plain Exception.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlTransaction tx = _conn.BeginTransaction(IsolationLevel.ReadUncommitted);
            SqlCommand cmd = new SqlCommand();
            try
            {
                int indentity = 0;
                foreach (DictionaryEntry myDE in SQLStringList)
                {
                    string cmdText = myDE.Key.ToString();
                    // Each value must be a non-null SqlParameter[], since the loops below
                    // enumerate it directly.
                    SqlParameter[] cmdParms = (SqlParameter[])myDE.Value;

                    // 标记sql语句返回主键的变量
                    foreach (SqlParameter pmt in cmdParms)
                    {
                        if (pmt.Direction == ParameterDirection.InputOutput)
                        {
                            pmt.Value = indentity;
                        }
                    }

                    // Output parameters need a non-null Value such as DBNull.Value. PrepareCommand
                    // skips null-valued ones, so such a parameter is never attached, its Value
                    // stays null, and Convert.ToInt32 turns it into 0.
                    PrepareCommand(cmd, _conn, tx, cmdText, cmdParms);
                    cmd.ExecuteNonQuery();

                    // 再次遍历参数集合，找到返回的主键值，
                    // 如果使用传出变量，则将传出变量强制转换为整数，并赋值给indentity
                    foreach (SqlParameter pmt in cmdParms)
                    {
                        // 如果是返回
                        if (pmt.Direction == ParameterDirection.Output)
                        {
                            // When one statement has several Output parameters, the last one in
                            // array order sets the value passed on.
                            indentity = Convert.ToInt32(pmt.Value);
                        }
                    }

                    // Clearing lets the next statement reuse cmd and frees these parameter objects
                    // for the next step.
                    cmd.Parameters.Clear();
                }

                tx.Commit();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                tx.Rollback();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">带执行条件的SQL语句列表</param>
        public static int ExecuteSqlTran(List<SqlTranParm> SQLStringList)
        {
            // Runs conditional steps in list order in one transaction. A return of 0 means the
            // transaction was rolled back, but a successful run whose statements affect no rows
            // also returns 0. Count-check steps run as scalars and add nothing to the total. An
            // ExcuteEffectRows step rolls back when it affects no rows, and every other step adds
            // its row count. Any exception rolls back and is rethrown.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlTransaction tx = _conn.BeginTransaction();
            SqlCommand cmd = new SqlCommand();
            try
            {
                int count = 0;
                foreach (var item in SQLStringList)
                {
                    string cmdText = item.CommandText;
                    SqlParameter[] cmdParms = (SqlParameter[])item.Parameters;

                    PrepareCommand(cmd, _conn, tx, cmdText, cmdParms);
                    #region "用count判断处理时判断是否是返回count的语句"
                    if (item.EffentNextType == EffentNextType.WhenHaveContine || item.EffentNextType == EffentNextType.WhenNoHaveContine)
                    {
                        // The check is a plain text search on the lowercased statement. 'select
                        // COUNT(1) from T' passes, while 'select count (1)' with a space fails and
                        // aborts the whole transaction with 0.
                        if (item.CommandText.ToLower().IndexOf("count(") == -1)
                        {
                            tx.Rollback();
                            return 0;
                        }
                        object obj = cmd.ExecuteScalar();
                        bool isHave = false;
                        if (obj == null && obj == DBNull.Value)
                        {
                            isHave = false;
                        }
                        // A count above zero means the checked rows exist. WhenHaveContine needs
                        // that in order to continue, while WhenNoHaveContine needs a count of 0; a
                        // count of 3 therefore stops a WhenNoHaveContine step.
                        isHave = Convert.ToInt32(obj) > 0;
                        if (item.EffentNextType == EffentNextType.WhenHaveContine && !isHave)
                        {
                            tx.Rollback();
                            return 0;
                        }
                        if (item.EffentNextType == EffentNextType.WhenNoHaveContine && isHave)
                        {
                            tx.Rollback();
                            return 0;
                        }
                        // The clear runs before continue so the reused command starts the next
                        // step without this step's parameters.
                        cmd.Parameters.Clear();
                        continue;
                    }
                    #endregion

                    #region "处理非count带影响行数的判断"
                    int result = cmd.ExecuteNonQuery();
                    count += result;
                    if (item.EffentNextType == EffentNextType.ExcuteEffectRows && result == 0)
                    {
                        tx.Rollback();
                        return 0;
                    }
                    #endregion
                    cmd.Parameters.Clear();

                }
                tx.Commit();
                return count;
            }
            catch (Exception e)
            {
                tx.Rollback();
                throw e;
            }
        }
        #endregion

        #region 执行查询语句，返回SqlDataReader


        /// <summary>
        /// 执行查询语句，返回SqlDataReader
        /// </summary>
        /// <param name="strSQL">查询语句</param>
        /// <returns>SqlDataReader</returns>
        public static SqlDataReader ExecuteReader(string SQLString, params SqlParameter[] cmdParms)
        {
            // CloseConnection ties the shared _conn to the reader: closing the reader closes
            // _conn. The next method that finds it not Open reopens it, which with Pooling=False
            // starts a new server session. Until the reader is closed, the connection stays busy.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlCommand cmd = new SqlCommand();
            try
            {
                PrepareCommand(cmd, _conn, null, SQLString, cmdParms);
                SqlDataReader myReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return myReader;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 启动事记
        /// </summary>
        /// <returns></returns>
        public static SqlTransaction BeginSQLTrans()
        {
            // Returns a transaction on the shared _conn for the caller to pass to the
            // IDbTransaction overloads below and then commit or roll back. While it is pending,
            // SqlClient rejects commands on _conn that are not enlisted in it, so the methods here
            // that build commands without a transaction fail until it ends. A second
            // BeginTransaction on the same connection also fails.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            return _conn.BeginTransaction();
        }
        #endregion

        #region 带事务支持

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">SQL语句的有序字典，如OrderedDictionary（key为sql语句，value是该语句的SqlParameter[]），按加入的顺序执行，后面的语句才能取到前面语句返回的主键</param>
        public static int ExecuteSqlTran(IDictionary SQLStringList, IDbTransaction iTrans)
        {
            // Passes identities between statements as ExecuteSqlTranWithIndentity does, but on the
            // caller's transaction and connection, with no commit or rollback here. The return
            // value is the row count of the last statement only, because result is overwritten
            // each time: counts 1 then 4 return 4, and an empty dictionary returns 0. SqlException
            // is rethrown unchanged, so the caller decides whether to roll back.
            try
            {
                int result = 0;
                int indentity = 0;
                string cmdText = string.Empty;
                SqlCommand cmd = new SqlCommand();
                cmd.Transaction = iTrans as SqlTransaction;
                cmd.Connection = iTrans.Connection as SqlConnection;
                foreach (DictionaryEntry myDE in SQLStringList)
                {
                    cmdText = myDE.Key.ToString();
                    SqlParameter[] cmdParms = (SqlParameter[])myDE.Value;
                    // 标记SQL语句的返回主键
                    foreach (SqlParameter pmt in cmdParms)
                    {
                        if (pmt.Direction == ParameterDirection.InputOutput)
                        {
                            pmt.Value = indentity;
                        }
                    }

                    PrepareCommand(cmd, (SqlConnection)iTrans.Connection, (SqlTransaction)iTrans, cmdText, cmdParms);
                    result = cmd.ExecuteNonQuery();
                    // 输出主键再利用
                    foreach (SqlParameter p in cmdParms)
                    {
                        if (p.Direction == ParameterDirection.Output)
                        {
                            indentity = Convert.ToInt32(p.Value);
                        }
                    }

                    cmd.Parameters.Clear();
                }
                return result;
            }
            catch (SqlException e)
            {
                throw e;
            }

        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static int ExecuteSqlTran(List<string> SQLStringList, IDbTransaction iTrans)
        {
            // Skips and sums entries like the self-contained list overload, but on the caller's
            // transaction. Nothing is committed or rolled back here, so after an exception the
            // caller must roll back.
            SqlCommand cmd = new SqlCommand();
            cmd.Transaction = iTrans as SqlTransaction;
            cmd.Connection = iTrans.Connection as SqlConnection;
            try
            {
                int count = 0;
                for (int n = 0; n < SQLStringList.Count; n++)
                {
                    string strsql = SQLStringList[n];
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        count += cmd.ExecuteNonQuery();
                    }
                }
                return count;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>		
        public static int ExecuteSqlTran(Dictionary<SqlParameter[], String> SQLStringList, IDbTransaction iTrans)
        {
            // Mirrors the self-contained dictionary overload on the caller's transaction. With no
            // try block, every exception reaches the caller with its original type, and the caller
            // owns commit and rollback.
            SqlCommand cmd = new SqlCommand();
            cmd.Transaction = iTrans as SqlTransaction;
            cmd.Connection = iTrans.Connection as SqlConnection;
            {
                int count = 0;
                foreach (SqlParameter[] parmeters in SQLStringList.Keys)
                {
                    string strsql = SQLStringList[parmeters];
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        foreach (SqlParameter parameter in parmeters)
                        {
                            cmd.Parameters.Add(parameter);
                        }
                        count += cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// 在事务中执行SQL语句。
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string SQLString, IDbTransaction iTrans)
        {
            // The using block disposes the command on exit; the transaction and its connection
            // stay open for the caller.
            using (SqlCommand cmd = new SqlCommand(SQLString, (SqlConnection)iTrans.Connection, (SqlTransaction)iTrans))
            {
                try
                {
                    int rows = cmd.ExecuteNonQuery();
                    return rows;
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    throw new Exception(e.Message);
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSql(string SQLString, SqlParameter[] cmdParms, IDbTransaction iTrans)
        {
            // Works like the parameterized ExecuteSql, but enlisted in the caller's transaction.
            // PrepareCommand drops null-valued parameters, and the connection is used as the
            // transaction holds it, without being opened here.
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    PrepareCommand(cmd, (SqlConnection)iTrans.Connection, (SqlTransaction)iTrans, SQLString, cmdParms);
                    int rows = cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                    return rows;
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public static int ExecuteSqlEx(string SQLString,
                                       List<SqlParameter> cmdParms, IDbTransaction iTrans)
        {
            // Builds the command inline with the same rules as PrepareCommand (a 120-second
            // timeout and null-valued parameters left out), but takes the parameters as a List and
            // always runs in the caller's transaction.
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    cmd.Connection = (SqlConnection)iTrans.Connection;
                    cmd.CommandText = SQLString;
                    cmd.Transaction = iTrans as SqlTransaction;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 120;
                    if (cmdParms != null)
                    {
                        #region 过滤NULL值造成插入异常
                        foreach (SqlParameter parameter in cmdParms)
                        {
                            // Skipping a null Value means the SQL must not reference that
                            // parameter; to write SQL NULL the caller sets DBNull.Value instead.
                            if (parameter.Value == null)
                            {
                                continue;
                            }
                            cmd.Parameters.Add(parameter);
                        }
                        #endregion
                    }
                    int rows = cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();
                    return rows;
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
            }
        }
        #endregion

        #region 存储过程操作

        /// <summary>
        /// 在事务中执行一个存储过程
        /// </summary>
        /// <param name="storedProcName">存储过程名字</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns>影响的行数</returns>
        public static int RunProcedure(string storedProcName, IDataParameter[] parameters, IDbTransaction objTrans)
        {
            // Executes a stored procedure in the caller's transaction and on its connection,
            // returning the count from ExecuteNonQuery, which is -1 when the procedure runs with
            // SET NOCOUNT ON. The connection is not opened here; a connection holding a
            // transaction is already open.
            try
            {
                SqlCommand cmd = BuildQueryCommand(objTrans.Connection as SqlConnection, storedProcName, parameters);
                cmd.Transaction = objTrans as SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                int result = cmd.ExecuteNonQuery();
                return result;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 执行一个存储过程，返回SqlDataReader
        /// </summary>
        /// <param name="storedProcName">存储过程名字</param>
        /// <param name="parameters">存储过程参数</param>
        /// <returns>SqlDataReader</returns>
        public static SqlDataReader RunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            SqlDataReader returnReader;
            try
            {
                // Returns a reader over the first result set only. _conn stays busy until the
                // caller closes the reader, and closing it leaves _conn open.
                SqlCommand command = BuildQueryCommand(_conn, storedProcName, parameters);
                command.CommandType = CommandType.StoredProcedure;
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                returnReader = command.ExecuteReader(CommandBehavior.SingleResult);
                return returnReader;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行一个存储过程，将结果集写入DataSet
        /// </summary>
        /// <param name="storedProcName">存储过程名字</param>
        /// <param name="parameters">存储过程参数</param>
        /// <param name="tableName">DataSet结果中的表名</param>
        /// <returns>DataSet</returns>
        public static DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, string tableName)
        {
            try
            {
                // Because _conn is opened first, Fill leaves it open; on a closed connection, Fill
                // would open and close it by itself. Each result set of the procedure becomes a
                // table, the first one named tableName.
                SqlDataAdapter sqlDA = new SqlDataAdapter();
                DataSet dataSet = new DataSet();
                sqlDA.SelectCommand = BuildQueryCommand(_conn, storedProcName, parameters);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                sqlDA.Fill(dataSet, tableName);
                return dataSet;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <param name="rowsAffected">影响的行数</param>
        /// <returns></returns>
        public static int RunProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            try
            {
                // BuildIntCommand appends a ReturnValue parameter whose Value, after execution,
                // holds the procedure's RETURN code. RETURN 5 makes this method return 5, while
                // rowsAffected receives the row count from ExecuteNonQuery.
                SqlCommand cmd = DBHelper.BuildIntCommand(_conn, storedProcName, parameters);
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                rowsAffected = cmd.ExecuteNonQuery();
                // The lookup name must match the one BuildIntCommand gives the parameter, which
                // has no @ prefix.
                return (int)cmd.Parameters["ReturnValue"].Value;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Runs a parameterless stored procedure named by strProcedure in its own ReadUncommitted
        /// transaction. It returns true after commit; any exception rolls back and is rethrown as a
        /// plain Exception, so it never returns false.
        /// </summary>
        public static bool RunProcedureWithTrans(string strProcedure)
        {
            SqlCommand cmd = new SqlCommand(strProcedure, _conn);
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            SqlTransaction tx = _conn.BeginTransaction(IsolationLevel.ReadUncommitted);
            cmd.Transaction = tx;
            try
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.ExecuteNonQuery();
                tx.Commit();
                return true;
            }
            catch (System.Exception ex)
            {
                tx.Rollback();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 查询存储过程
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="storedProcName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static SqlCommand BuildQueryCommand(SqlConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            // Creates a stored-procedure command with the given parameters and skips null entries.
            // Input and InputOutput parameters without a Value are set to DBNull.Value on the
            // caller's own objects. Output and ReturnValue parameters are added unchanged. Each
            // element must be a SqlParameter, or the cast in the foreach throws
            // InvalidCastException.
            SqlCommand command = new SqlCommand(storedProcName, connection);
            command.CommandType = CommandType.StoredProcedure;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    if (parameter != null)
                    {
                        // 检查未分配值的输入参数,将其分配以DBNull.Value.
                        if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) &&
                            (parameter.Value == null))
                        {
                            parameter.Value = DBNull.Value;
                        }
                        command.Parameters.Add(parameter);
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="storedProcName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static SqlCommand BuildIntCommand(SqlConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            // Adds an Int return-value parameter named ReturnValue after the caller's parameters;
            // RunProcedure with rowsAffected reads the result back under that name.
            SqlCommand command = BuildQueryCommand(connection, storedProcName, parameters);
            command.Parameters.Add(new SqlParameter("ReturnValue", SqlDbType.Int, 4, ParameterDirection.ReturnValue, false, 0, 0, string.Empty, DataRowVersion.Default, null));
            return command;
        }

        /// <summary>
        /// 通过设置参数初始化 SqlCommand.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="cmdText"></param>
        /// <param name="cmdParms"></param>
        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, string cmdText, SqlParameter[] cmdParms)
        {

            // Shared setup for text commands: connection, text, CommandType.Text, a 120-second
            // timeout, and the transaction only when one is given. It adds the caller's parameters
            // but leaves out any whose Value is null, so a referenced parameter with no value
            // fails on the server, while DBNull.Value sends SQL NULL.
            cmd.Connection = conn;
            cmd.CommandText = cmdText;

            // With trans null, the command keeps whatever Transaction it already had; every caller
            // passes either a new command or one used only with the same transaction.
            if (trans != null)
                cmd.Transaction = trans;

            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 120;
            if (cmdParms != null)
            {
                #region 过滤NULL值造成插入异常
                foreach (SqlParameter parameter in cmdParms)
                {
                    if (parameter.Value == null)
                    {
                        continue;
                    }
                    cmd.Parameters.Add(parameter);
                }
                #endregion
            }
        }
        #endregion

        #region 分页方法

        /// <summary>
        /// 获取分页的DataTable
        /// </summary>
        /// <param name="sqlStr">已经拼接好的SQL的字符串</param>
        /// <param name="arrUserFunctions">自定义显示列</param>
        /// <param name="cmdParms">查询的参数</param>
        /// <param name="orderStr">orderKey,如:ProID Desc</param>
        /// <param name="start">起始放回给前端的主键行号</param>
        /// <param name="limit">需返回给前端的行数</param>
        /// <param name="total">返回的行总数</param>
        /// <returns></returns>
        public static DataTable GetPagingDataTable(string sqlStr, ArrayList arrUserFunctions, SqlParameter[] cmdParms, string orderStr, 
            int start, int limit, Dictionary<string, decimal> dicSum, out int total)
        {
            // Forwards to the private temp-table paging method: start is a zero-based row offset
            // and limit the page size.
            return ExcutePagingDataTable(sqlStr, arrUserFunctions, cmdParms, orderStr, start, limit, dicSum, out total);
        }

        /// <summary>
        /// 获取分页的DataTable
        /// </summary>
        /// <param name="sqlStr">已经拼接好的SQL的字符串</param>
        /// <param name="cmdParms">查询的参数</param>
        /// <param name="orderStr">ProID Desc</param>
        /// <param name="start">起始放回给前端的主键行号</param>
        /// <param name="limit">需返回给前端的行数</param>
        /// <param name="total">返回的行总数</param>
        /// <returns></returns>
        public static DataTable GetPagingDataTable(string sqlStr, SqlParameter[] cmdParms, string orderStr, int start, int limit, Dictionary<string, decimal> dicSum, out int total)
        {
            // Same as the overload above, without extra select expressions.
            return ExcutePagingDataTable(sqlStr, null, cmdParms, orderStr, start, limit, dicSum, out total);
        }

        /// <summary>
        /// 导出不分页全部的DateTable返回界面导出
        /// </summary>
        /// <param name="sqlStr"></param>
        /// <param name="arrUserFunctions"></param>
        /// <param name="cmdParms"></param>
        /// <param name="orderStr"></param>
        /// <param name="dicSum"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public static DataTable GetAllDataTable(string sqlStr, ArrayList arrUserFunctions, SqlParameter[] cmdParms, string orderStr,Dictionary<string, decimal> dicSum, out int total)
        {
            // Returns every row of sqlStr numbered by orderStr, with the total and optional sums,
            // in a single batch on a connection of its own. An empty sqlStr or orderStr returns an
            // empty table with total 0, since ROW_NUMBER requires an ORDER BY. The result sets
            // arrive in order: the count, the numbered rows, then the sums.
            DataTable dtResult = new DataTable();
            total = 0;
            if (string.IsNullOrEmpty(sqlStr))
            {
                return dtResult;
            }
            if (orderStr == null || orderStr == string.Empty)
            {
                return dtResult;
            }

            StringBuilder strSql = new StringBuilder();
            // Sql分页查询语句
            strSql.Append("select count(*) from(");
            // sqlStr is embedded up to three times as a derived table. It must therefore be a
            // single SELECT valid in a FROM clause with unique column names, and cmdParms serve
            // every copy.
            strSql.Append(sqlStr);
            strSql.Append(") a ");
            strSql.Append("select * from (");
            strSql.Append("select row_number() over(order by ");
            strSql.Append(orderStr);
            strSql.Append(") as rownum,t.* ");
            // Each entry of arrUserFunctions is appended as an extra select expression after t.*,
            // for example "t.Qty * t.Price as Amount".
            if (arrUserFunctions != null && arrUserFunctions.Count > 0)
            {
                for (int i = 0; i < arrUserFunctions.Count; i++)
                {
                    strSql.Append("," + arrUserFunctions[i]);
                }

            }
            strSql.Append(" from(");
            strSql.Append(sqlStr);
            strSql.Append(") t) tb ");
            // For dicSum keys Qty and Amount this appends " sum(Qty) as Qty, sum(Amount) as
            // Amount," and the Remove below drops the final comma. Keys are inserted as written,
            // so they must be column names of sqlStr, and at least one key is needed.
            if (dicSum != null)
            {
                strSql.Append("select ");
                foreach (string key in dicSum.Keys)
                {
                    strSql.Append(" sum(" + key + ") as " + key + ",");
                }
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(" from (");
                strSql.Append(sqlStr);
                strSql.Append(") s ");
            }

            // The connection is built from _connectString, so SetSqlConn must have run earlier,
            // but _conn is not touched. A reader or transaction pending on _conn does not block
            // this query, and the using block disposes the connection afterwards.
            using (SqlConnection conn = new SqlConnection(DBHelper._connectString))
            {
                SqlCommand cmd = new SqlCommand(strSql.ToString(), conn);
                PrepareCommand(cmd, conn, null, strSql.ToString(), cmdParms);
                DataSet dsDataTable = new DataSet();
                try
                {
                    conn.Open();
                    new SqlDataAdapter(cmd).Fill(dsDataTable);
                    conn.Close();
                    // Tables[0] holds the count, Tables[1] the rows with the added rownum column,
                    // and Tables[2] the sums when dicSum was given. The sums are written back into
                    // dicSum under each column name, with NULL (no rows) stored as 0.
                    if (dsDataTable != null && dsDataTable.Tables.Count > 1)
                    {
                        dtResult = dsDataTable.Tables[1];
                        DataTable dtTotal = dsDataTable.Tables[0];
                        // 查询分页的总数量
                        if (!string.IsNullOrEmpty(dtTotal.Rows[0][0].ToString()))
                        {
                            total = Convert.ToInt32(dtTotal.Rows[0][0].ToString());
                        }
                        if (dicSum != null)
                        {
                            DataRow drSum = dsDataTable.Tables[2].Rows[0];
                            foreach (DataColumn dc in dsDataTable.Tables[2].Columns)
                            {
                                if (drSum[dc.ColumnName] == null || drSum[dc.ColumnName] == DBNull.Value)
                                {
                                    dicSum[dc.ColumnName] = 0;
                                }
                                else
                                {
                                    dicSum[dc.ColumnName] = Convert.ToDecimal(drSum[dc.ColumnName]);
                                }
                            }

                        }
                    }
                }
                catch (System.Exception ex)
                {
                    conn.Close();

                    throw ex;
                }
            }

            return dtResult;
        }

        /// <summary>
        /// 执行分页查询.
        /// </summary>
        /// <returns></returns>
        private static DataTable ExcutePagingDataTable(string sqlStr, ArrayList arrUserFunctions, SqlParameter[] cmdParms, string orderStr, int start, int limit,Dictionary<string, decimal> dicSum, out int total)
        {
            // Pages through sqlStr using a temporary table. The full result is copied with an
            // identity rownum starting at 1 in orderStr order; the batch then returns the row
            // count, the requested rows and optional sums, and drops the table. @start and @end
            // are start + 1 and start + limit, so start 20 with limit 10 returns rownum 21 to 30.
            // Unlike in GetAllDataTable, orderStr may be empty.
            DataTable dtResult = new DataTable();
            total = 0;
            if (string.IsNullOrEmpty(sqlStr))
            {
                return dtResult;
            }
            StringBuilder strSql = new StringBuilder();
            // A GUID in hex without dashes gives each call its own temp table name. The existence
            // checks before creation and at the end of the batch make sure the table is gone when
            // the batch completes.
            string desTableName = Guid.NewGuid().ToString().Replace("-", "");
            strSql.Append(" if object_id(N'tempdb.dbo.#tmpPagingDataTable" + desTableName + "',N'U') is not null ");
            strSql.Append(" drop table #tmpPagingDataTable" + desTableName);
            // Sql分页查询语句
            strSql.Append(" select identity(int ,1,1) as rownum,t.* into #tmpPagingDataTable" + desTableName);
            strSql.Append(" from(");
            strSql.Append(sqlStr);
            strSql.Append(" ) t ");
            if (!string.IsNullOrEmpty(orderStr))
            {
                strSql.Append(" order by " + orderStr);
            }
            strSql.Append(" select count(1) from #tmpPagingDataTable" + desTableName);
            strSql.Append(" select * ");
            if (arrUserFunctions != null && arrUserFunctions.Count > 0)
            {
                for (int i = 0; i < arrUserFunctions.Count; i++)
                {
                    strSql.Append("," + arrUserFunctions[i]);
                }

            }
            // The caller's parameters must not be named @start or @end, because both are added to
            // the same command below.
            strSql.Append(" from #tmpPagingDataTable" + desTableName + " where rownum between @start and @end ");
            if (dicSum != null)
            {
                strSql.Append(" select ");
                foreach (string key in dicSum.Keys)
                {
                    strSql.Append(" sum(" + key + ") as " + key + ",");
                }

                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(" from #tmpPagingDataTable" + desTableName);
            }
            strSql.Append(" if object_id(N'tempdb.dbo.#tmpPagingDataTable" + desTableName + "',N'U') is not null ");
            strSql.Append("  drop table #tmpPagingDataTable" + desTableName);

            // Runs on the shared _conn without opening it. If _conn is closed, the adapter's Fill
            // opens it and closes it again afterwards; if a reader is open on it, this fails.
            SqlCommand cmd = new SqlCommand(strSql.ToString(), _conn);
            PrepareCommand(cmd, _conn, null, strSql.ToString(), cmdParms);
            cmd.Parameters.Add(new SqlParameter("@start", start + 1));
            cmd.Parameters.Add(new SqlParameter("@end", start + limit));
            DataSet dsDataTable = new DataSet();
            try
            {
                new SqlDataAdapter(cmd).Fill(dsDataTable);
                // The result tables come back in the same order as in GetAllDataTable: count, page
                // rows, then the sums written back into dicSum.
                if (dsDataTable != null && dsDataTable.Tables.Count > 1)
                {
                    dtResult = dsDataTable.Tables[1];
                    DataTable dtTotal = dsDataTable.Tables[0];
                    // 查询分页的总数量
                    if (!string.IsNullOrEmpty(dtTotal.Rows[0][0].ToString()))
                    {
                        total = Convert.ToInt32(dtTotal.Rows[0][0].ToString());
                    }
                    if (dicSum != null)
                    {
                        DataRow drSum = dsDataTable.Tables[2].Rows[0];
                        foreach (DataColumn dc in dsDataTable.Tables[2].Columns)
                        {
                            if (drSum[dc.ColumnName] == null || drSum[dc.ColumnName] == DBNull.Value)
                            {
                                dicSum[dc.ColumnName] = 0;
                            }
                            else
                            {
                                dicSum[dc.ColumnName] = Convert.ToDecimal(drSum[dc.ColumnName]);
                            }
                        }

                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return dtResult;
        }

        /// <summary>
        /// 返回分页数据
        /// </summary>
        /// <param name="sqlStr">Sql语句</param>
        /// <param name="cmdParms">参数</param>
        /// <param name="OrderStr">排序字段</param>
        /// <param name="IndexPage">页数</param>
        /// <param name="PageSize">每页数量</param>
        /// <param name="dicSum">需要合计的字段及值</param>
        /// <param name="total">总数量</param>
        /// <returns>DataTable</returns>
        public static DataTable ExcutePagingTable(string sqlStr, SqlParameter[] cmdParms, string OrderStr, int IndexPage, int PageSize, Dictionary<string, decimal> dicSum, out int total)
        {
            // Pages by ROW_NUMBER without a temp table. IndexPage is 1-based and ROW_NUMBER is
            // shifted to start at 0, so IndexPage 3 with PageSize 20 selects ROW_NUMBER 40 to 59,
            // the third page. The count and the sums come back as one row in the second result
            // set, with the count in the _TOTAL column.
            string alisTotal = "_TOTAL";

            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM (");
            // OrderStr is prefixed with the alias a, so its first column must be a column of
            // sqlStr: "Name desc" becomes "a.Name desc". sqlStr is embedded twice, and both copies
            // share cmdParms.
            strSql.AppendFormat(" SELECT ROW_NUMBER() OVER (ORDER BY a.{0} )-1 AS [ROW_NUMBER],* FROM ({1}) AS a ", OrderStr, sqlStr);
            strSql.Append(") AS t");
            strSql.AppendFormat(" WHERE t.[ROW_NUMBER]  between {0} and {1}", IndexPage * PageSize - PageSize, IndexPage * PageSize - 1);

            strSql.AppendFormat("SELECT COUNT(1) as {0}", alisTotal);
            if (dicSum != null)
            {
                foreach (string key in dicSum.Keys)
                {
                    strSql.AppendFormat(",sum({0}) as {1}", key, key);
                }
            }
            strSql.AppendFormat(" FROM ({0}) as t ", sqlStr);

            // The three-argument GetDataSet takes the table name first. The page rows arrive as
            // Tables[0], and the count and sums as Tables[1].
            DataSet childSet = GetDataSet("TemTable", strSql.ToString(), cmdParms);
            DataTable dtResult = childSet.Tables[0];
            // The count is read by column name, so alisTotal must match the alias used in the
            // SELECT above.
            total = Convert.ToInt32(childSet.Tables[1].Rows[0][alisTotal]);
            if (dicSum != null)
            {
                DataRow drSum = childSet.Tables[1].Rows[0];
                // This loop visits every column of that row, including _TOTAL, so dicSum also
                // receives a _TOTAL entry equal to the row count.
                foreach (DataColumn dc in childSet.Tables[1].Columns)
                {
                    if (drSum[dc.ColumnName] == null || drSum[dc.ColumnName] == DBNull.Value)
                    {
                        dicSum[dc.ColumnName] = 0;
                    }
                    else
                    {
                        dicSum[dc.ColumnName] = Convert.ToDecimal(drSum[dc.ColumnName]);
                    }
                }
            }
            return dtResult;
        }

        /// <summary>
        /// 执行分页查询.
        /// </summary>
        /// <param name="tableStr"></param>
        /// <param name="whereStr"></param>
        /// <param name="fieldStr"></param>
        /// <param name="arrUserFunctions"></param>
        /// <param name="cmdParms"></param>
        /// <param name="orderStr"></param>
        /// <param name="pageIndex"></param>
        /// <param name="limit"></param>
        /// <param name="dicSum"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public static DataTable ExcutePagingDataTable(string tableStr, string whereStr, string fieldStr, ArrayList arrUserFunctions, SqlParameter[] cmdParms, string orderStr, int pageIndex, int limit, Dictionary<string, decimal> dicSum, out int total)
        {

            // whereStr is appended after "where 1 = 1", so it must be empty or begin with a
            // connector such as " and Status = @s". TOP pageIndex*limit copies only the rows up to
            // the end of the requested page. Example: pageIndex 3 with limit 20 copies the first
            // 60 rows and returns rownum 41 to 60.
            string sqlStr = @"select top " + (pageIndex * limit).ToString() + @" " + fieldStr + " from " + tableStr + " where 1 = 1 " + whereStr + " order by " + orderStr;
            // The count and the sums use this suffix, which carries the filter but no TOP, so
            // total and sums cover every matching row, not just the rows copied into the temp
            // table.
            string onlyTotalSql = @" from " + tableStr + " where 1 = 1 " + whereStr;
            DataTable dtResult = new DataTable();
            total = 0;
            if (string.IsNullOrEmpty(sqlStr))
            {
                return dtResult;
            }
            StringBuilder strSql = new StringBuilder();
            string desTableName = Guid.NewGuid().ToString().Replace("-", "");
            strSql.Append(" if object_id(N'tempdb.dbo.#tmpPagingDataTable" + desTableName + "',N'U') is not null ");
            strSql.Append(" drop table #tmpPagingDataTable" + desTableName);
            // Sql分页查询语句
            strSql.Append(" select identity(int ,1,1) as rownum,t.* into #tmpPagingDataTable" + desTableName);
            strSql.Append(" from(");
            strSql.Append(sqlStr);
            strSql.Append(" ) t ");
            strSql.Append(" select count(1) " + onlyTotalSql);
            strSql.Append(" select * ");
            if (arrUserFunctions != null && arrUserFunctions.Count > 0)
            {
                for (int i = 0; i < arrUserFunctions.Count; i++)
                {
                    strSql.Append("," + arrUserFunctions[i]);
                }

            }
            // Ordering the page by rownum returns its rows in orderStr order.
            strSql.Append(" from #tmpPagingDataTable" + desTableName + " where rownum between @start and @end order by rownum asc ");
            if (dicSum != null)
            {
                strSql.Append(" select ");
                foreach (string key in dicSum.Keys)
                {
                    strSql.Append(" sum(" + key + ") as " + key + ",");
                }

                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(onlyTotalSql);
            }
            strSql.Append(" if object_id(N'tempdb.dbo.#tmpPagingDataTable" + desTableName + "',N'U') is not null ");
            strSql.Append("  drop table #tmpPagingDataTable" + desTableName);

            SqlCommand cmd = new SqlCommand(strSql.ToString(), _conn);
            PrepareCommand(cmd, _conn, null, strSql.ToString(), cmdParms);
            // pageIndex is 1-based: pageIndex 1 with limit 20 gives @start 1 and @end 20.
            cmd.Parameters.Add(new SqlParameter("@start", (pageIndex - 1) * limit + 1));
            cmd.Parameters.Add(new SqlParameter("@end", pageIndex * limit));
            DataSet dsDataTable = new DataSet();
            try
            {
                // As in the private overload, Fill opens _conn if it is closed and closes it
                // again; an open reader on _conn makes this fail.
                new SqlDataAdapter(cmd).Fill(dsDataTable);
                if (dsDataTable != null && dsDataTable.Tables.Count > 1)
                {
                    dtResult = dsDataTable.Tables[1];
                    DataTable dtTotal = dsDataTable.Tables[0];
                    // 查询分页的总数量
                    if (!string.IsNullOrEmpty(dtTotal.Rows[0][0].ToString()))
                    {
                        total = Convert.ToInt32(dtTotal.Rows[0][0].ToString());
                    }
                    if (dicSum != null)
                    {
                        DataRow drSum = dsDataTable.Tables[2].Rows[0];
                        foreach (DataColumn dc in dsDataTable.Tables[2].Columns)
                        {
                            if (drSum[dc.ColumnName] == null || drSum[dc.ColumnName] == DBNull.Value)
                            {
                                dicSum[dc.ColumnName] = 0;
                            }
                            else
                            {
                                dicSum[dc.ColumnName] = Convert.ToDecimal(drSum[dc.ColumnName]);
                            }
                        }

                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return dtResult;
        }

        #endregion

        /// <summary>
        /// 链接销毁放置文件泄漏
        /// </summary>
        public static void Dispose()
        {
            // Closes only the main connection and ignores any error; _backConn is closed
            // separately through CloseBackSqlConn. A later query method reopens _conn, because the
            // object itself is kept.
            try
            {
                CloseSqlConn();
            }
            catch
            { }
        }

        /// <summary>
        /// 得到当前会话的spid
        /// </summary>
        /// <returns></returns>
        public static int GetSpid()
        {
            // Returns the server session id of the shared connection. With Pooling=False the
            // session lasts only while _conn stays open. After _conn was closed, for example by a
            // reader with CloseConnection or by Dispose, the reopen here starts a new session that
            // may have a different id. Returns -1 only when the query yields no value.
            try
            {
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                SqlCommand cmd = new SqlCommand("select @@spid as ID", _conn);
                object result = cmd.ExecuteScalar();
                if (result == null || result.ToString() == string.Empty)
                {
                    return -1;
                }
                return Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
