/*
 * Fills a drop-down with an indented tree built from a query whose columns 0, 1 and 2 are id, name
 * and parent id. BuildTree groups rows by parent id and treats a row as a root when its parent is
 * absent or is the row itself. AddNode then walks each root depth-first, prefixing names with one
 * bar per level. Options are appended after existing items, and the overloads only supply defaults
 * before selectedValue is passed to SelectValue.
 */
namespace Focus.Control
{
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Web.UI.WebControls;
    using Focus.DataBase;

    /// <summary>
    /// 树形下拉列表: SQL 的前三列依次为编号、名称、上级编号(如栏目树、用户组树), 子项缩进显示在上级之下
    /// </summary>
    public class DropDownTreeList : DropDownList
    {
        /// <summary>
        /// 生成树形选项
        /// </summary>
        public void BuildTree(string sql)
        {
            this.BuildTree(sql, null, null);
        }

        /// <summary>
        /// 生成树形选项并选中 selectedValue
        /// </summary>
        public void BuildTree(string sql, string selectedValue)
        {
            this.BuildTree(sql, selectedValue, null);
        }

        /// <summary>
        /// 在已有选项之后生成树形选项, rootText 不为空时先加一个值为 0 的根选项, 并选中 selectedValue
        /// </summary>
        public void BuildTree(string sql, string selectedValue, string rootText)
        {
            DataTable dt = DbHelper.ExecuteDataset(sql).Tables[0];
            // With a root option, every row is indented one level under it.
            int depth = 0;
            if (!string.IsNullOrEmpty(rootText))
            {
                this.Items.Add(new ListItem(rootText, "0"));
                depth = 1;
            }

            //按上级编号分组, 保持查询的顺序
            Dictionary<string, List<DataRow>> children = new Dictionary<string, List<DataRow>>();
            HashSet<string> ids = new HashSet<string>();
            foreach (DataRow dr in dt.Rows)
            {
                ids.Add(dr[0].ToString().Trim());
            }
            List<DataRow> roots = new List<DataRow>();
            foreach (DataRow dr in dt.Rows)
            {
                string parentid = dr[2].ToString().Trim();
                // A parent id "0" with no row of id "0" makes a root, and a row that names itself
                // as parent is a root instead of a loop.
                if (!ids.Contains(parentid) || parentid == dr[0].ToString().Trim())
                {
                    roots.Add(dr);
                    continue;
                }
                if (!children.ContainsKey(parentid))
                {
                    children[parentid] = new List<DataRow>();
                }
                children[parentid].Add(dr);
            }
            // The added set stops duplicate ids and parent cycles from being listed twice or
            // recursing forever.
            HashSet<string> added = new HashSet<string>();
            foreach (DataRow dr in roots)
            {
                this.AddNode(dr, depth, children, added);
            }
            //上级编号互相引用、无法挂到根上的行放在最后
            foreach (DataRow dr in dt.Rows)
            {
                // This pass lists rows never reached from a root. If rows 3 and 4 name each other
                // as parent, 3 is listed at the top level with 4 nested under it.
                this.AddNode(dr, depth, children, added);
            }
            this.SelectValue(selectedValue);
        }

        /// <summary>
        /// 生成带根选项的树形选项, 默认选中根选项
        /// </summary>
        public void BuildTrees(string sql, string rootText)
        {
            this.BuildTree(sql, "0", rootText);
        }

        private void AddNode(DataRow dr, int depth, Dictionary<string, List<DataRow>> children, HashSet<string> added)
        {
            string id = dr[0].ToString().Trim();
            // Add returns false for an id already listed, so the first occurrence wins.
            if (!added.Add(id))
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            // At depth 2, the name "News" becomes "││├News".
            for (int i = 0; i < depth; i++)
            {
                text.Append("│");
            }
            text.Append("├").Append(dr[1].ToString().Trim());
            this.Items.Add(new ListItem(text.ToString(), id));
            List<DataRow> list;
            if (children.TryGetValue(id, out list))
            {
                foreach (DataRow child in list)
                {
                    this.AddNode(child, depth + 1, children, added);
                }
            }
        }
    }
}
