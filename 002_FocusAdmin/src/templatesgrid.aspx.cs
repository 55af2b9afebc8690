/*
 * Manages site template folders for founders. ShowPage checks access and creates the templates
 * folder if it is missing, and Page_Load binds the template list on first load. The same first
 * load also serves two query-driven actions: createtemplate compiles a template folder and reloads
 * the page, and downloadtemplate zips a folder and streams the archive back. CreateStr builds the
 * per-row links that trigger these actions. DelTemplates_Click deletes the selected folders after
 * confining each one to the templates folder.
 */
using System;
using System.Data;
using System.Web.UI;
using Focus.Data;
using Focus.Common;
using Focus.TemplateEngine;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	public class templatesgrid : AdminPage
	{	
		public string path = null;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		
		protected Focus.Control.Button DelTemplates;
		
		protected Focus.Control.DataGrid DataGrid1;

		#region 页面初始化,Load
		protected override void ShowPage()
		{
			if (!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
			else
			{
				//如果模板目录不存在，则创建
				if(!System.IO.Directory.Exists(Utils.GetMapPath(webpath+"templates/")))
				{
					Utils.CreateDir(Utils.GetMapPath(webpath+"templates/"));
				}
			}
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //判断是否第一次被加载
            if(!this.Page.IsPostBack) 
			{
				LoadTemplateData();
				// The grid is bound before either action runs, and each action reads its own query
				// key, so a single request may carry either action or both.
				string action=FNTRequest.GetString("createtemplate");
				if(action!="")
				{		
					CreateTemplateByDirectory(action);
					RegisterStartupScript("PAGE", "window.location.href='templatesgrid.aspx';");
				}
				string downloadpath = FNTRequest.GetString("downloadtemplate");
				if(downloadpath!="")
				{
                    string msg = "";
                    // The code treats msg as the archive's virtual path on success and as the
                    // error text to show on failure.
                    if (Templates.ZipTemplates(FNTRequest.GetString("downloadtemplate"), out msg))
                    {
                        string filepath = Utils.GetMapPath(msg);
                        string filename = System.IO.Path.GetFileName(filepath);
                        if (System.IO.File.Exists(filepath))
                        {
                            EFileSystemType type = EFileSystemTypeUtils.GetEnumType(System.IO.Path.GetExtension(filepath));

                            Response.Buffer = true;
                            Response.Clear();
                            Response.ContentType = EFileSystemTypeUtils.GetResponseContentType(type);
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + Utils.UrlEncode(filename));
                            Response.WriteFile(filepath);
                            Response.Flush();

                            // The archive is deleted only after it has been flushed to the client,
                            // so each download builds a fresh zip; Response.End then stops the
                            // page from rendering its normal output.
                            System.IO.File.Delete(filepath);
                            Response.End();
                        }
                    }
                    else
                    {
                        AddMsgLine(msg);
                        SetShowClose(false);
                        ShowMessage(msgbox_text,0);
                    }
				}
			}
		}
		#endregion
    
		#region 加载页面绑定数据
		///<summary>
		///用于绑定数据
		///</summary>
		public void LoadTemplateData() 
		{
            // The grid shows every template in one unpaged, unsorted list keyed by templateid.
            this.DataGrid1.SaveDSViewState = true;
            this.DataGrid1.TableHeaderName = "站点模板列表";
			this.DataGrid1.DataKeyField ="templateid";
			this.DataGrid1.AllowPaging = false;
			this.DataGrid1.AllowSorting = false;
            this.DataGrid1.ShowFooter = false;
			this.DataGrid1.AllowCustomPaging = false;
			this.DataGrid1.DataSource = buildGridData();
			this.DataGrid1.DataBind();
		}

		///<summary>
		///用于查询表格结果集
		///</summary>
		///<returns></returns>
		private DataTable buildGridData()
		{
			return FocusTemplates.GetAllTemplateList(Utils.GetMapPath(webpath+"templates\\"));
		}

		#endregion

		/// <summary>
		/// Builds one row's action links from its folder path: the configure and manage pages, plus
		/// the client-side CreateTemplate and DownloadTemplate calls.
		/// </summary>
		public string CreateStr(string path,string name)
		{
			string str="<a href=\"templatesconfig.aspx?path="+path.Trim()+"\">配置</a>&nbsp;|&nbsp;";
			str=str+"<a href=\"templatetree.aspx?path="+path.Trim()+"\">管理</a>&nbsp;|&nbsp;";
			str=str+"<a href=\"javascript:CreateTemplate('"+path+"')\">编译</a>&nbsp;|&nbsp;";
			str=str+"<a href=\"javascript:DownloadTemplate('"+path+"')\">下载</a>";
			return str;
		}

		protected void DelTemplates_Click(object sender, System.EventArgs e)
		{
            string id = FNTRequest.GetString("templateid");
            if (id != "")
			{
				// Each selected id names a hidden field "temp"+id that holds the folder name.
				// Empty names and names that resolve outside the templates folder are skipped, and
				// existing folders are deleted with all their contents.
				foreach(string val in id.Split(','))
				{
                    string temppath = FNTRequest.GetString("temp" + val);
                    if (temppath == "") continue;
                    string templatepath = Utils.GetMapPath(webpath + "templates\\" + temppath);
                    if (!IsInsideFolder(Utils.GetMapPath(webpath + "templates\\"), templatepath)) continue;
                    if (System.IO.Directory.Exists(templatepath))
                    {
                        System.IO.Directory.Delete(templatepath, true);
                    }
                }
                
                RegisterStartupScript("PAGE", Utils.Location("templatesgrid.aspx"));
			}
			else
			{
                this.RegisterStartupScript("", "<script>alert('您未选中任何选项'); window.location.href='templatesgrid.aspx';</script>");
			}
		}

        private static bool IsInsideFolder(string basePath, string fullPath)
        {
            string root = System.IO.Path.GetFullPath(basePath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // Unlike the root, the target loses its trailing separators, so a name such as "."
            // that resolves to the templates folder itself fails the check and is never deleted.
            string target = System.IO.Path.GetFullPath(fullPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void CreateTemplateByDirectory(string directorypath)
        {
            // Compilation runs only when CheckCookie succeeds, and a failed compile shows the
            // message returned by TemplatesCompiler.
            if (CheckCookie())
            {
                string msg = "";
                if (!TemplatesCompiler.CreateTemplate(directorypath, out msg))
                {
                    AddMsgLine(msg);
                    SetShowClose(false);
                    ShowMessage(msgbox_text, 0);
                }
            }
        }
	}
}
