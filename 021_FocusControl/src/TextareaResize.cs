/*
 * Multi-line text box of five rows by default that renders two links after itself. The links add
 * three rows or remove three rows on the client.
 */
namespace Focus
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// 可调整高度的多行文本框(下方带“加高/减低”链接)
    /// 放在命名空间 Focus 中: visitormanage.aspx.designer.cs 没有 using, 直接写类名
    /// </summary>
    public class TextareaResize : System.Web.UI.WebControls.TextBox
    {
        public TextareaResize()
        {
            this.TextMode = TextBoxMode.MultiLine;
            this.Rows = 5;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // ClientID is JavaScript-encoded because it goes inside a quoted script string.
            string id = HttpUtility.JavaScriptStringEncode(this.ClientID);
            writer.Write("<br /><a href=\"javascript:void(0);\" onclick=\"document.getElementById('" + id + "').rows+=3;\">[+]</a>&nbsp;");
            // Rows shrink only while more than three remain, so 5 becomes 2 and then stays at 2.
            writer.Write("<a href=\"javascript:void(0);\" onclick=\"var t=document.getElementById('" + id + "');if(t.rows>3)t.rows-=3;\">[-]</a>");
        }
    }
}
