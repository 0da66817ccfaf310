/*
 * Reads and writes per-tenant settings through GConn.LocalDal, and builds the default label name
 * accessors on top of them using the fixed key "TemplateName".
 */
using System.Data.SqlClient;
using LabelDesigner.DAL;
using LabelDesigner.Infrastructure;
using LabelDesigner.Model;

namespace LabelDesigner.BLL
{
    public class SettingBll
    {
        public object GetSettingValue(long tenantId, string key)
        {
            return GConn.LocalDal.GetSettingValue(tenantId, key);
        }

        public bool SaveSettingValue(long tenantId, string key, string value)
        {
            return GConn.LocalDal.SaveSettingValue(tenantId, key, value);
        }

        public string GetDefaultLabelName(long tenantId)
        {
            // A missing setting comes back null and is turned into an empty string, so it reads as
            // "" rather than null.
            return (GetSettingValue(tenantId, "TemplateName") ?? "").ToString();
        }

        public bool SaveDefaultLabelName(long tenantId, string lableName)
        {
            return SaveSettingValue(tenantId, "TemplateName", lableName);
        }
    }
}
