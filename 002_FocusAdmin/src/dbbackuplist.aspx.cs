/*
 * Manages database backups for founder accounts. ShowPage rejects everyone else and makes sure the
 * backup folder exists. On first load, a dbback query value triggers a restore, and then the grid
 * lists the .config files found in that folder. The delete button maps checked grid ids back to
 * files by rebuilding the same list, and the backup button creates a new backup and reloads the
 * page.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Focus;
using Focus.Config;
using Focus.Common;
using Focus.Data;
using System.Data.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class dbbackuplist : AdminPage
    {
        protected HtmlForm Form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.Button DbBackup;
        protected Focus.Control.DataGrid Grid1;


        protected override void ShowPage()
        {
            // Only the founder may reach this page, and any other user gets the no-permission
            // message box.
            if (!isfounder)
            {//是否是管理员
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
            // Creates the backup directory on first use so that the later DirectoryInfo.GetFiles
            // call has a folder to read.
            if (!Directory.Exists(backuppath))
            {
                //没有目录
                Utils.CreateDir(backuppath);
            }
        }
        /// <summary>
        /// Static, so the path is resolved once for the type and shared by every request.
        /// </summary>
        private static string backuppath = Utils.GetMapPath(BaseConfigs.GetWebpath + "backup/");


        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                //RestoreDatabase 
                if (FNTRequest.GetString("dbback") != "")
                {
                    string returnmess = Globals.RestoreDatabase(FNTRequest.GetString("dbback"));
                    // An empty return string means the restore succeeded, and any other text is
                    // shown to the user as the error.
                    if (returnmess == "")
                    {
                        RegisterStartupScript("", "<script language=\"javascript\">alert('数据库恢复成功!');</script>");
                        // Sends the parent frame to the logout page after a successful restore, so
                        // the admin has to sign in again against the restored data.
                        RegisterStartupScript("PAGE", "window.parent.location.href='logout.aspx';");
                    }
                    else
                    {
                        AddMsgLine(returnmess);
                        SetShowClose(false);
                        ShowMessage(msgbox_text, 0);
                        return;
                    }
                }
                Grid1.TableHeaderName = "数据库备份列表";
                Grid1.DataSource = buildGridData();
                Grid1.DataBind();
            }
        }


        /// <summary>
        /// Builds a table of backup files. Only files with the .config extension are kept, and they
        /// are numbered 1, 2, 3 in the order GetFiles returns them. DelRec_Click relies on
        /// rebuilding exactly this numbering to find the selected files.
        /// </summary>
        public DataTable buildGridData()
        {
            DataTable dt = new DataTable("templatefilelist");
            dt.Columns.Add("id", System.Type.GetType("System.Int32"));
            dt.Columns.Add("filename", System.Type.GetType("System.String"));
            dt.Columns.Add("size", System.Type.GetType("System.String"));
            dt.Columns.Add("createtime", System.Type.GetType("System.String"));
            dt.Columns.Add("fullname", System.Type.GetType("System.String"));
            DirectoryInfo df = new DirectoryInfo(backuppath);
            int i = 1;
            foreach (System.IO.FileInfo file in df.GetFiles())
            {
                if (file.Extension == ".config")
                {
                    DataRow dr = dt.NewRow();
                    dr["id"] = i;
                    dr["filename"] = file.Name;
                    dr["size"] = Utils.FormatBytesStr(file.Length);
                    dr["createtime"] = file.CreationTime.ToString();
                    // Stored relative to the web root, so callers prefix webpath before mapping
                    // the name to a physical path.
                    dr["fullname"] = "backup/" + file.Name;
                    dt.Rows.Add(dr);
                    i++;
                }
            }
            return dt;
        }


        protected void DelRec_Click(object sender, System.EventArgs e)
        {
            //管理团权限验证
            if (CheckCookie() == false)
            {
                return;
            }
            // The id field holds the checked grid ids as a comma-separated list.
            if (FNTRequest.GetString("id") != "")
            {
                string idlist = FNTRequest.GetString("id").Replace("0 ", "");
                string[] ids = idlist.Split(',');
                for (int j = 0; j < ids.Length; j++)
                {
                    // Each id is normalised to an integer, and non-numeric parts become -1.
                    // Because row ids start at 1, a -1 entry matches no row, so "2,x" selects only
                    // row 2.
                    ids[j] = Utils.StrToInt(ids[j].Trim(), -1).ToString();
                }
                // Rebuilding the grid data re-derives the id-to-file mapping, so it only matches
                // what the user saw if the folder has not changed in the meantime.
                DataRow[] rows = buildGridData().Select("id IN(" + string.Join(",", ids) + ")");
                DataRow dr;

                for (int i = 0; i < rows.Length; i++)
                {
                    dr = rows[i];
                    // Checks that the file exists before deleting it, so rows whose file is
                    // already gone are skipped instead of raising an error.
                    if (Utils.FileExists(Utils.GetMapPath(webpath + dr["fullname"].ToString())))
                    {
                        File.Delete(Utils.GetMapPath(webpath + dr["fullname"].ToString()));
                    }
                }
                //刷新页面 
                RegisterStartupScript("PAGE", "window.location.href='dbbackuplist.aspx';");
            }
            else
            {
                Alert("您未选中任何选项！");
            }

        }

        protected void DbBackup_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie() == false)
            {
                return;
            }
            try
            {
                // As with restore, an empty string means success, and anything else is treated as
                // an error message.
                string returnmess = Globals.BackUpDatabase();
                if (returnmess == "")
                {
                    RegisterStartupScript("", "<script language=\"javascript\">alert('数据库备份成功!');</script>");
                    RegisterStartupScript("PAGE", "window.location.href='dbbackuplist.aspx';");
                }
                else
                {
                    RegisterStartupScript("", "<script language=\"javascript\">alert('错误：" + returnmess + "');window.location.href='dbbackuplist.aspx';</script>");
                    return;
                }
            }
            catch
            {
                // Any exception thrown during the backup is reported with a generic message saying
                // the host or database does not support this, and the page is reloaded.
                RegisterStartupScript("", "<script language=\"javascript\">alert('对不起，此空间或数据库不支持此功能!');window.location.href='dbbackuplist.aspx';</script>");
            }
        }
    }
}
