/*
 * Shows one download chosen by the id query value, with its section path and downloads related by
 * keyword. ShowPage stops at the first failed check after adding an error line: record found,
 * State 1, section found, then group access.
 */
using System.Data;
using System.Web;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Config;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
	public class downloadview : BasePage
	{
		public int id = 0;
		public SortInfo sortinfo = new SortInfo();
		public DownLoadInfo downloadinfo = new DownLoadInfo();
		public DataTable aboutsoftlist = new DataTable();

		protected override void ShowPage()
		{
			id = FNTRequest.GetInt("id", 0);
			downloadinfo = DownLoads.GetDownLoadInfo(id);
			if (downloadinfo == null)
			{
				AddErrLine("您所查看的页面可能已被删除或者不存在!");
				return;
			}
			if (downloadinfo.State != 1)
			{
				AddErrLine("此下载信息未经审核！");
				return;
			}
			// Replaces the inherited sortid so the section lookup and counter use the download's
			// own section.
			sortid = downloadinfo.Sortid;
			sortinfo = Sorts.GetSortInfo(sortid);
			if (sortinfo == null)
			{
				AddErrLine("没有此栏目。");
				return;
			}
			// The counter call comes before the group check, so it also runs when access is later
			// refused.
			if (config.Counterbreak == 1)
			{
				Sorts.UpdateSortCounts(sortid, 1);
			}
			pagenav = sortinfo.Pathlist;
			pagetitle = downloadinfo.Softname;
			// An empty Groupflag leaves the section open, and a group id of 2 skips the membership
			// test.
			if (sortinfo.Groupflag != "" && usergroupid != 2)
			{
				if (!Utils.InArray(usergroupid.ToString(), sortinfo.Groupflag))
				{
					AddErrLine(config.Viewflagmessage);
					return;
				}
			}
			aboutsoftlist = DownLoads.GetAboutSoftList(downloadinfo.Keyword);
		}
	}
}
