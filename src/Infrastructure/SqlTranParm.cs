/*
 * Carries one SQL statement, its parameters and an EffentNextType value as public fields, set
 * through a constructor or assigned directly after the parameterless one. A member-free attribute
 * sits alongside and carries meaning only by being applied.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// SQL事务参数
    /// </summary>
    public class SqlTranParm
    {
        /// <summary>
        /// SQL命令文本
        /// </summary>
        public string CommandText;
        /// <summary>
        /// SQL参数数组
        /// </summary>
        public DbParameter[] Parameters;
        /// <summary>
        /// 数据影响类型
        /// </summary>
        public EffentNextType EffentNextType;

        /// <summary>
        /// 构造SQL 的传递参数（使用 SqlParameter）
        /// </summary>
        public SqlTranParm(string sqlText, SqlParameter[] para)
        {
            // This overload leaves EffentNextType at its zero default.
            this.CommandText = sqlText;
            // The SqlParameter[] is stored as a DbParameter[] through array covariance, so later
            // writing any other DbParameter subtype into Parameters throws
            // ArrayTypeMismatchException.
            this.Parameters = para;
        }

        public SqlTranParm(string sqlText, SqlParameter[] para, EffentNextType type)
        {
            this.CommandText = sqlText;
            this.Parameters = para;
            this.EffentNextType = type;
        }

        /// <summary>
        /// Leaves CommandText and Parameters null until assigned.
        /// </summary>
        public SqlTranParm()
        {
        }
    }

    /// <summary>
    /// 指示该值在数据库中为 Char 类型
    /// </summary>
    public class IsCharValueAttribute : System.Attribute
    {
        public IsCharValueAttribute()
        {
        }
    }
}
