/*
 * Sets one status value on a batch of records of a chosen kind. ShowPage allows founders, or users
 * whose AllowState is not zero. Page_Load shows the sort name for the sortid query value.
 * Button1_Click validates the comma-separated id list, picks the DatabaseProvider update that
 * matches sorttype, and redirects to that kind's manage page with sortid kept.
 */
using System;
using Focus.Common;
using Focus.Data;

namespace Focus.Admin
{
    /// <summary>
    /// 批量设置状态
    /// </summary>
    public class infostatus : Focus.Web.UI.Pages.AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected Focus.Control.RadioButtonList status;
        protected Focus.Control.Button Button1;

        protected override void ShowPage()
        {
            if (!isfounder && usergroupinfo.AllowState == 0)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Label1.Text = "[" + global::Focus.Factory.Sorts.GetSortName(FNTRequest.GetInt("sortid", 0)) + "]";
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                int sorttype = FNTRequest.GetInt("sorttype", 0);
                int sortid = FNTRequest.GetInt("sortid", 0);

                string id = FNTRequest.GetString("id");
                // A selected value that cannot be parsed becomes state 0.
                int state = Utils.StrToInt(status.SelectedValue, 0);
                // An id that is only whitespace counts as empty. A list like "3,7,12" passes the
                // next check, while "3,x" fails on its non-numeric part.
                if (id.Trim() == "")
                {
                    Alert("您未选中任何选项");
                    return;
                }
                else if (!Utils.IsNumericArray(id.Split(',')))
                {
                    Alert("信息ID不正确");
                    return;
                }

                string cil;
                // Each of the values 1, 2, 4, 6 and 9 picks its own update and manage page. The
                // value 5 and any other value do nothing, with no update and no redirect.
                switch (sorttype)
                {
                    case 1:
                        cil = "";
                        // For news, a positive state records the acting admin as
                        // "realname(username)" along with the current time. State 0 stores an
                        // empty name instead.
                        if (state>0)
                        {
                            cil = realname + "(" + username + ")";
                        }

                        DatabaseProvider.GetInstance().UpdateNewsStatus(id, state, cil, Utils.GetDateTime());
                        RegisterStartupScript("PAGE", Utils.Location("newsmanage.aspx?sortid=" + sortid.ToString()));
                        break;
                    case 2:
                        DatabaseProvider.GetInstance().UpdateProductStatus(id, state);
                        RegisterStartupScript("PAGE", Utils.Location("productmanage.aspx?sortid=" + sortid.ToString()));
                        break;
                    case 4:
                        DatabaseProvider.GetInstance().UpdateLinksAvailable(id, state);
                        RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid=" + sortid.ToString()));
                        break;
                    case 6:
                        DatabaseProvider.GetInstance().UpdateAdvsState(id, state);
                        RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid=" + sortid.ToString()));
                        break;
                    case 9:
                        DatabaseProvider.GetInstance().UpdateDownLoadStatus(id, state);
                        RegisterStartupScript("PAGE", Utils.Location("downloadmanage.aspx?sortid=" + sortid.ToString()));
                        break;
                    case 5:
                        break;
                }

            }
        }
    }
}
