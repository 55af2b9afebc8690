/*
 * Shows a poll selected by the id query value and, on POST, records the visitor's choice. The
 * existence, State 1, section and group-access checks all come before the vote, so a refused
 * request never reaches Polls.UpdatePoll.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Factory;
using Focus.Web.UI.Pages;
using Focus.Entity;
using Focus.Config;

namespace Focus.Web
{
	public class vote : BasePage
	{
		public int id = 0;
		public SortInfo sortinfo = new SortInfo();
		public PollInfo pollinfo = new PollInfo();

		protected override void ShowPage()
		{
			id = FNTRequest.GetInt("id", 0);
			pollinfo = Polls.GetPollInfo(id);
			if (pollinfo == null)
			{
				AddErrLine("您所查看的页面可能已被删除或者不存在!");
				return;
			}
			if (pollinfo.State != 1)
			{
				AddErrLine("此投票未经审核！");
				return;
			}
			sortid = pollinfo.Sortid;
			sortinfo = Sorts.GetSortInfo(sortid);
			if (sortinfo == null)
			{
				AddErrLine("没有此栏目内容。");
				return;
			}
			pagetitle = pollinfo.Title;
			pagenav = sortinfo.Pathlist;
			// Founders skip the group check here, where other pages skip it for group id 2.
			if (!isfounder && sortinfo.Groupflag != "")
			{
				if (!Utils.InArray(usergroupid.ToString(), sortinfo.Groupflag))
				{
					AddErrLine(config.Viewflagmessage);
					return;
				}
			}
			if (ispost)
			{
				// The chosen item is read from a form field named sbj_ plus the poll's Id.
				string voteItem = FNTRequest.GetString("sbj_" + pollinfo.Id.ToString());

				Polls.UpdatePoll(id, voteItem, username);
			}

		}
	}
}
