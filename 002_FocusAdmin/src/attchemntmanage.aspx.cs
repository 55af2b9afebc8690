/*
 * Admin page that lists uploaded attachments in a grid and can delete the selected ones, delete
 * every listed one, or clean up unused uploads. Page_Load picks a filter condition once, from the
 * session or as empty, and keeps it in ViewState. BindData and GetAttachDataTable both read that
 * same condition, so the grid and the delete-all action work on the same rows. Each delete or
 * clean-up action first passes CheckCookie and writes an admin log entry when config.Adminvistlog
 * is 1. On success it reloads the page through a startup script, and GetTitle and GetFileTypeIco
 * build parts of the grid's markup.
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
using Focus.Cache;
using Focus.Factory;
using Focus.Entity;
using Focus.Data;
using Focus.Web.UI.Pages;
namespace Focus.Admin
{
    public class attchemntmanage : AdminPage
    {
        protected HtmlForm Form1;
        protected Focus.Control.Button DeleteAttachment;
        protected Focus.Control.Button DeleteAll;
        protected Focus.Control.Button Button1;
        protected Focus.Control.DataGrid DataGrid1;

        /// <summary>
        /// Only the founder or a user whose group has AdminAttach set to 1 gets through; anyone
        /// else is shown the no-permission message with its close button hidden.
        /// </summary>
        protected override void ShowPage()
        {
            if (!isfounder && usergroupinfo.AdminAttach != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text);
            }
        
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // With action missing or 0, the filter saved in Session["attchmentwhere"] is
                // reused; any other action value clears it. The condition is always set before
                // BindData, which calls ToString on it and needs it to be non-null.
                if (FNTRequest.GetInt("action", 0) == 0)
                {
                    if (Session["attchmentwhere"] != null)
                    {
                        ViewState["condition"] = Session["attchmentwhere"].ToString();
                    }
                    else
                    {
                        ViewState["condition"] = "";
                    }
                }
                else
                {
                    ViewState["condition"] = "";
                }
                BindData();
            }
        }
        public void BindData()
        {
            // Rows are keyed by aid so that grid selections map to attachment ids.
            DataGrid1.ColumnSpan = 8;
            DataGrid1.DataKeyField = "aid";
            DataGrid1.AllowCustomPaging = false;
            // The header shows the combined size of everything under the site's upload folder, not
            // just the size of the filtered rows.
            DataGrid1.TableHeaderName = "上传附件列表，总附件大小：" + Utils.FormatBytesStr(Utils.DirSize(BaseConfigs.GetWebpath + "upload/"));
            DataGrid1.BindData(DatabaseProvider.GetInstance().AttachDataBind(ViewState["condition"].ToString()));
        }
        /// <summary>
        /// Sort and page changes are handed to the grid control, and the filter in ViewState stays
        /// the same across these postbacks.
        /// </summary>
        protected void Sort_Grid(Object sender, DataGridSortCommandEventArgs e)
        {
            DataGrid1.Sort = e.SortExpression.ToString();
        }
        protected void DataGrid_PageIndexChanged(Object source, DataGridPageChangedEventArgs e)
        {
            DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
        }
        
        /// <summary>
        /// Uses the same ViewState filter as the grid, so DeleteAll acts on exactly what the
        /// current filter lists.
        /// </summary>
        DataTable GetAttachDataTable()
        {
            DataTable newdt = Attachments.GetAttachDataTable(ViewState["condition"].ToString());
            return newdt;
        }
        protected void DeleteAttachment_Click(object sender, EventArgs e)
        {
            if (CheckCookie())
            {
                // aid arrives as a comma-separated list, such as "3,17,42". An empty or
                // whitespace-only value, or any item that fails the numeric check, stops with an
                // alert before anything is deleted.
                string aids = FNTRequest.GetString("aid");
                if (aids.Trim() == "")
                {
                    Alert("您未选中任何选项");
                }
                else
                {
                    if (!Utils.IsNumericArray(aids.Split(',')))
                    {
                        Alert("附件ID不正确");
                    }
                    else
                    {
                        if (Attachments.DeleteAttachment(aids))
                        {
                            if (config.Adminvistlog == 1)
                            {
                                // The id list goes into the log text as it was sent, so the entry
                                // shows which ids were requested.
                                AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除附件", "删除附件ID为:" + aids, StateType.Success);
                            }
                            // The reload URL carries no action parameter, so Page_Load restores
                            // the session filter after the delete.
                            RegisterStartupScript("PAGE", "window.location.href='attchemntmanage.aspx';");
                        }
                        else
                        {
                            if (config.Adminvistlog == 1)
                            {
                                AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除附件", "删除附件ID为:" + aids, StateType.Failed);
                            }
                            Alert("删除失败，无法更新数据库。");
                        }
                    }
                }
            }
		}

        protected void DeleteAll_Click(object sender, EventArgs e)
        {
            if (CheckCookie())
            {
                DataTable attachdt = GetAttachDataTable();
                // The list starts with "0" so it is never empty, even when no rows match; rows
                // with aid 5 and 9 give "0,5,9".
                string aids = "0";
                foreach (DataRow adr in attachdt.Rows)
                {
                    // Each file is removed from disk inside the loop, before DeleteAttachment runs
                    // once for all the collected ids.
                    Attachments.DeleteFile(adr["filename"].ToString());
                    aids += "," + adr["aid"].ToString();
                }
                if (Attachments.DeleteAttachment(aids))
                {
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除全部附件", "删除所有上传的附件", StateType.Success);
                    }
                    RegisterStartupScript("PAGE", "window.location.href='attchemntmanage.aspx';");
                }
                else
                {
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除全部附件", "删除所有上传的附件", StateType.Failed);
                    }
                    Alert("删除失败，无法更新数据库。");
                }
            }
        }
        /// <summary>
        /// Builds a link to the front-end page of item tid, choosing the page by the type of sort
        /// sortid. Types 1, 2, 3, 6 and 9 link by item id, and types 4, 5 and 7 link by sortid; for
        /// example, type 4 with sortid 12 gives ../linkview.aspx?sortid=12. An unknown sort, or any
        /// other type such as 8, returns an empty string.
        /// </summary>
        protected string GetTitle(int sortid, int tid)
        {
            string title = "";
            string rec = "";
            SortInfo _info = new SortInfo();
            _info = Sorts.GetSortInfo(sortid);
            if (_info != null)
            {
                switch (_info.Typeid)
                {
                    case 1:
                        rec = NewsFactory.GetNewsTitle(tid);
                        // The visible text is cut to 30 characters with "..." and HTML-encoded,
                        // while the full name goes attribute-encoded into the title tooltip; every
                        // case below follows the same pattern.
                        title = "<a href=\"../newsview.aspx?id=" + tid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 2:
                        rec = global::Focus.Factory.Products.GetProductName(tid);
                        title = "<a href=\"../productview.aspx?id=" + tid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 3:
                        rec = global::Focus.Factory.Jobs.GetJobname(tid);
                        title = "<a href=\"../jobview.aspx?id=" + tid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 4:
                        rec = Linkss.GetLinkName(tid);
                        title = "<a href=\"../linkview.aspx?sortid=" + sortid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 5:
                        rec = Liuyans.GetLiuyanTitle(tid);
                        title = "<a href=\"../liuyanview.aspx?sortid=" + sortid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 6:
                        rec = Advss.GetAdvsTitle(tid);
                        title = "<a href=\"../advsview.aspx?id=" + tid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 7:
                        rec = global::Focus.Factory.Instrs.GetInstrTitle(tid);
                        title = "<a href=\"../instrview.aspx?sortid=" + sortid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                    case 9:
                        rec = DownLoads.GetDownLoadSoftName(tid);
                        title = "<a href=\"../downloadview.aspx?id=" + tid.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(rec) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Utils.GetSubString(rec, 30, "...")) + "</a>";
                        break;
                }
            }
            return title;
        }
        /// <summary>
        /// Picks an icon by the extension of the given name, compared in lower case, so
        /// "Report.PDF" gives ".pdf" and pdf.gif. A name with no extension gets the directory icon,
        /// .png and .bmp share img.gif, .html and .htm share htm.gif, and any other extension falls
        /// to unknown.gif.
        /// </summary>
        protected string GetFileTypeIco(string type)
        {
            string ext = System.IO.Path.GetExtension(type).Trim();
            switch (ext.ToLower())
            {
                case "":
                    return "images/filetype/directory.gif";
                case ".txt":
                    return "images/filetype/txt.gif";
                case ".html":
                    return "images/filetype/htm.gif";
                case ".htm":
                    return "images/filetype/htm.gif";
                case ".config":
                    return "images/filetype/config.gif";
                case ".xml":
                    return "images/filetype/xml.gif";
                case ".css":
                    return "images/filetype/css.gif";
                case ".js":
                    return "images/filetype/js.gif";
                case ".jpg":
                    return "images/filetype/jpg.gif";
                case ".gif":
                    return "images/filetype/gif.gif";
                case ".png":
                    return "images/filetype/img.gif";
                case ".bmp":
                    return "images/filetype/img.gif";
                case ".aspx":
                    return "images/filetype/aspx.gif";
                case ".ascx":
                    return "images/filetype/ascx.gif";
                case ".iso":
                    return "images/filetype/iso.gif";
                case ".avi":
                    return "images/filetype/avi.gif";
                case ".doc":
                    return "images/filetype/doc.gif";
                case ".mp3":
                    return "images/filetype/mp3.gif";
                case ".pdf":
                    return "images/filetype/pdf.gif";
                case ".rar":
                    return "images/filetype/rar.gif";
                case ".wmv":
                    return "images/filetype/wmv.gif";
                case ".zip":
                    return "images/filetype/zip.gif";
                case ".asp":
                    return "images/filetype/asp.gif";
                case ".swf":
                    return "images/filetype/swf.gif";
                case ".dll":
                    return "images/filetype/dll.gif";
                case ".cs":
                    return "images/filetype/cs.gif";
                case ".mdb":
                    return "images/filetype/mdb.gif";
                case ".xls":
                    return "images/filetype/xls.gif";
                default:
                    return "images/filetype/unknown.gif";
            }
		}

        /// <summary>
        /// Runs the attachment clean-up and then reloads the page. The call's result is not read,
        /// so the log entry is always marked Success once the cookie check passes.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (CheckCookie())
            {
                Attachments.CleanAttachment();
                if (config.Adminvistlog == 1)
                {
                    AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "清理附件", "清理上传未使用的垃圾附件", StateType.Success);
                }
                RegisterStartupScript("PAGE", "window.location.href='attchemntmanage.aspx';");
            }
        }
    }
}
