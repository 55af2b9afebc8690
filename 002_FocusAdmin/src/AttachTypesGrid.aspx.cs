/*
 * Admin page for managing upload attachment types: it lists them in a grid, edits them inline in
 * bulk, adds new ones and deletes selected ones. Each change that reaches the database goes
 * through Attachments and then removes the "/Focus/AttachmentType" cache entry. Deletes and bulk
 * saves reach the database only after CheckCookie passes, and every change is logged when
 * config.Adminvistlog is 1. After a change the page sends the browser back to itself rather than
 * rebinding the grid in place.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using YYControls;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.Pages;
using Focus.Data;
using Focus.Common;
using Focus.Cache;
using Focus.Entity;
using Focus.Config;
using Focus.Factory;

namespace Focus.Admin
{ 
	public class attachtypesgrid : AdminPage
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid DataGrid1;
        protected Focus.Control.Button SaveAttachType;
        protected Focus.Control.TextBox extension;
        protected Focus.Control.DropDownList type;
        protected Focus.Control.TextBox maxsize;
        protected Focus.Control.Button AddNewRec;
        protected Focus.Control.Hint Hint1;

        /// <summary>
        /// Access needs founder status or AdminAttach == 1 in the current user's group; anyone else
        /// gets the no-permission message box.
        /// </summary>
        protected override void ShowPage()
        {
            if (!isfounder && usergroupinfo.AdminAttach != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
        }
        /// <summary>
        /// The grid and the type list are filled only on the first GET, so posted edits and the
        /// selected type survive postbacks.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                BindData();
                
                // The list values Image, Media, Flash and File are what AddAttchType stores;
                // FileTypeStr maps them back to display labels.
                type.Items.Clear();
                type.Items.Add(new ListItem("图片", "Image"));
                type.Items.Add(new ListItem("媒体", "Media"));
                type.Items.Add(new ListItem("动画", "Flash"));
                type.Items.Add(new ListItem("附件", "File"));
            }
        }
        private void BindData()
        {
            // The key field "id" feeds GetKeyIDArray in SaveAttachType, so each edited row can be
            // matched to its record.
            DataGrid1.ColumnSpan = 4;
            DataGrid1.DataKeyField = "id";
            DataGrid1.TableHeaderName = "上传附件类型列表";
            DataGrid1.BindData(DatabaseProvider.GetInstance().GetAttchTypeSql());
            
        }
        protected void Sort_Grid(object sender, DataGridSortCommandEventArgs e)
        {
            DataGrid1.Sort = e.SortExpression.ToString();
        }
        protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {            
            DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
        }
        /// <summary>
        /// Edit rows limit the input length of the text boxes in cells 3 and 4. Display rows
        /// shorten long text in cell 3.
        /// </summary>
        protected void DataGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.EditItem)
            {	
				// Cells[3] and Cells[4] are indexed by position, so this code must change if the
				// grid's column order changes.
				TextBox tb=(TextBox)e.Item.Cells[3].Controls[0];
                tb.Attributes.Add("maxlength", "255");
                tb.Attributes.Add("size", "30");
                
                tb=(TextBox)e.Item.Cells[4].Controls[0];
                tb.Attributes.Add("maxlength", "9");
                tb.Attributes.Add("size", "10");
            }
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
				// A 50-character value is shown as its first 40 characters plus "…", which is 41
				// in all; text of 40 or fewer characters is left as is.
				if(e.Item.Cells[3].Text.ToString().Length>40)
				{
					e.Item.Cells[3].Text = e.Item.Cells[3].Text.Substring(0,40)+"…";
				}

            }
		}

        protected void DelRec_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                // The posted "id" value is the comma-separated list of checked row ids, such as
                // "3,7".
                string Del_Ids = FNTRequest.GetString("id");
                if (Del_Ids.Trim() == "")
                {
                    Alert("您未选中任何选项");
                }
                else
                {
                    // Every piece must be numeric: "3,7" passes, while "3,a" is rejected before
                    // anything is deleted.
                    if (!Utils.IsNumericArray(Del_Ids.Split(',')))
                    {
                        Alert("信息ID不正确");
                    }
                    else
                    {
                        if (Attachments.DeleteAttchType(Del_Ids))
                        {
                            // The cached attachment-type entry is removed so the next read
                            // rebuilds it from the database.
                            FocusCache.GetCacheService().RemoveObject("/Focus/AttachmentType");
                            if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除附件类型", "删除上传附件类型,ID为:" + FNTRequest.GetString("id").Replace("0 ", ""), StateType.Succeed); }
                            Response.Redirect("attachtypesgrid.aspx");
                        }
                        else
                        {
                            if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除附件类型", "删除上传附件类型,ID为:" + FNTRequest.GetString("id").Replace("0 ", ""), StateType.Failed); }
                            Alert("删除失败，无法更新数据库。");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first failure stops the add: empty extension, then empty
        /// or non-positive size, then "asp" in the extension, then a duplicate.
        /// </summary>
        protected void AddNewRec_Click(object sender, System.EventArgs e)
        {
             if (extension.Text == "")
             {
                 Alert("要添加的上传文件扩展名不能为空。");
             }
             else if (maxsize.Text == "" || Convert.ToInt32(maxsize.Text) <= 0)
             {
                 Alert("要添加的上传文件最大尺寸不能为空且要大于0。");
             }
             else if (extension.Text.ToLower().IndexOf("asp") >= 0)
             {
                 Alert("对不起，为了系统的安全，您不能设置上传文件的扩展名为asp或aspx。");
             }
             else if (Attachments.IsExistExtensionInAttachtypes(extension.Text, type.Text))
             {
                 Alert("已存在相同的扩展名。");
             }
             else if(Attachments.AddAttchType(extension.Text,maxsize.Text,type.SelectedValue))
             {
                 // The cache entry is removed first so that GetAttachmentType, called next, reads
                 // the new list from the database.
                 FocusCache.GetCacheService().RemoveObject("/Focus/AttachmentType");
                 Attachments.GetAttachmentType();
                 if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加上传附件类型", "添加上传附件类型,扩展名为:" + extension.Text, StateType.Succeed); }
                 RegisterStartupScript("PAGE", "window.location.href='attachtypesgrid.aspx';");
             }
             else
             {
                 if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加上传附件类型", "添加上传附件类型,扩展名为:" + extension.Text, StateType.Failed); }
                 Alert("添加失败，无法更新数据库。");
             }
        }

        /// <summary>
        /// Grid rows are walked in the same order as GetKeyIDArray, and i is the row index passed
        /// to GetControlValue. Rows with an empty field or "asp" in the extension are skipped and
        /// set ok. Each other row is updated, and its extension is added to the success or failed
        /// list.
        /// </summary>
        protected void SaveAttachType_Click(object sender, System.EventArgs e)
        {
            int i = 0;
            bool ok = false;
            string success = "";
            string failed = "";
            foreach (object _id in DataGrid1.GetKeyIDArray())
            {
                string id = _id.ToString();
                string typeextension = DataGrid1.GetControlValue(i, "extension").Trim();
                string typemaxsize = DataGrid1.GetControlValue(i, "maxsize").Trim();
                if (typeextension == "" || typemaxsize == "" || typeextension.ToLower().IndexOf("asp") >= 0)
                {
                    ok = true;                  
                }
                else
                {
                    if (Attachments.UpdateAttchType(typeextension, typemaxsize, int.Parse(id)))
                    {
                        // For rows jpg, asp and gif where only the gif update fails, the loop ends
                        // with success "jpg", failed "gif" and ok true.
                        success += success == "" ? typeextension : "," + typeextension;
                    }
                    else
                    {
                        failed += failed == "" ? typeextension : "," + typeextension;
                    }
                }
                i = i + 1;
            }
            // The cache is cleared and reloaded once after the loop, even when no row was updated.
            FocusCache.GetCacheService().RemoveObject("/Focus/AttachmentType");
            Attachments.GetAttachmentType();
            // ok means at least one row was skipped, which triggers the alert about invalid values
            // before the reload.
            if (ok)
            {
                if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "编辑上传附件类型", "编辑上传附件类型,成功更新扩展名为:" + success + ",更新失败的扩展名为:" + failed, StateType.Succeed); }
                RegisterStartupScript("", "<script>alert('某些记录取值不正确，未能被更新！');window.location.href='attachtypesgrid.aspx';</script>");
            }
            else
            {
                if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "编辑上传附件类型", "编辑上传附件类型,成功更新扩展名为:" + success, StateType.Succeed); }
                RegisterStartupScript("PAGE", "window.location.href='attachtypesgrid.aspx';");
            }
        }

		/// <summary>
		/// The comparison ignores case, and any value other than image, media or flash, including
		/// an empty string, gets the File label.
		/// </summary>
		public string FileTypeStr(string type)
		{
			if(type.ToLower()=="image")
			{
				return "图片";
			}
			else if(type.ToLower()=="media")
			{
				return "媒体";
			}
			else if(type.ToLower()=="flash")
			{
				return "动画";
			}
			else
			{
				return "附件";
			}
		}
    }
}
