// 页面代码引用了下列命名空间, 但没有用到其中的类型; 引用的程序集中至少要有一个类型, using 才能通过编译。

namespace Focus.Web.UI.WebControls
{
    /// <summary>
    /// It is internal and has no members, so only its namespace declaration matters to referencing
    /// code.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace Focus.Web.UI.HtmlControls
{
    internal static class NamespaceHolder
    {
    }
}

namespace Focus.Parser
{
    internal static class NamespaceHolder
    {
    }
}
