/*
 * Moves selected items from one column to another. ShowPage checks that the user may administer
 * the source column. Page_Load shows that column's name and, on first load, fills a dropdown tree
 * with the columns the user may administer. Button1_Click checks the ids and the target column,
 * then uses sorttype to pick the table whose items are moved, and finally redirects to that type's
 * manage page for the source column.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Data;
using Focus.Cache;
using Focus.Web.UI.Pages;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
	/// <summary>
	/// infomove 的摘要说明。
	/// </summary>
	public class infomove : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected Focus.Control.DropDownTreeList moveto;
		protected Focus.Control.Button Button1;

		public int sortid;

        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            if (!this.isfounder && !Utils.InArray(sortid.ToString(), this.usergroupinfo.AdminSorts))
            {
                this.AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }       
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{

            // Set on every request, postbacks included, so the label is never blank. It reads the
            // sortid field, which stays 0 if ShowPage has not filled it yet.
            Label1.Text = "[" + Sorts.GetSortName(sortid) + "]";
            if (!Page.IsPostBack)
            {
                // The tree is built only on the first load so that the user's selection survives
                // the postback.
                moveto.BuildTree(Sorts.GetSortTree(this.usergroupinfo.AdminSorts));
            }

		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
            int sorttype = FNTRequest.GetInt("sorttype", 0);
            // An empty or non-numeric selection gives 0.
            int targetsortid = Utils.StrToInt(moveto.SelectedValue, 0);
            string ids = FNTRequest.GetString("id");
            if (ids.Trim() == "")
				{
					Alert("您未选中任何选项");
					return;
				}
            if (!Utils.IsNumericArray(ids.Split(new char[]{','})))
				{
					Alert("信息ID不正确");
					return;
				}
            if (targetsortid == sortid)
				{
					Alert("信息不能在相同栏目内移动");
					return;
				}
			SortInfo sortinfo = Sorts.GetSortInfo(targetsortid);
            // The lookup returns null for an unknown id, which stops the move.
            if (sortinfo == null)
				{
					Alert("目标栏目不存在");
					return;
				}
            // The target column must also be in the user's AdminSorts list unless the user is a
            // founder.
            if (!isfounder && !Utils.InArray(targetsortid.ToString(), usergroupinfo.AdminSorts))
				{
					Alert("对不起，您没有权限。");
					return;
				}
            // A Properties value of 1 marks a category node that holds no items, so it cannot take
            // any.
            if (sortinfo.Properties==1)
				{
					Alert("信息只能在栏目间移动,你当前选择的是栏目分类");
					return;
				}			
            // Source and target must store the same type: with sorttype 9, a target whose Typeid
            // is 1 is refused. A sorttype of 0 skips this check.
            if (sortinfo.Typeid != sorttype && sorttype != 0)
				{
					Alert("当前栏目与目标存储类型不相同，不能移动");
					return;
				}
            // Each case confirms that the ids belong to the source column in the matching table,
            // moves them, and returns to the source column's manage page.
            switch (sorttype)
			{
				case 1:
                    if (!CheckInfoSort("news", ids, sortid)) return;
                    NewsFactory.MoveNews(ids, targetsortid);
					RegisterStartupScript("PAGE", Utils.Location("newsmanage.aspx?sortid="+sortid.ToString()));
					break;
				case 2:
                    if (!CheckInfoSort("products", ids, sortid)) return;
                    Products.MoveProduct(ids, targetsortid);
					RegisterStartupScript("PAGE", Utils.Location("productmanage.aspx?sortid="+sortid.ToString()));
					break;
				case 4:
                    if (!CheckInfoSort("links", ids, sortid)) return;
                    Linkss.MoveLinks(ids, targetsortid);
                    // The cached links list is removed so the next read reflects the new columns;
                    // the ads case does the same for its list.
                    FocusCache.GetCacheService().RemoveObject("/Focus/LinksList");
					RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid="+sortid.ToString()));
					break;
				case 6:
					if (!CheckInfoSort("advertisements", ids, sortid)) return;
					Advss.MoveAdvs(ids, targetsortid);
                    FocusCache.GetCacheService().RemoveObject("/Focus/AdvsList");
					RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid="+sortid.ToString()));
					break;
				case 9:
                    if (!CheckInfoSort("downloads", ids, sortid)) return;
                    DownLoads.MoveDownload(ids, targetsortid);
					RegisterStartupScript("PAGE", Utils.Location("downloadmanage.aspx?sortid="+sortid.ToString()));
					break;
				// Any other sorttype moves nothing and does not redirect.
				default :break;
			}
		}
	}
}
