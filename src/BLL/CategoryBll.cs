/*
 * Passes a tenant's category lookup straight through to the data-access object exposed as
 * GConn.LocalDal.
 */
using System.Collections.Generic;
using LabelDesigner.DAL;
using LabelDesigner.Infrastructure;
using LabelDesigner.Model;

namespace LabelDesigner.BLL
{
	public class CategoryBll
	{
		public List<Category> GetCategories(long tenantId)
		{
			return GConn.LocalDal.GetCategories(tenantId);
		}
	}
}
