/*
 * Exercises Focus.Control.DataGrid and DropDownTreeList against the shared database. A grid of
 * user groups, two rows per page with one groupname text box per row, checks paging, sorting and
 * reading edited cells. A small section tree checks that children nest under their parents and
 * that the given value is selected.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.DataBase;
using Xunit;

namespace Focus.Tests
{
    [Collection("StandIn")]
    public class ControlTests
    {
        private const string GroupSql = "SELECT [groupid],[groupname],[parentid] FROM [fnt_usergroups]";

        /// <summary>每行一个 ID 为 groupname 的文本框</summary>
        private class TextBoxTemplate : ITemplate
        {
            public void InstantiateIn(System.Web.UI.Control container)
            {
                System.Web.UI.WebControls.TextBox tb = new System.Web.UI.WebControls.TextBox { ID = "groupname" };
                // The text is set only during DataBinding from the row's DataItem, so the box is
                // empty until the grid binds.
                tb.DataBinding += (s, e) => tb.Text = DataBinder.Eval(((DataGridItem)tb.NamingContainer).DataItem, "groupname").ToString();
                container.Controls.Add(tb);
            }
        }

        private static Focus.Control.DataGrid NewGrid()
        {
            // A page size of 2 with groupid as the key means Keys returns the ids of the current
            // page only.
            Focus.Control.DataGrid grid = new Focus.Control.DataGrid { ID = "DataGrid1", DataKeyField = "groupid", PageSize = 2 };
            grid.Columns.Add(new TemplateColumn { ItemTemplate = new TextBoxTemplate() });
            return grid;
        }

        private static List<int> Keys(Focus.Control.DataGrid grid)
        {
            return grid.GetKeyIDArray().Cast<object>().Select(k => System.Convert.ToInt32(k)).ToList();
        }

        [Fact]
        public void BindDataPagesAndSortsTheQuery()
        {
            // The expected order is computed in memory: all group ids, descending.
            List<int> all = DbHelper.ExecuteDataset(GroupSql).Tables[0].Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r[0])).OrderByDescending(i => i).ToList();
            Focus.Control.DataGrid grid = NewGrid();
            grid.BindData(GroupSql);
            Assert.Equal(2, grid.Items.Count);

            grid.Sort = "groupid";
            grid.Sort = "groupid";   //再点一次为降序
            // After two sorts on groupid, page 0 must equal the first two ids of the descending
            // list.
            Assert.Equal(all.Take(2), Keys(grid));

            grid.LoadCurrentPageIndex(1);
            Assert.Equal(all.Skip(2).Take(2), Keys(grid));

            grid.LoadCurrentPageIndex(99);   //超出时停在末页
            // The expected last page starts at (count - 1) / 2 * 2. With five groups that is 4,
            // leaving only all[4]; with six it is also 4, giving all[4] and all[5].
            Assert.Equal(all.Skip((all.Count - 1) / 2 * 2), Keys(grid));
        }

        [Fact]
        public void GetControlValueReturnsTheEditedCell()
        {
            Focus.Control.DataGrid grid = NewGrid();
            grid.BindData(GroupSql);
            string first = grid.GetControlValue(0, "groupname");
            Assert.NotEqual("", first);

            //回发时框架把提交的值装入文本框
            IPostBackDataHandler box = (IPostBackDataHandler)grid.Items[1].FindControl("groupname");
            // Loads a posted value keyed by the box's UniqueID into row 1 only.
            box.LoadPostData(((System.Web.UI.Control)box).UniqueID, new NameValueCollection { { ((System.Web.UI.Control)box).UniqueID, "已编辑" } });

            Assert.Equal("已编辑", grid.GetControlValue(1, "groupname"));
            // Row 0 must keep its bound value, so the edit reached only row 1.
            Assert.Equal(first, grid.GetControlValue(0, "groupname"));
        }

        [Fact]
        public void BuildTreeNestsSectionsUnderTheirParents()
        {
            // Builds the chain T甲 → T乙 → T丙 plus T丁 at the root. The displayorder values make the
            // query return T丙, T乙, T甲, T丁, the reverse of the nesting, so BuildTree must place
            // children regardless of row order.
            DbHelper.ExecuteNonQuery(CommandType.Text, "INSERT INTO [fnt_sorts] ([parentid],[sortname],[displayorder]) VALUES (0,'T甲',3)");
            string a = DbHelper.ExecuteScalar(CommandType.Text, "SELECT [id] FROM [fnt_sorts] WHERE [sortname]='T甲'").ToString();
            DbHelper.ExecuteNonQuery(CommandType.Text, "INSERT INTO [fnt_sorts] ([parentid],[sortname],[displayorder]) VALUES (" + a + ",'T乙',2)");
            string b = DbHelper.ExecuteScalar(CommandType.Text, "SELECT [id] FROM [fnt_sorts] WHERE [sortname]='T乙'").ToString();
            DbHelper.ExecuteNonQuery(CommandType.Text, "INSERT INTO [fnt_sorts] ([parentid],[sortname],[displayorder]) VALUES (" + b + ",'T丙',1)");
            DbHelper.ExecuteNonQuery(CommandType.Text, "INSERT INTO [fnt_sorts] ([parentid],[sortname],[displayorder]) VALUES (0,'T丁',4)");

            Focus.Control.DropDownTreeList tree = new Focus.Control.DropDownTreeList();
            // b is passed as the value to select. The root label becomes the first item, with
            // value "0".
            tree.BuildTree("SELECT [id],[sortname],[parentid] FROM [fnt_sorts] WHERE [sortname] LIKE 'T%' ORDER BY [displayorder] ASC", b, "├根目录");

            // Each nesting level adds one │ before ├. T丁 comes after the whole T甲 subtree because
            // it is a root-level section.
            Assert.Equal(new[] { "├根目录", "│├T甲", "││├T乙", "│││├T丙", "│├T丁" }, tree.Items.Cast<ListItem>().Select(i => i.Text));
            Assert.Equal("0", tree.Items[0].Value);
            Assert.Equal(a, tree.Items[1].Value);
            Assert.Equal(b, tree.SelectedValue);
        }
    }
}
