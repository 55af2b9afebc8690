/*
 * Handles the editor's upload post. A type filter built from the request picks the allowed
 * extensions; on a post the page checks the request's origin, saves the files with watermarking
 * decided by config and the sort, registers them, and writes script that reports back to the
 * parent frame.
 */
using System;
using System.Data;
using System.Text;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.WebEditor
{
	/// <summary>
	///	上传处理页面: upload.cs
	/// </summary>
	public class upload : AdminPage 
	{
		public string sType, sStyleName , sLanguage , sAllowExt ;
		public int sSortid ;
        public string attachextensions;

		protected override void ShowPage()
		{

			// Lowercasing lets "BackImg" match the "backimg" check below.
			sType = FNTRequest.GetString("type").ToLower() ;
			sStyleName = FNTRequest.GetString("style");
			sSortid = FNTRequest.GetInt("sortid", 0);
			sLanguage = FNTRequest.GetString("language") ;

			SortInfo nodeinfo = new SortInfo();
			nodeinfo=Sorts.GetSortInfo( sSortid );

			StringBuilder strAttachmentWhere		= new StringBuilder();
			
			String strWhere ;
			strWhere = sType ;
			
			if (sType=="backimg") 
			{
				// A background image is filtered as an ordinary image type.
				strWhere = "image" ;
			}
			// An empty type leaves the filter empty; type=flash gives [type]='flash'.
			if (!sType.Equals(""))
			{
				strAttachmentWhere.Append("[type]='");
				// Doubling quotes keeps the value inside the literal: a'b becomes a''b.
				strAttachmentWhere.Append(strWhere.Replace("'", "''"));
				strAttachmentWhere.Append("'");
			}
			sAllowExt = Attachments.GetAllowExt(strAttachmentWhere.ToString()).Replace("asp","");
			

			int iattd ;

			if (ispost)
			{
				if (Utils.IsCrossSitePost()) 
				{
					script = "<script>alert('您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。');</script>";
					script += "<script language=javascript>parent.AbleItems();parent.divProcessing.style.display='none';history.back();</script>";
					// Leaves before any file is saved; the script restores the parent's controls
					// and goes back.
					return ;
				} 
				if (!Attachments.IsPostFile())
				{
					return ;
				}
				
				attachextensions = Attachments.GetAttachmentTypeArray(strAttachmentWhere.ToString());

				iattd = config.Allowwatermark;//允许
				
				// The sort's setting can only turn watermarking off, never on.
				if ( nodeinfo.Disablewatermark==1 ) 
				{//这个栏目设置不允许
					iattd = 0;
				}
				
				AttachmentInfo [] attachmentinfos ;
				
				// A null result or a refused file (Sys_noupload set) means the save failed, and the
				// page then restores the parent's controls and goes back.
				attachmentinfos	=Attachments.SaveRequestFiles( userid ,attachextensions ,iattd , config ,"uploadfile");
				if (attachmentinfos !=null && attachmentinfos.Length > 0 && attachmentinfos[0].Sys_noupload == "")
				{
					int [] attachmentid ;
					attachmentid = Attachments.CreateAttachments( attachmentinfos) ;
					// Only the first file and first id are reported, with backslashes turned into
					// URL slashes.
					script += "<script language=javascript>parent.UploadSaved('"+BaseConfigs.GetWebpath+"upload/"+attachmentinfos[0].Filename.Replace("\\","/")+"');var obj=parent.dialogArguments.dialogArguments;if (!obj) obj=parent.dialogArguments;try{obj.addUploadFile('"+attachmentid[0]+"');} catch(e){}</script>"; 
				}
				else 
				{
					script += "<script>alert('上传文件失败！');</script>";
					script += "<script language=javascript>parent.AbleItems();parent.divProcessing.style.display='none';history.back();</script>";
				}
			}
				
		}
	}
}
