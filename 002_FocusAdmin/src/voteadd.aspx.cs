using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using YYControls;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.Pages;
using Focus.Data;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Admin
{
    /// <summary>
    /// Admin page for creating a poll in a category given by sortid. ShowPage reads sortid and
    /// checks the user's rights for it. Page_Load fills the form defaults on the first GET, and
    /// AddAdInfo_Click validates the posted options, builds a PollInfo and saves it through
    /// Polls.CreatePoll.
    /// </summary>
    public class voteadd : AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected Focus.Control.TextBox title;
        protected Focus.Control.DropDownList typeid;
        protected Focus.Control.RadioButtonList polltype;
        protected System.Web.UI.WebControls.CheckBox isrec;
        protected System.Web.UI.WebControls.CheckBox isindex;
        protected Focus.Control.Calendar endtime;
        protected Focus.Control.TextBox postdatetime;
        protected Focus.Control.RadioButtonList status;
        protected Focus.Control.Button AddAdInfo;
        /// <summary>
        /// Set in ShowPage from the query string; Page_Load and AddAdInfo_Click read it for the
        /// category name, the type list and the saved poll.
        /// </summary>
        public int sortid;
        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);

            // The user needs founder status, or this sortid must appear in the group's AdminSorts
            // list.
            if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if(!this.Page.IsPostBack)
            {
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(sortid) + "]";
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));
                // The post time box opens a date picker in yyyy-MM-dd HH:mm:ss format and starts
                // out as the current date and time.
                postdatetime.Attributes["onfocus"] = "WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
                postdatetime.Text = Utils.GetDateTime();
                endtime.SelectedDate = Convert.ToDateTime(Utils.GetDate());
                // The state defaults to config.Newsstate, and the choice is locked for
                // non-founders without AllowState.
                status.SelectedValue = config.Newsstate.ToString();
                if (!isfounder && usergroupinfo.AllowState != 1)
                {
                    status.Enabled = false;
                }
            }
        }

        protected void AddAdInfo_Click(object sender, System.EventArgs e)
        {
            if(CheckCookie())
            {
                if(title.Text.Trim()=="")
                {
                    Alert("投票标题不能为空");
                    return;
                }
                if(FNTRequest.GetString("pollitemid")=="")
                {
                    Alert("投票选项不能为空");
                    return;
                }

                string itemnames="";
                string itemvalues="";
                int itemcount = 0;

                // Empty entries are dropped, names are joined with CRLF and each item gets a
                // starting count of "0". For "Red,,Blue,Green" this gives 3 items, names
                // "Red\r\nBlue\r\nGreen" and values "0\r\n0\r\n0".
                string[] items=FNTRequest.GetString("pollitemid").Split(',');
                foreach (string item in items)
                {
                    if(item !="")
                    {
                        itemcount += 1;
                        if(itemnames!="") 
                        {
                            itemnames += "\r\n";
                            itemvalues +="\r\n";
                        }
                        itemnames += item;
                        itemvalues +="0";
                    }
                }
                // Between 2 and 10 non-empty options are accepted; anything outside that range
                // stops with an alert.
                if(itemcount<2)
                {
                    Alert("投票选项不能少于2项");
                    return;
                }

                if(itemcount>10)
                {
                    Alert("投票选项不能多于10项");
                    return;
                }

                if(!Utils.IsDateString(endtime.SelectedDate.ToString()))
                {
                    AddErrLine("投票结束日期格式错误");
                }

                PollInfo info = new PollInfo();
                info.Sortid = sortid; 
                // The type, poll type and state fall back to 0 when their selected values do not
                // parse.
                info.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
                info.Uid = this.userid;
                info.Title = title.Text;
                info.Polltype = Utils.StrToInt(polltype.SelectedValue, 0);
                info.Itemcount = itemcount;
                info.ItemNamelist = itemnames;
                info.ItemValuelist = itemvalues;
                info.EndDatetime = endtime.SelectedDate.ToString();
                info.PostDatetime = postdatetime.Text;
                info.IsRec = (isrec.Checked == true ? 1 : 0);
                info.IsIndex = (isindex.Checked == true ? 1 : 0);
                info.State = Utils.StrToInt(status.SelectedValue, 0);

                int retval = Polls.CreatePoll(info);
                // A positive return from CreatePoll counts as success and sends the browser to
                // votemanage for the same sortid.
                if (retval > 0)
                {
                    RegisterStartupScript("PAGE", Utils.Location("votemanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
                }
                else
                {
                    Alert("无法更新数据库,请检查输入是否正确");
                }
            }
        }


    }
}
