using System;

namespace Focus.TemplateEngine
{
    /// <summary>
    /// 模板说明（templates/&lt;模板目录&gt;/about.xml）
    /// </summary>
    [Serializable]
    public class TemplateAboutInfo
    {
        /// <summary>模板名称</summary>
        public string name = "";
        /// <summary>版权</summary>
        public string copyright = "";
        /// <summary>作者</summary>
        public string author = "";
        /// <summary>创建日期</summary>
        public string createdate = "";
        /// <summary>页面基础类所在的命名空间，生成的页面继承 inherits.&lt;页面名&gt;，默认 Focus.Web</summary>
        public string inherits = "Focus.Web";
        /// <summary>页面额外引用的命名空间（逗号或分号分隔）</summary>
        public string importnamespace = "";
        /// <summary>页面路径（保留给后台模板设置，编译器总是把页面生成到站点根目录）</summary>
        public string aspxpath = "";
        /// <summary>适用的系统版本</summary>
        public string forver = "";
        /// <summary>是否使用模板路径（保留给后台模板设置）</summary>
        public int istemplatepath = 1;
        /// <summary>编译类型（保留给后台模板设置）</summary>
        public int buildtype = 0;
    }
}
