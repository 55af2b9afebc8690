namespace Focus.Control
{
    /// <summary>
    /// 后台单选列表
    /// </summary>
    public class RadioButtonList : System.Web.UI.WebControls.RadioButtonList
    {
    }
}
