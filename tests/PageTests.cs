/*
 * Drives Default.aspx over HTTP at a fixed local address: a first GET, postbacks that replay the
 * page's hidden fields along with one chosen form value, and a JSON call to its page method. The
 * helpers read the grid's state out of the returned HTML with regular expressions. The tests cover
 * six blank rows at first, a choice kept across a postback, three rows after Fetch Data, and
 * subtypes returned as JSON under d.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace TestUltraWebGridDropDowns.Tests
{
    // The page, its postbacks and its page method through Default.aspx as start.sh serves it.
    public class PageTests
    {
        private const string Url = "http://127.0.0.1:8080/Default.aspx";

        private static string PostBack(string page, string name, string value)
        {
            var form = new NameValueCollection { { name, value } };
            // Copying the hidden fields back carries the view state, so the grid reloads its rows
            // and lists; only inputs written with type, name, id and value in that order are
            // matched.
            foreach (Match hidden in Regex.Matches(page, "type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\""))
                form.Add(hidden.Groups[1].Value, hidden.Groups[2].Value);
            return Encoding.UTF8.GetString(new WebClient().UploadValues(Url, form));
        }

        // A cell's drop-down as "value=text" per option, the selected one marked with a star.
        private static string[] Options(string page, int row, int column)
        {
            var select = Regex.Match(page, "name=\"UltraWebGrid1\\$r" + row + "c" + column + "\">(.*?)</select>").Groups[1].Value;
            return Regex.Matches(select, "value=\"([^\"]*)\"( selected)?>([^<]*)<").Cast<Match>()
                .Select(m => WebUtility.HtmlDecode((m.Groups[2].Success ? "*" : "") + m.Groups[1].Value + "=" + m.Groups[3].Value)).ToArray();
        }

        private static int Rows(string page)
        {
            // Counts the fields named for column 0, one per row while the grid renders editable
            // cells.
            return Regex.Matches(page, "name=\"UltraWebGrid1\\$r\\d+c0\"").Count;
        }

        private static readonly string[] Customers = { "1=Acme Ltd", "2=Bloggs & Sons", "3=Carter Estates" };
        private static readonly string[] WorkTypes = { "1=Plumbing", "2=Electrical", "3=Surveying" };

        [Fact]
        public void FirstRequestShowsSixBlankRowsWithTheLists()
        {
            var page = new WebClient().DownloadString(Url);
            Assert.Equal(6, Rows(page));
            // "*=" is the selected blank option that is added when a cell's empty value matches no
            // list item.
            Assert.Equal(new[] { "*=" }.Concat(Customers), Options(page, 5, 0));
            Assert.Equal(new[] { "*=" }.Concat(WorkTypes), Options(page, 5, 1));
            Assert.Contains("name=\"btnFetchData\" value=\"Fetch Data\"", page);
        }

        [Fact]
        public void PostBackKeepsRowsListsAndChoices()
        {
            // Posting 2 for row 4's customer cell leaves option 2 selected after the round trip,
            // while the work-type cell beside it stays blank.
            var page = PostBack(new WebClient().DownloadString(Url), "UltraWebGrid1$r4c0", "2");
            Assert.Equal(6, Rows(page));
            Assert.Equal(new[] { "1=Acme Ltd", "*2=Bloggs & Sons", "3=Carter Estates" }, Options(page, 4, 0));
            Assert.Equal(new[] { "*=" }.Concat(WorkTypes), Options(page, 4, 1));
        }

        [Fact]
        public void FetchDataShowsTheWorkInProgress()
        {
            var page = PostBack(new WebClient().DownloadString(Url), "btnFetchData", "Fetch Data");
            Assert.Equal(3, Rows(page));
            // Fetched cells hold names rather than ids, so each matches no list value and shows as
            // an extra selected first option ahead of the list.
            Assert.Equal(new[] { "*Bloggs & Sons=Bloggs & Sons" }.Concat(Customers), Options(page, 2, 0));
            Assert.Equal(new[] { "*Plumbing=Plumbing" }.Concat(WorkTypes), Options(page, 2, 1));
            Assert.Equal(new[] { "*Leak repair=Leak repair" }, Options(page, 2, 2));
        }

        [Fact]
        public void GetSubWorkTypesGivesTheSubtypesOfAType()
        {
            var client = new WebClient { Encoding = Encoding.UTF8 };
            client.Headers["Content-Type"] = "application/json; charset=utf-8";
            Assert.Equal("{\"d\":[{\"SubWorkTypeId\":3,\"WorkTypeId\":2,\"SubWorkName\":\"Rewiring\"},"
                + "{\"SubWorkTypeId\":4,\"WorkTypeId\":2,\"SubWorkName\":\"Socket fitting\"}]}",
                client.UploadString(Url + "/GetSubWorkTypes", "{\"workType\":2}"));
            client.Headers["Content-Type"] = "application/json; charset=utf-8";
            // Work type 3 has no subtypes, so the list under d is empty.
            Assert.Equal("{\"d\":[]}", client.UploadString(Url + "/GetSubWorkTypes", "{\"workType\":3}"));
        }
    }
}
