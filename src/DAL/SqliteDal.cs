/*
 * Runs the tenant-scoped SQLite queries behind the business classes through the SqliteHelper given
 * to the constructor: categories, items, paged item search and 'LabelPrint' settings. Category and
 * item lists format the tenant id into the SQL text, while settings and the search hand their
 * values to the helper against {n} placeholders. The search strips a word-index suffix and a
 * fresh-number prefix from the filter, then pages by fetching one extra row.
 */
using System.Collections.Generic;
using LabelDesigner.Model;
using LabelDesigner.Infrastructure;
using System.Data.SQLite;
using System.Data;
using System;
using System.Linq;

namespace LabelDesigner.DAL
{
    public class SqliteDal
    {
        SqliteHelper _sqlHelper;

        #region SetList

        public List<Category> GetCategories(long tenantId)
        {
            const string strSql = "select * from Categories where  TenantId = {0}";
            return _sqlHelper.GetList<Category>(string.Format(strSql, tenantId)).ToList();
        }

        #endregion SetList

        #region Config

        public object GetSettingValue(long tenantId, string key)
        {
            const string strSql = "SELECT KeyValue FROM SysParms WHERE Type = 'LabelPrint' AND KeyId = {0} AND TenantId = {1}";
            // Arguments follow placeholder order: key fills {0} (KeyId) and tenantId fills {1}
            // (TenantId).
            return _sqlHelper.GetSingle(strSql, new object[] { key, tenantId });
        }

        public bool SaveSettingValue(long tenantId, string key, string value)
        {

            // Inserts only when no 'LabelPrint' row exists yet for this tenant and key; here {0}
            // is tenantId, {1} key, {2} value.
            const string addSql = @"INSERT INTO SysParms(TenantId,KeyId,KeyValue,Type)
                            SELECT {0},{1},{2},'LabelPrint'
                            WHERE NOT EXISTS(SELECT 1 FROM SysParms WHERE TenantId = {0} AND KeyId = {1} AND Type = 'LabelPrint')";

            int rows = _sqlHelper.ExecuteSql(addSql, new object[] { tenantId, key, value });


            // Runs every time after the insert, with a different argument order: {0} key, {1}
            // tenantId, {2} value.
            const string updateSql = "UPDATE SysParms SET KeyValue = {2}  WHERE Type = 'LabelPrint' AND KeyId = {0} AND TenantId = {1}";
            rows += _sqlHelper.ExecuteSql(updateSql, new object[] { key, tenantId, value });

            // True when either statement reported affected rows; for a new key the insert adds the
            // row and the update then writes the same value into it.
            return rows > 0;
        }

        #endregion

        #region 商品

        public List<Item> GetItems(long tenantId)//加载商品
        {
            // Leaves out rows whose Code is '99999999'.
            const string strSql = "select * from Items where Code <> '99999999' and TenantId = {0}";
            return _sqlHelper.GetList<Item>(string.Format(strSql, tenantId)).ToList();
        }

