/*
 * Gives founders one page of maintenance actions that reset cached data and clean attachment,
 * thumbnail, cache and backup directories. ShowPage answers anyone who is not a founder with a
 * no-permission message. Most click handlers do their work only when CheckCookie returns true.
 * They then register a startup script that sends the browser back to clearmanage.aspx, so the page
 * reloads after the action. UpdateCache_Click bundles the full cache reset with every clean-up and
 * logs the action when admin visit logging is on.
 */
namespace  Focus.Admin
{
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Focus.Common;
	using Focus.Config;
	using Focus.Factory;
	using Focus.Entity;
	using Focus.Control;
	using Focus.TemplateEngine;
	using Focus.Web.UI.Pages;
	using Button = Focus.Control.Button;

	//站点运行维护
	public class clearmanage : AdminPage
	{
		protected HtmlHead Head1;
		protected HtmlForm Form1;
		protected Button UpdateCache;
		protected Button Button1;
		protected Button Button2;
		protected Button Button3;
		protected Button Button4;
		protected Button Button5;
		protected Button Button6;
		protected Button Button7;
		protected Button Button8;
		protected Button Button9;
		protected Button Button10;
		protected Button Button11;
		protected Button Button12;
		protected Button Button13;

		protected override void ShowPage()
		{
			
			if(!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
		}

		/// <summary>
		/// Left empty; all work happens in ShowPage and the click handlers.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{			
		}

        protected void UpdateCache_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Full cache reset first, followed by the three clean-ups that Button10 and
				// Button11 also run separately.
				AdminCaches.ReSetAllCache();
				Attachments.CleanAttachment();
				Attachments.CleanThumbnail();
				Attachments.CleanCacheDir();
				// Logging happens only when Adminvistlog equals 1; any other value skips the
				// insert.
				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "站点运行维护", "更新站点所有缓存", StateType.Succeed);
				}
				// The key "PAGE" names the registered script, and Utils.Location builds the
				// redirect back to this page; most handlers below repeat this step.
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Buttons 1 to 9 each reset one cached list or setting through AdminCaches and
				// otherwise match this handler.
				AdminCaches.ReSetUserGroupList();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button2_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetSortList();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button3_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetInfoTypeList();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button4_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetNavMenu();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}
		protected void Button5_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetConfig();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button6_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetAttachmentType();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button7_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetAdvs();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button8_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetLinks();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button9_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				AdminCaches.ReSetImagesNews();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button11_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Cleans attachments and the cache directory but leaves thumbnails, which Button10
				// handles.
				Attachments.CleanAttachment();
				Attachments.CleanCacheDir();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button10_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				Attachments.CleanThumbnail();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button12_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Runs the attachment-path update for news, product, instr, advs, job and liuyan
				// in that order; no cache is reset here.
				Attachments.UpdateNewsAttachmentPath();
				Attachments.UpdateProductAttachmentPath();
				Attachments.UpdateInstrAttachmentPath();
				Attachments.UpdateAdvsAttachmentPath();
				Attachments.UpdateJobAttachmentPath();
				Attachments.UpdateLiuyanAttachmentPath();
				RegisterStartupScript( "PAGE", Utils.Location( "clearmanage.aspx" ) );
			}
		}

		protected void Button13_Click(object sender, System.EventArgs e)
		{
			// Cleans the backup directory; no reload script is registered, so the page renders
			// from this postback.
			Attachments.CleanBackupDir();
		}
	}
}
