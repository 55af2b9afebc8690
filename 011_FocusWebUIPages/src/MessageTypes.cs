namespace Focus.Web.UI.Pages
{
    /// <summary>
    /// 提示框样式(AdminPage.ShowMessage)
    /// </summary>
    public enum MessageBoxType
    {
        MsgboxType1
    }

    /// <summary>
    /// 提示后的去向(AdminPage.ShowMessage)
    /// </summary>
    public enum Next
    {
        LastPage
    }

    /// <summary>
    /// 提示页类型(AdminPage.ShowMessage)
    /// </summary>
    public enum msgpagetype
    {
        msgtype_back
    }
}

namespace Focus.Entity.Enum
{
    /// <summary>
    /// 提示页标题类型(AdminPage.ShowMessage)
    /// </summary>
    public enum Titletype
    {
        Error
    }
}
