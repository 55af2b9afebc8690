/*
 * Admin page listing job applications in a DataGrid and deleting selected ones. ShowPage rejects
 * non-founders whose group's AdminSorts lacks the sortid query value. Page_Load binds the grid
 * only on the first request, filtered by jobid when one is given. DelRec_Click validates the
 * posted id list, checks it against sortid, deletes the rows and reloads the page for the same
 * jobid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Focus;
using Focus.Config;
using Focus.Data;
using Focus.Entity;
using Focus.Web.UI.Pages;
using Focus.Common;

namespace Focus.Admin
{
    public class jobacceptmanage : AdminPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid DataGrid1;

        public int sortid;

        #region 权限验证
        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            // Founders pass regardless; others need the sortid among their group's AdminSorts
            // entries.
            if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
            {//是否是管理员，是否有管理该栏目的权限
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (this.Page.IsPostBack == false)
            {
                // Postbacks skip rebinding here; page changes go through
                // DataGrid_PageIndexChanged.
                BindData();
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            DataGrid1.AllowCustomPaging =false;//启用分页组件（内部自动分页）
            string tablename = "";
            int jobid = FNTRequest.GetInt("jobid", 0);
            // A missing jobid defaults to 0, which lists applications for all jobs.
            if (jobid != 0)
            {
                tablename = "应聘职位：" + DatabaseProvider.GetInstance().GetJobname(jobid);
                DataGrid1.TableHeaderName = tablename;
                DataGrid1.BindData(DatabaseProvider.GetInstance().JobAcceptBindStr(jobid)); //绑定数据
            }
            else
            {
                tablename = "全部应聘";
                DataGrid1.TableHeaderName = tablename;
                DataGrid1.BindData(DatabaseProvider.GetInstance().JobAcceptBindStr());//绑定数据
            }
        }

        protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
        }

        protected void DelRec_Click(object sender, EventArgs e)
        {
            //管理团权限验证
            if (CheckCookie() == false)
            {
                return;
            }
            string idlist = FNTRequest.GetString("id");
            if (idlist.Trim() == "")
            {
                Alert("您未选中任何选项");
                return;
            }
            // The ids arrive comma separated, e.g. "3,7,12"; every piece must be numeric before
            // the list reaches the delete.
            if (!Utils.IsNumericArray(idlist.Split(',')))
            {
                Alert("信息ID不正确");
                return;
            }
            // Stops when CheckInfoSort rejects the ids for this sortid.
            if (!CheckInfoSort("jobaccepts", idlist, sortid)) return;
            DatabaseProvider.GetInstance().DeleteJobAcceptInfo(idlist);
            // The reload passes jobid back so the list keeps its filter.
            RegisterStartupScript("PAGE", Utils.Location("jobacceptmanage.aspx?jobid=" + FNTRequest.GetString("jobid")));
        }

        public string SexStr(string sex)
        {
            // Any value other than "1", null included, is shown as female.
            if (sex == "1")
                return "男";
            else
                return "女";
        }



    }
}
