/*
 * Checks item search for tenant 1: which fields a filter matches, zero-based paging ordered by
 * code, and the "1," and "|" markers. It also checks that SelfCode is filled only while the shared
 * user context says so.
 */
using System.Collections.Generic;
using System.Linq;
using LabelDesigner.BLL;
using LabelDesigner.Infrastructure;
using LabelDesigner.Model;
using Xunit;

namespace LabelDesigner.Tests
{
    public class SearchTests : LocalDbTest
    {
        /// <summary>
        /// Wraps the ref flag as out, always for tenant 1.
        /// </summary>
        private List<string> Search(string filter, int pageIndex, int pageSize, out bool hasNextPage)
        {
            hasNextPage = false;
            List<Item> items = new ItemBll().GetItemQureyData(1, filter, pageIndex, pageSize, ref hasNextPage);
            return items.Select(i => i.Code).ToList();
        }

        private List<string> Search(string filter)
        {
            return Search(filter, 0, 20, out bool _);
        }

        [Theory]
        [InlineData("cola")]
        [InlineData("A10")]
        [InlineData("kl")]
        [InlineData("690123")]
        public void Filter_MatchesNameCodeMnemonicOrMultcode(string filter)
        {
            AddItem(1, 1, "A100", "Cola", "KL");
            AddItem(1, 2, "B200", "Bread", "MB");
            AddItem(2, 3, "A101", "Cola", "KL");
            Db.ExecuteSql("INSERT INTO ItemMultcodes(TenantId,ItemId,Code) VALUES({0},{1},{2})", 1L, 1L, "6901234");

            Assert.Equal(new[] { "A100" }, Search(filter));
        }

        [Fact]
        public void Search_PagesByCode()
        {
            for (int i = 1; i <= 5; i++)
            {
                AddItem(1, i, "C" + i, "Item " + i);
            }

            // Five items with pages of 2: page 1 holds C3 and C4 with more to come, and page 2
            // holds only C5.
            Assert.Equal(new[] { "C3", "C4" }, Search("", 1, 2, out bool hasNextPage));
            Assert.True(hasNextPage);
            Assert.Equal(new[] { "C5" }, Search("", 2, 2, out hasNextPage));
            Assert.False(hasNextPage);
            Assert.Equal(new[] { "C3", "C4" }, Search("Item", 1, 2, out hasNextPage));
            Assert.True(hasNextPage);
        }

        [Fact]
        public void PluMarker_MatchesTheCodeExactly()
        {
            AddItem(1, 1, "2001", "Apple");
            AddItem(1, 2, "20011", "Pear");

            // "1," before a code asks for that code exactly, so 20011 drops out; without it both
            // codes match.
            Assert.Equal(new[] { "2001" }, Search("1,2001"));
            Assert.Equal(new[] { "2001", "20011" }, Search("2001"));
        }

        [Fact]
        public void WordIndexMarker_KeepsItemsOfThatFirstWord()
        {
            AddItem(1, 1, "A100", "Cola", "KL", "K");
            AddItem(1, 2, "A200", "Coffee", "KF", "K");
            AddItem(1, 3, "A300", "Cocoa", "KK", "C");
            AddItem(1, 4, "A400", "Ketchup", "FQ", "K");
            AddItem(2, 5, "A500", "Cola", "KL", "K");
            Db.ExecuteSql("INSERT INTO ItemMultcodes(TenantId,ItemId,Code) VALUES({0},{1},{2})", 1L, 4L, "co-4");

            // "|K" keeps items whose first word is K. With "co", Cocoa is dropped for its first
            // word C, and Ketchup matches through its multcode co-4.
            Assert.Equal(new[] { "A100", "A200", "A400" }, Search("|K"));
            Assert.Equal(new[] { "A100", "A200", "A400" }, Search("co|K"));
            Assert.Equal(new[] { "A100" }, Search("cola|K"));
        }

        [Fact]
        public void SelfCode_IsFilledOnlyWhenTheContextHasSelfCodes()
        {
            AddItem(1, 1, "A100", "Cola", selfCode: "S1");
            bool hasNextPage = false;

            // LocalDbTest resets HasSelfCode to false, so SelfCode stays null until the flag is
            // set.
            Assert.Null(new ItemBll().GetItemQureyData(1, "", 0, 20, ref hasNextPage).Single().SelfCode);
            LabelXUserContext.Current.HasSelfCode = true;
            Assert.Equal("S1", new ItemBll().GetItemQureyData(1, "", 0, 20, ref hasNextPage).Single().SelfCode);
        }
    }
}
