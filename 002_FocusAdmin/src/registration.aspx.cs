/*
 * Shows and accepts the software registration key for the current host. The serial box holds the
 * lowercased full host name and cannot be edited, and the key is entered as four 8-character
 * parts. When the software is already registered, LoadConfigInfo fills the parts from the
 * LicenseConfigs entry for this host and the inputs and button are locked. Otherwise the button
 * handler joins and uppercases the parts and passes them to Licenses.CheckLicense together with
 * config.Passwordkey.
 */
using System;
using System.Web;
using Focus.Web.UI.Pages;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;

namespace Focus.Admin
{
	public class registration : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label Label2;

		protected Focus.Control.TextBox SerialNo;
		protected Focus.Control.TextBox License1;
		protected Focus.Control.TextBox License2;
		protected Focus.Control.TextBox License3;
		protected Focus.Control.TextBox License4;
		protected Focus.Control.Button reistrater;

		override protected void ShowPage()
		{
			if (!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text, 0);
			} 

		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{

				// Client handlers are attached on first load only, and each box passes its own
				// position 1 to 4.
				License1.Attributes["onkeyup"] = "License_onkeyup(1)";
				License2.Attributes["onkeyup"] = "License_onkeyup(2)";
				License3.Attributes["onkeyup"] = "License_onkeyup(3)";
				License4.Attributes["onkeyup"] = "License_onkeyup(4)";
				License1.Attributes["onpaste"] = "paste();";
				License2.Attributes["onpaste"] = "paste();";
				License3.Attributes["onpaste"] = "paste();";
				License4.Attributes["onpaste"] = "paste();";

				SerialNo.Text = FNTRequest.GetCurrentFullHost().ToLower();
				SerialNo.Enabled = false;

				if (isregister)
				{
					LoadConfigInfo();
					License1.Enabled = false;
					License2.Enabled = false;
					License3.Enabled = false;
					License4.Enabled = false;
					reistrater.Visible = false;
					Label2.Text = "软件已注册";
				}
				else
				{
					Label2.Text = "软件未注册";	
				}
			}
		}

		public void LoadConfigInfo()
		{
			string wc = FNTRequest.GetCurrentFullHost().ToLower();
			string Key="";
			LicenseConfigInfo licenseinfo =  LicenseConfigs.GetConfig();
			// The first serial whose domain matches the host case-insensitively wins; with no
			// match, Key stays empty.
			foreach (Serial sInfo in licenseinfo.Serials)
			{
				if (sInfo.Domain.ToLower() == wc)
				{
					Key = sInfo.Key;
					break;
				}
			}
			// Only a 32-character key is split, into parts at offsets 0, 8, 16 and 24; any other
			// length leaves the boxes empty.
			if (Key.Length == 32)
			{
				License1.Text = Utils.CutString(Key, 0, 8);
				License2.Text = Utils.CutString(Key, 8, 8);
				License3.Text = Utils.CutString(Key, 16, 8);
				License4.Text = Utils.CutString(Key, 24, 8);
			}
		}

		protected void reistrater_Click(object sender, System.EventArgs e)
		{
			if (!CheckCookie())
			{
				return;
			}

			string serialNo = License1.Text.ToUpper() + License2.Text.ToUpper() + License3.Text.ToUpper() + License4.Text.ToUpper();
			// Only the joined length is checked, so parts of 10, 6, 8 and 8 characters also pass
			// this test.
			if (serialNo.Length != 32)
			{
				Alert("抱歉！注册码不正确。");
				return;
			}
			if (Licenses.CheckLicense(serialNo,config.Passwordkey))
			{
				// On success the page state changes at once and AdminCaches.ReSetConfig is called;
				// the startup script then reloads the parent window.
				isregister = true;
				Label2.Text = "软件已注册";
				reistrater.Visible =false;
				AdminCaches.ReSetConfig();

				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "软件注册", "");
				}
				RegisterStartupScript("","<script>alert('软件注册成功!感谢您使用视点(FocusBMS)软件。');window.parent.location.reload();</script>");
			}
			else
			{
				Alert("抱歉！注册码错误。");
			}

		}

	}
}
