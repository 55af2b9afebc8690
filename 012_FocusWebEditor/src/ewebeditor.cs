/*
 * Reads the editor page's settings from request values into public fields: the id of the field
 * that holds the text, style, attachment id, extra CSS, full-screen flag and sort id. An empty id
 * adds an error line and shows a back-type message; otherwise a blank style falls back to
 * "coolblue".
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;

using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.WebEditor
{
	/// <summary>
	///	eWebEditorMain,界面显示文件。
	/// </summary>
    public class ewebeditor : AdminPage
    {
        public string sLinkFieldName, sStyleName , sLinkAttachmentsId , sExtCSS;
        public int sFullScreen ,sSortid ;

        protected override void ShowPage()
        {
            
            
            sLinkFieldName = FNTRequest.GetString("id");
            sStyleName = FNTRequest.GetString("style");
            sLinkAttachmentsId = FNTRequest.GetString("attachmentsid");

            sExtCSS = FNTRequest.GetString("extcss");
            sFullScreen = FNTRequest.GetInt("fullscreen", 0);
            sSortid = FNTRequest.GetInt("sortid", 0);

            // Trim makes a whitespace-only id count as missing too.
            if (sLinkFieldName.Trim()=="")
            {
                AddErrLine("对不起，您没有给存放文本内容的ID赋值。");
                ShowMessage(msgbox_text, msgpagetype.msgtype_back);
            }
            else if (sStyleName.Trim()=="")
            {
                // Reached only when an id was given, so with an empty id the style stays blank.
                sStyleName = "coolblue";
            }
        }


    }
}
