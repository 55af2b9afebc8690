namespace Focus.Control
{
    /// <summary>
    /// 后台按钮
    /// </summary>
    public class Button : System.Web.UI.WebControls.Button
    {
    }
}
