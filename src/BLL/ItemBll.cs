/*
 * Forwards item lookups for a tenant to GConn.LocalDal unchanged, including the paged search,
 * whose hasNextPage flag is set by the data layer and passed back through ref.
 */
using System.Collections.Generic;
using LabelDesigner.DAL;
using LabelDesigner.Infrastructure;
using LabelDesigner.Model;

namespace LabelDesigner.BLL
{
	public class ItemBll
	{

        public List<Item> GetItems(long tenantId)
        {
            return GConn.LocalDal.GetItems(tenantId);
        }
        
        public List<Item> GetItemQureyData(long tenantId,string strfilter, int pageIndex,int pageSize, ref bool hasNextPage)
        {
            return GConn.LocalDal.GetItemQureyData(tenantId, strfilter, pageIndex, pageSize, ref hasNextPage);
        }

	}
}
