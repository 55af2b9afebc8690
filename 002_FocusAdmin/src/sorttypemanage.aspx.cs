/*
 * Lists, adds, edits and deletes category storage types, each a row of type name, manage page,
 * list page and view page keyed by id. ShowPage shows a no-permission message unless the user is a
 * founder or the group's AdminSort is 1. On the first request Page_Load binds all types into
 * themegrid. Each click handler writes through DatabaseProvider or Sorts, evicts the
 * "/Focus/SortType" cache entry, and registers the script Utils.Location builds for this same
 * page. The delete and save handlers skip rows with id 8 or below.
 */
using System;
using System.Data;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Focus.Config;
using Focus.Data;
using Focus.Common;
using Focus.Cache;
using Focus.Factory;
using Focus.Web.UI.Pages;
using Focus.Control;

namespace Focus.Admin
{
    public class sorttypemanage : AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid themegrid;
        protected Focus.Control.Button SaveTheme;
        protected Focus.Control.TextBox typename;
        protected Focus.Control.TextBox managepage;
        protected Focus.Control.TextBox listpage;
        protected Focus.Control.TextBox viewpage;
        protected Focus.Control.Button SubmitButton;

        //页面初始化
        protected override void ShowPage()
        {
            // Access needs founder status or AdminSort exactly 1; any other value, such as 0 or 2,
            // gets the message shown with Next.LastPage.
            if (!isfounder && usergroupinfo.AdminSort != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, Next.LastPage);
            }

        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Binding only on the first request keeps the grid's posted edits on postback;
            // rebinding here would overwrite them before SaveTheme_Click reads them.
            if (!Page.IsPostBack)
            {
                ThemeGridBind();
            }

        }
        //主题绑定
        private void ThemeGridBind()
        {
            themegrid.TableHeaderName = "栏目存储类型管理";
            // Each row is keyed by its id column, and SaveTheme_Click reads these keys back
            // through GetKeyIDArray.
            themegrid.DataKeyField = "id";
            themegrid.BindData(DatabaseProvider.GetInstance().GetSortTypeListStr());
        }

        protected void SubmitButton_Click(object sender, System.EventArgs e)
        {
            // Only the type name and the manage page are required; list and view page may be empty
            // and are stored as typed. The test is against exact "", so a name made of spaces
            // passes.
            if (typename.Text == "")
            {
                Alert("类型名称不能为空");
            }
            else if (managepage.Text == "")
            {
                Alert("管理页面不能为空");
            }
            else
            {
                DatabaseProvider.GetInstance().AddSortType(typename.Text, managepage.Text, listpage.Text, viewpage.Text);
                FocusCache cs = FocusCache.GetCacheService();
                // Removed after the insert so the cache does not go on holding the set of types
                // from before the change.
                cs.RemoveObject("/Focus/SortType");
                RegisterStartupScript("PAGE", Utils.Location("sorttypemanage.aspx"));
            }
        }

        //主题删除
        protected void DelRec_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie()) //验证cookie
            {
                // "id" holds a comma-separated list such as "3,9,12"; every piece must pass
                // Utils.IsNumericArray, or nothing is deleted.
                string id = FNTRequest.GetString("id");
                if (id.Trim() == "")
                {
                    Alert("您未选中任何选项");
                    return;
                }
                else if (!Utils.IsNumericArray(id.Split(',')))
                {
                    Alert("ID不正确");
                    return;
                }
                string[] rptaxis = id.Split(',');
                foreach (string temp in rptaxis)
                {
                    if (temp != "")
                    {
                        // Ids of 8 or below are skipped without a message, so for "3,9,12" only 9
                        // and 12 reach DeleteSortType; empty pieces are skipped above.
                        if (System.Convert.ToInt32(temp) > 8)
                        {
                            Sorts.DeleteSortType(int.Parse(temp));
                        }
                    }
                }
                // One log entry per request, written even when every id was skipped.
                if (config.Adminvistlog == 1)//记录管理日志	
                {
                    AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "后台删除栏目类型", "用户名:批量删除栏目类型");
                }
                FocusCache cs = FocusCache.GetCacheService();
                cs.RemoveObject("/Focus/SortType");
                RegisterStartupScript("PAGE", Utils.Location("sorttypemanage.aspx"));
            }
        }
        //主题保存
        protected void SaveTheme_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie()) //验证cookie
            {
                // row starts at -1 and is incremented before any check, so the first key reads
                // grid row 0. A refused row still advances the index, which keeps row and key
                // aligned.
                int row = -1;
                bool hasbad = false;	// 是否发生badnum

                // These locals hide the TextBox fields of the same names, so in this method
                // typename and the others hold the per-row grid values.
                string tempid, typename, managepage, listpage, viewpage;
                foreach (object key in themegrid.GetKeyIDArray())
                {
                    row++;
                    tempid = key.ToString();
                    typename = themegrid.GetControlValue(row, "typename");
                    managepage = themegrid.GetControlValue(row, "managepage");
                    listpage = themegrid.GetControlValue(row, "listpage");
                    viewpage = themegrid.GetControlValue(row, "viewpage");
                    if (typename == "")
                    {
                        hasbad = true;
                        continue;
                    }
                    else if (managepage == "")
                    {
                        hasbad = true;
                        continue;
                    }
                    else if (System.Convert.ToInt32(tempid) <= 8)
                    {
                        // Rows with id 8 or below are refused like rows with empty fields and set
                        // hasbad, so editing them brings up the alert; the > 8 test that follows
                        // is then always true.
                        hasbad = true;
                        continue;
                    }
                    if (System.Convert.ToInt32(tempid) > 8)
                    {
                        Sorts.UpdateSortType(typename, managepage, listpage, viewpage, Convert.ToInt32(tempid));
                    }
                }

                FocusCache cs = FocusCache.GetCacheService();
                cs.RemoveObject("/Focus/SortType");
                // Any refused row turns the plain redirect into an alert followed by the redirect;
                // rows that passed have already been saved.
                if (hasbad)
                    RegisterStartupScript("", "<script>alert('某些记录取值非法，未能被更新！');" + Utils.Location("sorttypemanage.aspx") + "</script>");
                else
                    RegisterStartupScript("PAGE", Utils.Location("sorttypemanage.aspx"));
            }
        }
    }
}
