/*
 * Prints one tenant's categories, items, first search page of up to 20 items and default template
 * name from a local database file. The file is opened, and its tables created when absent, through
 * GConn before any business object runs. When a fourth argument is given, it is saved as the
 * default template before the name is read back, so the printed name is the new one.
 */
using System;
using LabelDesigner.BLL;
using LabelDesigner.Infrastructure;
using LabelDesigner.Model;

namespace LabelDesigner.Example
{
    /// <summary>
    /// Prints a tenant's categories, items, first search page and default template name from a
    /// local database file.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // Needs at least the file, tenant and filter; otherwise it prints usage and returns 2.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- DB_FILE TENANT_ID FILTER [TEMPLATE_NAME]");
                return 2;
            }
            // The tenant is parsed before the database is opened, so a non-numeric id throws
            // without creating a file.
            long tenantId = long.Parse(args[1]);
            GConn.SetLocalConn(args[0]);

            Console.WriteLine("Categories:");
            foreach (Category category in new CategoryBll().GetCategories(tenantId))
            {
                Console.WriteLine("  {0} {1} {2}", category.Id, category.Code, category.Name);
            }

            Console.WriteLine("Items:");
            foreach (Item item in new ItemBll().GetItems(tenantId))
            {
                Console.WriteLine("  {0} {1} {2} {3}", item.Code, item.Name, item.SalePrice, item.VipPrice);
            }

            // GetItemQureyData sets this through ref to tell whether a page follows the one
            // returned.
            bool hasNextPage = false;
            Console.WriteLine("Search \"{0}\", first page:", args[2]);
            // Page index 0 is the first page, of size 20.
            foreach (Item item in new ItemBll().GetItemQureyData(tenantId, args[2], 0, 20, ref hasNextPage))
            {
                Console.WriteLine("  {0} {1} {2}", item.Code, item.Name, item.SalePrice);
            }
            Console.WriteLine("hasNextPage: {0}", hasNextPage);

            SettingBll settings = new SettingBll();
            if (args.Length > 3)
            {
                settings.SaveDefaultLabelName(tenantId, args[3]);
            }
            Console.WriteLine("Default template: \"{0}\"", settings.GetDefaultLabelName(tenantId));
            return 0;
        }
    }
}