        /// <summary>
        /// Text after '|' becomes a FirstWord condition, and text before ',' is a fresh number that
        /// turns off added wildcards: "P01,abc|X" gives word index "X", fresh number "P01" and
        /// pattern "abc", while plain "abc" becomes "%abc%" against code, name, mnemonic and
        /// ItemMultcodes codes.
        /// </summary>
        public List<Item> GetItemQureyData(long tenantId, string strfilter, int pageIndex, int pageSize, ref bool hasNextPage)
        {
            // 是否帅选字头
            var wordindex = GetWordIndex(ref strfilter);
            // 取生鲜编号
            var pluFreshNo = GetPluFreshNo(ref strfilter);
            string selfCode = "";
            // Adds the SelfCode column to both halves of the union only when the current user
            // context has self codes.
            if (LabelXUserContext.Current.HasSelfCode)
                selfCode = "a.SelfCode,";
            // With a word index, the FirstWord condition is inserted at the {1} slot of both halves.
            string firstWord = wordindex.Length > 0 ? " and a.FirstWord = {2}" : "";

            // {{0}} and {{1}} survive this Format as {0} and {1}, ready for the tenant and filter
            // arguments passed to GetList; {2} is the word index.
            string strSql = string.Format(@"select distinct * from ( select  a.Id,a.Code,a.Name,a.Specification,a.UnitName,a.SalePrice,a.VipPrice,a.MinPrice,a.DeductType,{0}a.DeductValue,a.IsDiscount,a.ShortName,a.Mnemonic,a.PurcPrice,a.PackFactor,a.UnitId,a.Status,a.IsStock,a.MeasureFlag from ItemMultcodes b  left join (select * from Items where TenantId = {{0}} ) a on b.ItemId = a.Id and b.TenantId=a.TenantId  where b.TenantId = {{0}} and b.Code Like {{1}}{1}  union select  a.Id,a.Code,a.Name,a.Specification,a.UnitName,a.SalePrice,a.VipPrice,a.MinPrice,a.DeductType,{0}a.DeductValue,a.IsDiscount,a.ShortName,a.Mnemonic,a.PurcPrice,a.PackFactor,a.UnitId,a.Status,a.IsStock,a.MeasureFlag from Items a where a.TenantId = {{0}}  and (a.Code Like {{1}} or a.Name Like {{1}} or a.Mnemonic Like {{1}}){1} ) a order by a.Code asc", selfCode, firstWord);

            // Appended after the main Format, so its placeholders are filled separately with fetch
            // size and row offset.
            const string pageStr = " limit {0} offset {1}";

            // 生鲜条码传输过来，不能模糊检索
            if (pluFreshNo.Length <= 0)
                strfilter = "%" + strfilter.Trim() + "%";

            List<Item> items;
            // The word index is passed as a third argument only when the FirstWord condition,
            // which references {2}, is in the query.
            if (wordindex.Length > 0)
            {
                items = _sqlHelper.GetList<Item>(strSql + string.Format(pageStr, pageSize + 1, pageIndex * pageSize), tenantId, strfilter.Trim(), wordindex);
            }
            else
            {
                items = _sqlHelper.GetList<Item>(strSql + string.Format(pageStr, pageSize + 1, pageIndex * pageSize), tenantId, strfilter.Trim());
            }

            // One row beyond pageSize is requested to detect a further page: pageIndex 2, pageSize
            // 20 gives limit 21 offset 40, and if 21 rows return, hasNextPage is set and the 21st
            // row is dropped.
            if (items.Count > pageSize)
            {
                hasNextPage = true;
                items.RemoveAt(items.Count - 1);
            }
            else
            {
                hasNextPage = false;
            }

            return items;
        }

        /// <summary>
        /// Returns the part after '|' and writes the part before it back to str; without '|' str is
        /// unchanged and "" is returned.
        /// </summary>
        private string GetWordIndex(ref string str)
        {
            if (string.IsNullOrEmpty(str))
                return "";

            string indexstr = "";
            // 字头标示
            if(str.IndexOf('|') >= 0)
            {
                string[] strs = str.Split('|');
                if(strs.Length > 1) {
                    indexstr = strs[1];
                }
                str = strs[0];
            }

            return indexstr;
        }

        // 生鲜编号
        private string GetPluFreshNo(ref string str)
        {
            if (string.IsNullOrEmpty(str))
                return "";

            string freshNo = "";
            // 有开始标示
            if (str.IndexOf(',') >= 0)
            {
                string[] strs = str.Split(',');
                if (strs.Length > 1)
                {
                    str = strs[1];
                }
                freshNo = strs[0];
            }

            return freshNo;
        }

        #endregion 商品

        public SqliteDal(SqliteHelper sqlHelper)
        {
            _sqlHelper = sqlHelper;
        }

        internal SqliteHelper GetDbHelper() { return _sqlHelper; }

        /// <summary>
        /// Starts a transaction on the helper and leaves commit, rollback and disposal to the
        /// caller.
        /// </summary>
        public IDbTransaction BeginSaleTrans()
        {
            return _sqlHelper.BeginSQLTrans();
        }

        public delegate void ExecuteSqlAction(SQLiteTransaction tran);

        /// <summary>
        /// Commits only if the action returns normally; any exception rolls the transaction back
        /// and is rethrown to the caller.
        /// </summary>
        public void WithSqliteTrans(ExecuteSqlAction action)
        {
            using (SQLiteTransaction tran = _sqlHelper.BeginSQLTrans())
            {
                try
                {
                    action(tran);
                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
                finally
                {
                    tran.Dispose();
                }
            }
        }
    }
}
