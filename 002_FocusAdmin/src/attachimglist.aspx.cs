/*
 * Admin page whose ShowPage reads the request value "aidlist", trims it, and stores it in the
 * public field aidlist.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Cache;
using Focus.Web.UI;
using Focus.Web.UI.WebControls;
using Focus.Control;

namespace Focus.Admin
{
	public class attachimglist : Focus.Web.UI.Pages.AdminPage
	{
		public string aidlist;

		protected override  void ShowPage()
		{
			aidlist = FNTRequest.GetString("aidlist").Trim();
		}
	}
}
