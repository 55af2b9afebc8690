/*
 * Reads the aidlist request value, trimmed of surrounding whitespace, into a public field when
 * ShowPage runs.
 */
namespace  Focus.Admin
{
	using System;
	using System.Data;
	using Focus.Config;
	using Focus.Entity;
	using Focus.Factory;
	using Focus.Data;
	using Focus.Common;
	using Focus.Web.UI.Pages;
		
	//显示附件列表
	public class attachmentlist : AdminPage
	{
		public string aidlist;
		
		protected override void ShowPage()
		{
			
			aidlist = FNTRequest.GetString("aidlist").Trim();
		}
	}
}
