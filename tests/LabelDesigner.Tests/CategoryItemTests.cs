/*
 * Checks that category and item lists are kept to one tenant. It puts rows in through the test's
 * own SqliteHelper on the same file that GConn opened.
 */
using LabelDesigner.BLL;
using LabelDesigner.Model;
using Xunit;

namespace LabelDesigner.Tests
{
    public class CategoryItemTests : LocalDbTest
    {
        [Fact]
        public void GetCategories_ReturnsOnlyTheTenantsRows()
        {
            Db.ExecuteSql("INSERT INTO Categories(TenantId,Id,Code,Name) VALUES({0},{1},{2},{3})", 1L, 7L, "C07", "Drinks");
            Db.ExecuteSql("INSERT INTO Categories(TenantId,Id,Code,Name) VALUES({0},{1},{2},{3})", 2L, 8L, "C08", "Bread");

            // Tenant 2's row is inserted too, so a single result shows the tenant filter.
            Category category = Assert.Single(new CategoryBll().GetCategories(1));

            Assert.Equal(7, category.Id);
            Assert.Equal("C07", category.Code);
            Assert.Equal("Drinks", category.Name);
        }

        [Fact]
        public void GetItems_LeavesOutCode99999999AndOtherTenants()
        {
            AddItem(1, 1, "A100", "Cola");
            // An item with code 99999999 is expected to be left out of the list.
            AddItem(1, 2, "99999999", "Open price");
            AddItem(2, 3, "B200", "Bread");

            Item item = Assert.Single(new ItemBll().GetItems(1));

            Assert.Equal("A100", item.Code);
            // 9.9 and 8.5 are the prices AddItem writes for every item.
            Assert.Equal(9.9m, item.SalePrice);
            Assert.Equal(8.5m, item.VipPrice);
        }
    }
}
