/*
 * Renders a div holding a bold prompt label followed by HintInfo. When no CssClass is set, it adds
 * the class hint itself.
 */
namespace Focus.Control
{
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// 页面上的操作提示框
    /// </summary>
    public class Hint : WebControl
    {
        public Hint() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// 提示内容(HTML)
        /// </summary>
        public string HintInfo
        {
            get { return (string)this.ViewState["HintInfo"] ?? ""; }
            set { this.ViewState["HintInfo"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The base writes a class attribute only for a non-empty CssClass, so no duplicate
            // attribute is written.
            if (this.CssClass == "")
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "hint");
            }
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<strong>提示</strong>&nbsp;");
            // HintInfo is written without encoding, so any markup in it renders as HTML.
            writer.Write(this.HintInfo);
        }
    }
}
