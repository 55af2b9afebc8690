// 调用者 using 了以下命名空间但不取用其中的类型（createdirectory.aspx.cs、upload.aspx.cs、newsadd.aspx.cs、Sorts.cs）。
// 被引用的程序集中的命名空间至少要有一个类型才存在，这里各放一个空的内部类。

namespace Focus.Common.Net
{
    /// <summary>
    /// Static and empty, so nothing can create or use these; the two markers below serve the same
    /// purpose.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Focus.Common.Strings
{
    internal static class NamespaceMarker
    {
    }
}

namespace Focus.Collections.Generic
{
    internal static class NamespaceMarker
    {
    }
}
