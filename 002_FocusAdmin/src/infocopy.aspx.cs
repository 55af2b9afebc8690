/*
 * Copies selected items from the current sort, given by sortid, into another sort picked from a
 * drop-down tree. ShowPage refuses access unless the user is the founder or sortid is in the
 * group's AdminSorts. Page_Load labels the source sort and fills the tree, on first load only,
 * with the sorts the group administers, so the choice survives the postback. Button1_Click
 * validates the ids and the target, copies the items by sort type and sends the browser back to
 * the source sort's manage page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Config;
using Focus.Factory;
using Focus.Data;
using Focus.Entity;
using Focus.Cache;
using Focus.Web.UI.Pages;
using YYControls;

namespace Focus.Admin
{
    public class infocopy : AdminPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected Focus.Control.DropDownTreeList moveto;
        protected Focus.Control.Button Button1;

        public int sortid;
        protected override void ShowPage()
        {
			sortid = FNTRequest.GetInt("sortid",0);
			if(!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false); ShowMessage(msgbox_text);
			}
		}
        protected void Page_Load(object sender, EventArgs e)
        {
            Label1.Text ="["+ Sorts.GetSortName(sortid)+"]";
            if (!Page.IsPostBack)
            {
                moveto.BuildTree(Sorts.GetSortTree(usergroupinfo.AdminSorts));
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
             // sorttype is the type of the source items. A value of 0 passes the type check below
             // but matches no case in the switch, so nothing is copied and no message is shown.
             int sorttype = FNTRequest.GetInt("sorttype", 0);
             int tosortid = Utils.StrToInt(moveto.SelectedValue, 0);
             // id is a comma-separated list such as "4,9". The checks run in this order: not
             // empty, all numeric, target exists, user may manage the target, target is not a
             // category, types match.
             string ids = FNTRequest.GetString("id");
             if (ids.Trim() == "")
             {
                 Alert("您未选中任何选项");
             }
             else
             {
                 if (!Utils.IsNumericArray(ids.Split(',')))
                 {
                     Alert("信息ID不正确");
                 }
                 else
                 {
                     SortInfo _info = global::Focus.Factory.Sorts.GetSortInfo(tosortid);
                     if (_info == null)
                     {
                         Alert("目标栏目不存在");
                     }
                     else if (!isfounder && !Utils.InArray(tosortid.ToString(), usergroupinfo.AdminSorts))
                     {
                         Alert("对不起，您没有权限。");
                     }
                     else
                     {
                         // A target with Properties 1 is refused, as the alert says, because items
                         // can be copied only into a sort and not into a category.
                         if (_info.Properties == 1)
                         {
                             Alert("信息只能在栏目间复制,你当前选择的是栏目分类");
                         }
                         else
                         {
                             if (_info.Typeid != sorttype && sorttype != 0)
                             {
                                 Alert("当前栏目与目标栏目类型不相同，不能复制");
                             }
                             else
                             {
                                 // Only types 1, 2, 4, 6 and 9 are copied, and any other value
                                 // falls through silently. Each case returns early, before
                                 // copying, when CheckInfoSort fails.
                                 switch (sorttype)
                                 {
                                     case 1:
                                         if (!CheckInfoSort("news", ids, sortid)) return;
                                         global::Focus.Factory.NewsFactory.CopyNews(ids, tosortid);
                                         // The redirect goes back to the source sort's list, not
                                         // the target's.
                                         RegisterStartupScript("PAGE", Utils.Location("newsmanage.aspx?sortid=" + sortid.ToString()));
                                         break;
                                     case 2:
                                         if (!CheckInfoSort("products", ids, sortid)) return;
                                         global::Focus.Factory.Products.CopyProduct(ids, tosortid);
                                         RegisterStartupScript("PAGE", Utils.Location("productmanage.aspx?sortid=" + sortid.ToString()));
                                         break;
                                     case 4:
                                         if (!CheckInfoSort("links", ids, sortid)) return;
                                         global::Focus.Factory.Linkss.CopyLinks(ids, tosortid);
                                         // Links and adverts are held as cached lists, so the
                                         // entry is removed after the copy and later reads do not
                                         // use the list cached before it.
                                         FocusCache.GetCacheService().RemoveObject("/Focus/LinksList");
                                         RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid=" + sortid.ToString()));
                                         break;
                                     case 6:
                                         if (!CheckInfoSort("advertisements", ids, sortid)) return;
                                         global::Focus.Factory.Advss.CopyAdvs(ids, tosortid);
                                         FocusCache.GetCacheService().RemoveObject("/Focus/AdvsList");
                                         RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid=" + sortid.ToString()));
                                         break;
                                     case 9:
                                         if (!CheckInfoSort("downloads", ids, sortid)) return;
                                         global::Focus.Factory.DownLoads.CopyDownload(ids, tosortid);
                                         RegisterStartupScript("PAGE", Utils.Location("downloadmanage.aspx?sortid=" + sortid.ToString()));
                                         break;
                                 }
                             }
                         }
                     }
                 }
             }
        }
    }
}
