/*
 * Checks that the default template name is stored once per tenant and read back. It also checks
 * that WithSqliteTrans commits work done in its action and rolls it back when the action throws.
 * Assertions read the table through the test's own connection.
 */
using System;
using LabelDesigner.BLL;
using LabelDesigner.Infrastructure;
using Xunit;

namespace LabelDesigner.Tests
{
    public class SettingTransactionTests : LocalDbTest
    {
        private readonly SettingBll _settings = new SettingBll();

        [Fact]
        public void DefaultLabelName_IsEmptyUntilSavedThenOverwrittenPerTenant()
        {
            // Before any save the name reads as an empty string, not null.
            Assert.Equal("", _settings.GetDefaultLabelName(1));

            Assert.True(_settings.SaveDefaultLabelName(1, "Shelf"));
            Assert.True(_settings.SaveDefaultLabelName(1, "Price"));
            _settings.SaveDefaultLabelName(2, "Other");

            Assert.Equal("Price", _settings.GetDefaultLabelName(1));
            Assert.Equal("Other", _settings.GetDefaultLabelName(2));
            // Two saves for tenant 1 still leave one row, so the second overwrote the first. The
            // count comes back as a long.
            Assert.Equal(1L, Db.GetSingle("SELECT count(*) FROM SysParms WHERE TenantId = {0}", 1L));
        }

        [Fact]
        public void WithSqliteTrans_CommitsWhenTheActionReturns()
        {
            // The save runs inside the transaction and is visible once the action returns.
            GConn.LocalDal.WithSqliteTrans(tran => _settings.SaveDefaultLabelName(1, "Shelf"));

            Assert.Equal("Shelf", _settings.GetDefaultLabelName(1));
        }

        [Fact]
        public void WithSqliteTrans_RollsBackAndRethrowsWhenTheActionThrows()
        {
            // The action's exception is expected to reach the caller unchanged, and the save
            // inside it is undone.
            Exception thrown = Assert.Throws<InvalidOperationException>(() => GConn.LocalDal.WithSqliteTrans(tran =>
            {
                _settings.SaveDefaultLabelName(1, "Shelf");
                throw new InvalidOperationException("stop");
            }));

            Assert.Equal("stop", thrown.Message);
            Assert.Equal("", _settings.GetDefaultLabelName(1));
        }
    }
}
