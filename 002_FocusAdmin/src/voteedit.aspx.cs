/*
 * Edits an existing poll within one category. ShowPage reads sortid and the poll id from the
 * request, loads the poll and checks access; Page_Load then fills the form from that poll on first
 * load. Saving rebuilds the option lists from the posted pollitemid values, checks the title and
 * the number of options, and writes the poll back through Polls.UpdatePoll before returning to the
 * poll list of the same category.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Data;
using Focus.Common;
using Focus.Factory;
using Focus.Web.UI.WebControls;
using Focus.TemplateEngine;
using Focus.Entity;
using Focus.Cache;
using Focus.Control;
using Focus.Web.UI.Pages;


namespace Focus.Admin
{
    public partial class voteedit : AdminPage
    {
        public PollInfo _pollinfo = new PollInfo();
        public string PollItemname = "";
        public string PollItemvalue = "";
        public int sortid;

        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            _pollinfo = Polls.GetPollInfo(FNTRequest.GetInt("id", 0));
            // A non-founder is refused when sortid is not among the group's admin categories, or
            // when the poll exists but belongs to a different category. A missing poll alone does
            // not refuse access.
            if (!isfounder && (!Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts) || (_pollinfo != null && _pollinfo.Sortid != sortid)))
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
            else
            {
                if (_pollinfo != null)
                {
                    PollItemname = _pollinfo.ItemNamelist;
                    PollItemvalue = _pollinfo.ItemValuelist;
                }
            }



        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(sortid) + "]";
                postdatetime.Attributes["onfocus"] = "WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
                title.Text = _pollinfo.Title;
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid), _pollinfo.Typeid.ToString());
                polltype.SelectedValue = _pollinfo.Polltype.ToString();
                endtime.SelectedDate = Convert.ToDateTime(_pollinfo.EndDatetime);
                postdatetime.Text = _pollinfo.PostDatetime;
                isrec.Checked = _pollinfo.IsRec == 1;
                isindex.Checked = _pollinfo.IsIndex == 1;
                status.SelectedValue = _pollinfo.State.ToString();
                // Non-founders whose group lacks state permission see the status control disabled.
                if (!isfounder && usergroupinfo.AllowState != 1)
                {
                    status.Enabled = false;
                }

            }
        }
        protected void AddAdInfo_Click(object sender, EventArgs e)
        {
            if (!CheckCookie()) { return; }
            if (title.Text.Trim() == "")
            {
                Alert("投票标题不能为空"); return;
            }
            if (FNTRequest.GetString("pollitemid") == "")
            {
                Alert("投票选项不能为空"); return;
            }
            else
            {
                int pcount = 0;
                PollItemname = "";
                PollItemvalue = "";
                // The options arrive as one comma-separated value. Empty entries are dropped, and
                // the rest are joined by CRLF with a count of 0 for each one. For example,
                // "Red,,Blue" gives the names "Red\r\nBlue", the values "0\r\n0" and a pcount of
                // 2, so saving resets every option's count to zero.
                String[] Itemname = FNTRequest.GetString("pollitemid").Split(',');
                foreach (String name in Itemname)
                {
                    if (name != "")
                    {
                        pcount++;
                        if (PollItemname != "")
                        {
                            PollItemname = PollItemname + "\r\n";
                            PollItemvalue = PollItemvalue + "\r\n";
                        }
                        PollItemname = PollItemname + name;
                        PollItemvalue = PollItemvalue + "0";
                    }
                }
                // From 2 to 10 non-empty options are accepted; outside that range the save stops
                // with an alert.
                if (pcount < 2)
                {
                    Alert("投票选项不能少于2项"); return;
                }
                if (pcount > 10)
                {
                    Alert("投票选项不能多于10项"); return;
                }
                if (!Utils.IsDateString(endtime.SelectedDate.ToString()))
                {
                    AddErrLine("投票结束日期格式错误");
                }
                // A new PollInfo is filled from the form and the rebuilt lists. Its Id comes from
                // the request id and picks the poll to update.
                PollInfo info = new PollInfo();
                info.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
                info.Title = title.Text;
                info.Polltype = Utils.StrToInt(polltype.SelectedValue, 0);
                info.Itemcount = pcount;
                info.ItemNamelist = PollItemname;
                info.ItemValuelist = PollItemvalue;
                info.EndDatetime = endtime.SelectedDate.ToString();
                info.IsRec = isrec.Checked ? 1 : 0;
                info.IsIndex = isindex.Checked ? 1 : 0;
                info.State = Utils.StrToInt(status.SelectedValue, 0);
                info.Id = FNTRequest.GetInt("id", 0);
                if (Polls.UpdatePoll(info))
                {

                    // On success, the browser returns to votemanage.aspx with the raw sortid
                    // string from the request.
                    RegisterStartupScript("PAGE", Utils.Location("votemanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
                }
                else
                {
                    Alert("无法更新数据库,请检查输入是否正确"); return;
                }
            }
        }
    }
}
