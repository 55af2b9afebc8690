/*
 * Appends one option per row of a query run through DbHelper, then can preselect an option by its
 * value. Calling AddTableData again adds the new rows after the existing items without clearing
 * them.
 */
namespace Focus.Control
{
    using System.Data;
    using System.Web.UI.WebControls;
    using Focus.DataBase;

    /// <summary>
    /// 后台下拉列表
    /// </summary>
    public class DropDownList : System.Web.UI.WebControls.DropDownList
    {
        /// <summary>
        /// 执行 SQL, 以第一列为值、第二列为文字添加选项
        /// </summary>
        /// <param name="sql">查询语句, 如 GetInfoTypeListStr 的结果</param>
        public void AddTableData(string sql)
        {
            this.AddTableData(sql, null);
        }

        /// <summary>
        /// 执行 SQL, 以第一列为值、第二列为文字添加选项, 并选中 selectedValue
        /// </summary>
        public void AddTableData(string sql, string selectedValue)
        {
            DataTable dt = DbHelper.ExecuteDataset(sql).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                // Column 1 becomes the text and column 0 the value, both trimmed, so a row (" 3 ",
                // "News") gives value "3" and text "News".
                this.Items.Add(new ListItem(dr[1].ToString().Trim(), dr[0].ToString().Trim()));
            }
            // Selection runs only after every row is added, so the value can match any of them; a
            // null value leaves the current selection as it is.
            this.SelectValue(selectedValue);
        }

        /// <summary>
        /// 选中值为 value 的选项(没有时不变)
        /// </summary>
        protected void SelectValue(string value)
        {
            if (value == null)
            {
                return;
            }
            // The value is trimmed to match the stored values, which were trimmed when added.
            ListItem item = this.Items.FindByValue(value.Trim());
            if (item != null)
            {
                // Clearing first leaves exactly one item selected; when no item matches, nothing
                // is cleared.
                this.ClearSelection();
                item.Selected = true;
            }
        }
    }
}
