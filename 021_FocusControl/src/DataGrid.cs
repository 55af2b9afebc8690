/*
 * Paged, sortable grid that stores a query string, or a DataTable when SaveDSViewState is on, in
 * view state and rebinds from it whenever the page, sort field or typed page number changes.
 * Rebind is the shared path: it reruns the stored query through DbHelper.ExecuteDataset or reuses
 * the stored table, applies Sort and SortDesc to a DataView, clamps CurrentPageIndex and binds.
 * CreateControlHierarchy appends a go-to-page box and button after the grid's own controls. Render
 * splices an optional title row into the table, and GetKeyIDArray and GetControlValue read keys
 * and posted row values after a postback.
 */
namespace Focus.Control
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Focus.DataBase;

    /// <summary>
    /// 后台数据列表
    /// BindData(sql) 执行查询语句并记住它, 翻页(LoadCurrentPageIndex)、排序(Sort)、跳页(GoToPagerButton)时用同一语句重新绑定;
    /// GetKeyIDArray/GetControlValue 取回各行的主键和编辑后的值
    /// </summary>
    public class DataGrid : System.Web.UI.WebControls.DataGrid
    {
        #region 变量
        /// <summary>
        /// These are created once and added again on each CreateControlHierarchy with fixed IDs, so
        /// posted text and the click event reach them on postback.
        /// </summary>
        private System.Web.UI.WebControls.TextBox gotopagertextbox;
        private Button gotopagerbutton;
        #endregion

        /// <summary>
        /// Markup attributes are applied after the constructor, so they can override these
        /// defaults.
        /// </summary>
        public DataGrid()
        {
            this.AutoGenerateColumns = false;
            this.AllowPaging = true;
            this.AllowSorting = true;
            this.PageSize = 20;
            this.PagerStyle.Mode = PagerMode.NumericPages;

            this.gotopagertextbox = new System.Web.UI.WebControls.TextBox();
            this.gotopagertextbox.ID = "GoToPagerText";
            this.gotopagertextbox.Width = Unit.Pixel(30);
            this.gotopagerbutton = new Button();
            this.gotopagerbutton.ID = "GoToPagerButton";
            this.gotopagerbutton.Text = "转到";
            // Validation is skipped so that a page jump still works when the page's validators
            // fail.
            this.gotopagerbutton.CausesValidation = false;
            this.gotopagerbutton.Click += new EventHandler(this.GoToPager_Click);
        }

        #region 属性
        /// <summary>
        /// 列表标题
        /// </summary>
        public string TableHeaderName
        {
            get { return (string)this.ViewState["TableHeaderName"] ?? ""; }
            set { this.ViewState["TableHeaderName"] = value; }
        }

        /// <summary>
        /// 标题行跨的列数(0 时为列数)
        /// </summary>
        public int ColumnSpan
        {
            // With 0, Render uses the column count (at least 1) as the colspan.
            get { return this.ViewState["ColumnSpan"] == null ? 0 : (int)this.ViewState["ColumnSpan"]; }
            set { this.ViewState["ColumnSpan"] = value; }
        }

        /// <summary>
        /// 是否把直接绑定的 DataTable 保存在视图状态中, 翻页、排序时不必由页面重新取数
        /// </summary>
        public bool SaveDSViewState
        {
            // The table is stored only when DataBind is called with a DataTable source. Rebind
            // reads it only when no query is stored.
            get { return this.ViewState["SaveDSViewState"] != null && (bool)this.ViewState["SaveDSViewState"]; }
            set { this.ViewState["SaveDSViewState"] = value; }
        }

        /// <summary>
        /// 跳页按钮(页码取自旁边的文本框)
        /// </summary>
        public Button GoToPagerButton
        {
            get { return this.gotopagerbutton; }
        }

        /// <summary>
        /// 排序字段: 设为当前字段时切换升降序, 设为其它字段时按升序; 设置后立即重新绑定
        /// </summary>
        public string Sort
        {
            get { return (string)this.ViewState["SortExpression"] ?? ""; }
            set
            {
                // A null sort becomes "". Setting the same field again flips the order, so "title"
                // then "title" gives ascending then descending. A different field, or "", resets
                // to ascending. The rebind runs at once, so BindData or a stored table must
                // already exist, or nothing is bound.
                string expression = value == null ? "" : value.Trim();
                if (expression != "" && expression == this.Sort)
                {
                    this.ViewState["SortDesc"] = !this.SortDesc;
                }
                else
                {
                    this.ViewState["SortDesc"] = false;
                }
                this.ViewState["SortExpression"] = expression;
                this.Rebind();
            }
        }

        private bool SortDesc
        {
            // Missing state means ascending.
            get { return this.ViewState["SortDesc"] != null && (bool)this.ViewState["SortDesc"]; }
        }
        #endregion

        #region 绑定
        /// <summary>
        /// 执行查询语句并绑定, 语句保存在视图状态中供翻页、排序时再用
        /// </summary>
        public void BindData(string sql)
        {
            // A query stored here takes priority over a stored table in Rebind.
            this.ViewState["BindSql"] = sql;
            this.Rebind();
        }

        /// <summary>
        /// 转到指定页并重新绑定
        /// </summary>
        public void LoadCurrentPageIndex(int pageindex)
        {
            // Only negative values are clamped here. Rebind clamps the upper end once the row
            // count is known.
            this.CurrentPageIndex = pageindex < 0 ? 0 : pageindex;
            this.Rebind();
        }

        public override void DataBind()
        {
            // Rebind calls base.DataBind directly, so the DataView it builds is never stored here.
            // Only a DataTable bound by the page is stored.
            if (this.SaveDSViewState && this.DataSource is DataTable)
            {
                this.ViewState["DSViewState"] = this.DataSource;
            }
            base.DataBind();
        }

        /// <summary>
        /// 用保存的查询语句(或保存的数据表)按当前排序和页码重新绑定; 两者都没有时由页面自己绑定
        /// </summary>
        private void Rebind()
        {
            DataTable dt;
            // The query runs again on every rebind, so each page shows the current database
            // contents, not those of the first bind.
            string sql = this.ViewState["BindSql"] as string;
            if (!string.IsNullOrEmpty(sql))
            {
                dt = DbHelper.ExecuteDataset(sql).Tables[0];
            }
            else
            {
                dt = this.ViewState["DSViewState"] as DataTable;
            }
            // With neither a query nor a table there is nothing to bind, and the page must bind
            // the grid itself.
            if (dt == null)
            {
                return;
            }
            DataView dv = dt.DefaultView;
            string sort = this.Sort;
            if (sort != "")
            {
                // Brackets are stripped so "[title]" and "title" both match, then added back so
                // column names with spaces still sort. A name that isn't a column is ignored
                // instead of reaching DataView.Sort.
                string column = sort.TrimStart('[').TrimEnd(']');
                if (dt.Columns.Contains(column))
                {
                    dv.Sort = "[" + column + "]" + (this.SortDesc ? " DESC" : " ASC");
                }
            }
            if (this.AllowPaging && !this.AllowCustomPaging)
            {
                // Ceiling division: 45 rows with PageSize 20 gives (45+19)/20 = 3 pages, so index
                // 5 becomes 2. Zero rows still count as one page, so the index becomes 0. The base
                // grid rejects an index at or past the page count.
                int pagecount = Math.Max(1, (dv.Count + this.PageSize - 1) / this.PageSize);
                if (this.CurrentPageIndex >= pagecount)
                {
                    this.CurrentPageIndex = pagecount - 1;
                }
            }
            this.DataSource = dv;
            base.DataBind();
        }

        protected override void CreateControlHierarchy(bool useDataSource)
        {
            // The extra controls are added after the base hierarchy, so the table stays the first
            // child and they exist only while paging is on.
            base.CreateControlHierarchy(useDataSource);
            if (this.AllowPaging)
            {
                this.Controls.Add(new LiteralControl("<div class=\"gotopager\">转到第 "));
                this.Controls.Add(this.gotopagertextbox);
                this.Controls.Add(new LiteralControl(" 页 "));
                this.Controls.Add(this.gotopagerbutton);
                this.Controls.Add(new LiteralControl("</div>"));
            }
        }

        /// <summary>
        /// 跳页: 页码超出范围时取首页或末页; 用 BindData 绑定的列表在此重新绑定, 其它列表由页面在按钮事件中绑定
        /// </summary>
        private void GoToPager_Click(object sender, EventArgs e)
        {
            int page;
            // Text that is not a number, or below 1, means page 1. A number above PageCount means
            // the last page, so "99" with 4 pages gives index 3. PageCount comes from the last
            // bind and is 0 when nothing was bound, in which case Rebind clamps instead.
            if (!int.TryParse(this.gotopagertextbox.Text.Trim(), out page) || page < 1)
            {
                page = 1;
            }
            if (this.PageCount > 0 && page > this.PageCount)
            {
                page = this.PageCount;
            }
            this.CurrentPageIndex = page - 1;
            this.Rebind();
        }
        #endregion

        #region 取值
        /// <summary>
        /// 各行的主键(DataKeyField), 按行的顺序
        /// </summary>
        public IEnumerable GetKeyIDArray()
        {
            // DataKeys holds the DataKeyField value of each bound row and is kept in view state,
            // so it is available on postback without rebinding.
            return this.DataKeys;
        }

        /// <summary>
        /// 取第 rowIndex 行(从 0 开始)中 ID 为 controlId 的输入控件的值(回发后即为编辑后的值), 没有时为空串
        /// </summary>
        public string GetControlValue(int rowIndex, string controlId)
        {
            // An out-of-range row gives "" rather than an exception.
            if (rowIndex < 0 || rowIndex >= this.Items.Count)
            {
                return "";
            }
            DataGridItem item = this.Items[rowIndex];
            System.Web.UI.Control control = item.FindControl(controlId);
            // The order of these checks matters. A CheckBoxList is a ListControl and returns
            // SelectedValue, a CheckBox gives "1" or "0", and TextBox, Label and this library's
            // Calendar fall to ITextControl.
            if (control is ListControl)
            {
                return ((ListControl)control).SelectedValue;
            }
            if (control is ICheckBoxControl)
            {
                return ((ICheckBoxControl)control).Checked ? "1" : "0";
            }
            if (control is ITextControl)
            {
                return ((ITextControl)control).Text;
            }
            if (control is HtmlInputControl)
            {
                return ((HtmlInputControl)control).Value;
            }
            if (control is HtmlTextArea)
            {
                return ((HtmlTextArea)control).Value;
            }
            //列中的普通 input(非服务器控件), 按“行的 UniqueID$名称”取提交的值
            if (this.Page != null)
            {
                // This is also reached when FindControl finds nothing. For a row with UniqueID
                // "grid$ctl03" and controlId "qty", the form key is "grid$ctl03$qty".
                return this.Page.Request.Form[item.UniqueID + this.IdSeparator + controlId] ?? "";
            }
            return "";
        }
        #endregion

        #region 输出
        /// <summary>
        /// 在表格第一行之前加上标题行
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // Without a title the grid renders normally, with no extra buffering.
            if (this.TableHeaderName == "")
            {
                base.Render(writer);
                return;
            }
            // The grid is rendered to a string, and the title row is inserted right after the
            // first "<table ...>" tag, so it becomes the first row. The title text is
            // HTML-encoded.
            StringWriter sw = new StringWriter();
            base.Render(new HtmlTextWriter(sw));
            string html = sw.ToString();
            int span = this.ColumnSpan > 0 ? this.ColumnSpan : Math.Max(1, this.Columns.Count);
            string header = "<tr class=\"category\"><td colspan=\"" + span + "\">" + HttpUtility.HtmlEncode(this.TableHeaderName) + "</td></tr>";
            int start = html.IndexOf("<table", StringComparison.OrdinalIgnoreCase);
            int end = start < 0 ? -1 : html.IndexOf('>', start);
            // If no table tag is found, the title goes in its own table before the grid's output.
            if (end < 0)
            {
                writer.Write("<table>" + header + "</table>");
                writer.Write(html);
                return;
            }
            writer.Write(html.Insert(end + 1, header));
        }
        #endregion
    }
}
