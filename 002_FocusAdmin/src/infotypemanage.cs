/*
 * Manages the info types of one sort, chosen by the sortid query value. Founders and groups whose
 * AdminSort is 1 may use it. The first load fills the grid with that sort's types and pre-fills
 * the display order for a new one. SubmitButton_Click validates and adds a type, DelRec_Click
 * deletes the types listed in the id form value, and SaveTheme_Click updates each grid row that
 * passes validation. After a successful change the page reloads with the same sortid, and actions
 * are logged when Adminvistlog is 1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.Pages;
using Focus.Common;
using Focus.Data;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Admin
{
	/// <summary>
	/// 分类验证
	/// </summary>
	public class infotypemanage : AdminPage
     {

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid themegrid;
        protected Focus.Control.Button SaveTheme;

        protected Focus.Control.TextBox typename;
        protected Focus.Control.TextBox displayorder;
        protected Focus.Control.TextBox description;
        protected Focus.Control.Button SubmitButton;




        //无权限访问页面
        protected override void ShowPage()
        {
            // A user is blocked only when both conditions hold: a founder passes whatever the
            // group, and a non-founder needs AdminSort to be exactly 1.
            if (!isfounder && usergroupinfo.AdminSort != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);

            }
           
        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (! this.Page.IsPostBack)
			{ 
                ThemeGridBind();
                // Starts the new-type form with the value GetInfoTypeMaxDisplayOrder returns for
                // this sort; a missing sortid is read as 0.
                this.displayorder.Text = DatabaseProvider.GetInstance().GetInfoTypeMaxDisplayOrder(FNTRequest.GetInt("sortid", 0)).ToString();//初始化显示顺序
			}
		}
        //列表加载，数据绑定
        private void ThemeGridBind()
        {
            string sortname=DatabaseProvider.GetInstance().GetSortName(FNTRequest.GetInt("sortid", 0));

            // The header shows the sort name in brackets. Rows are keyed by the id column, which
            // SaveTheme_Click reads back through GetKeyIDArray.
            this.themegrid.TableHeaderName = "[" + sortname + "]" + "分类管理";
            this.themegrid.DataKeyField = "id";
            this.themegrid.BindData(DatabaseProvider.GetInstance().GetInfoTypeListStr(FNTRequest.GetInt("sortid", 0)));
        }


        //添加新分类
        protected void SubmitButton_Click(object sender, EventArgs e)
        {
            if (typename.Text == "")
            {
                Alert("分类名称不能为空");
                return;
            }
            
            // The empty test comes first, so empty text never reaches Convert.ToInt32. Non-numeric
            // text makes that call throw FormatException, unlike the per-row IsNumeric check in
            // SaveTheme_Click.
            if (this.displayorder.Text == "" || Convert.ToInt32(this.displayorder.Text) < 0)
            {
                Alert("显示顺序不能为空或小于0");
                return;
            }

            if (description.Text.Length > 200)
            {
                Alert("描述不能大于200个字符");
                return;
            }
            // sortid is parsed here with int.Parse, so it must be present and numeric. A name that
            // already exists in this sort is refused before any insert.
            if (DatabaseProvider.GetInstance().IsInfoTypeExist(int.Parse(FNTRequest.GetString("sortid")),typename.Text))
            {
                Alert("分类名称已经存在");
                return;
            }

            if (InfoTypes.AddInfoType(int.Parse(FNTRequest.GetString("sortid")),typename.Text, int.Parse(this.displayorder.Text), description.Text))
            {
                if (config.Adminvistlog == 1)
                {
                    AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加信息分类", "添加信息分类,名称为:" + typename.Text, StateType.Succeed);
                }
                // Redirecting with the same sortid rebuilds the grid, which now includes the new
                // row.
                RegisterStartupScript("PAGE", Utils.Location("infotypemanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
            }
            else
            {
                if (config.Adminvistlog == 1)
                {
                    AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加信息分类", "添加信息分类,名称为:" + typename.Text, StateType.Failed);
                }
                Alert("添加失败，无法更新数据库。");
            }
        }


        //删除选中的分类
        protected void DelRec_Click(object sender, EventArgs e)
        {
            if (CheckCookie())
            {
                // id is a comma-separated list such as "3,7". Every part must be numeric before
                // the whole string is passed to DeleteInfoType.
                string id = FNTRequest.GetString("id");

                //未选中和不是数字
                if (id.Trim() == "")
                {
                    Alert("您未选中任何选项");
                    return;
                }
                if (!Utils.IsNumericArray(id.Split(',')))
                {
                    Alert("信息ID不正确");
                    return;
                }


                if (InfoTypes.DeleteInfoType(id))
                {
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除信息分类", "删除信息分类,ID为:" + id, StateType.Succeed);
                    }
                    RegisterStartupScript("PAGE", Utils.Location("infotypemanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
                }
                else
                {
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除信息分类", "删除信息分类,ID为:" + id, StateType.Failed);
                    }
                    Alert("删除失败，无法更新数据库。");

                }

            }
        }
        

        /// <summary>
        /// Saves the theme.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void SaveTheme_Click(object sender, EventArgs e)
        {
            if (CheckCookie())
            {
                // i starts at -1 and is incremented at the top of each pass, so it is the
                // zero-based row index matching each key from GetKeyIDArray. GetControlValue uses
                // it to read that row's edited cells.
                int i = -1;
                bool flag = false;
                string successnames = "";
                string failednames = "";
                foreach (object j in this.themegrid.GetKeyIDArray())
                {
                    i++;
                    string Id = j.ToString();
                    // These locals hide the page fields of the same names, so inside the loop they
                    // hold the row's values, not the add form's input.
                    string typename = this.themegrid.GetControlValue(i, "typename");
                    string displayorder = this.themegrid.GetControlValue(i, "displayorder");
                    string description = this.themegrid.GetControlValue(i, "description");
                    // A row that fails any check is skipped and only sets flag. It is not added to
                    // failednames, which lists only rows whose update call returned false.
                    if (typename == "")
                    {
                        flag = true;
                        continue;
                    }

                    if (!Utils.IsNumeric(displayorder) || Convert.ToInt32(displayorder) < 0)
                    {
                        flag = true;
                        continue;
                    }

                    if (description.Length > 200)
                    {
                        flag = true;
                        continue;
                     
                    }
                    // The duplicate check for an edited row also passes the row's own id along
                    // with the sort and the name.
                    if (DatabaseProvider.GetInstance().IsInfoTypeExist(int.Parse(Id), int.Parse(FNTRequest.GetString("sortid")), typename))
                    {
                        flag = true;
                        continue;
                     
                    }


                    if (InfoTypes.UpdateInfoType(typename, Convert.ToInt32(displayorder), description, Convert.ToInt32(Id)))
                    {
                        // Names are joined with commas, so updating A and then B gives "A,B".
                        successnames += successnames == "" ? typename : "," + typename;

                    }
                    else 
                    {
                        failednames += failednames == "" ? typename : "," + typename;

                    }
                }

                // When any row was skipped, the user sees an alert before the reload. The log
                // entry is written as Succeed in both branches and names what was updated and what
                // failed.
                if (flag)
                {
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "编辑信息分类", "编辑信息分类,成功更新为:" + successnames + ",更新失败为:" + failednames, StateType.Succeed);
                    }
                    RegisterStartupScript("", "<script>alert('某些记录取值非法，未能被更新！');" + Utils.Location("infotypemanage.aspx?sortid=" + FNTRequest.GetString("sortid")) + "</script>");
                }
                else
                {
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "编辑上传附件类型", "编辑信息分类,成功更新为:" + successnames, StateType.Succeed);
                    }
                    RegisterStartupScript("PAGE", Utils.Location("infotypemanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
                }
            }
        }
    }
}
