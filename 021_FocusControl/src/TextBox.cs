namespace Focus.Control
{
    /// <summary>
    /// 后台文本框
    /// </summary>
    public class TextBox : System.Web.UI.WebControls.TextBox
    {
    }
}
