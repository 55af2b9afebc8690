// Stand-in for SmartTreeView of the third-party YYControls library (not served by NuGet here).
// The admin pages only use Nodes.Add(TreeNode) and CheckedNodes of a checkbox tree, which the
// standard System.Web.UI.WebControls.TreeView provides.

namespace YYControls
{
    /// <summary>
    /// 带复选框的树形控件
    /// </summary>
    public class SmartTreeView : System.Web.UI.WebControls.TreeView
    {
    }
}
