using System;
using System.Collections.Generic;

namespace Focus.Entity
{
    /// <summary>
    /// 栅格化的布局列对象 
    /// </summary>
    public class GridLayoutColumn{
        #region 属性
        /// <summary>
        /// 包含的列数
        /// </summary>
        public int span = 12;
        /// <summary>
        /// 包含的列数
        /// </summary>
        public int span2 = 24;

        /// <summary>
        /// Key of this layout column, a GUID with its hyphens removed, created anew for every
        /// instance.
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");

        /// <summary>
        /// 此列包含的容器
        /// </summary>
        public List<Object> items = new List<object>();
        #endregion 属性

    }

    /// <summary>
    /// Grid row layout; cols holds GridLayoutColumn entries. Each column has span 12 and span2 24
    /// by default. Under a 24 unit grid, two default columns fill a row at span, and one fills a
    /// row at span2.
    /// </summary>
    public class VueGridLayout{
        #region 属性
        public string type = "layout";
        /// <summary>
        /// 主轴方向对齐方式
        /// </summary>
        public string justify = "";
        /// <summary>
        /// 交叉轴对齐方式
        /// </summary>
        public string align = "";
        /// <summary>
        /// 外边距 eg 0-15px-5px-6px
        /// </summary>
        public string margin = "";

        /// <summary>
        /// Padding used on mobile, stored as a free CSS string such as the one shown for margin. It
        /// is empty by default.
        /// </summary>
        public string padding_mobile = "";

        /// <summary>
        /// Margin used on mobile, in the same string format as margin; empty by default.
        /// </summary>
        public string margin_mobile = "";
        /// <summary>
        /// 可见公式
        /// </summary>
        public string visibleformula = "";
        /// <summary>
        /// 内边距
        /// </summary>
        public string padding = "";
        /// <summary>
        /// 控件名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 背景色
        /// </summary>
        public string bgcolor = "";
        /// <summary>
        /// 边框类型
        /// </summary>
        public string bordercss = "";
        /// <summary>
        /// Title of the layout, empty by default.
        /// </summary>
        public string title = "";
        /// <summary>
        /// 文本框定位
        /// </summary>
        public string textalign = "";
        /// <summary>
        /// 列间间距
        /// </summary>
        public int gutter = 0;
        /// <summary>
        /// 上边框样式开关
        /// </summary>
        public bool topborder = false;
        /// <summary>
        /// 是否隐藏移动端
        /// </summary>
        public bool mobilehidden = false;
        /// <summary>
        /// 右边框
        /// </summary>
        public bool rightborder = false;
        /// <summary>
        /// 左边框
        /// </summary>
        public bool leftborder = false;
        /// <summary>
        ///  下边框
        /// </summary>
        public bool bottomborder = false;

        /// <summary>
        /// Key of the layout, a GUID with its hyphens removed, created anew per instance.
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 用GridLayoutColumn定义列
        /// </summary>
        public List<GridLayoutColumn> cols = new List<GridLayoutColumn>();
        #endregion 属性

    }
    /// <summary>
    /// 页签控件
    /// </summary>
    public class VueTabItem{
        #region 属性
        /// <summary>
        /// 页签描述标题
        /// </summary>
        public string label = "";
        /// <summary>
        /// 页签对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 包含的数据控件，页签控件在表单中居于最底层，所以其包含的控件具有局限性
        /// 无法通过这种方式再包含页签控件
        /// </summary>
        public List<Object> items = new List<object>();
        #endregion 属性

    }

    /// <summary>
    /// 页签布局
    /// </summary>
    public class VueTabPabel{
        #region 属性
        /// <summary>
        /// Tab panel; value holds the name of the selected VueTabItem. It should match one of the
        /// names in cols, or no tab is selected.
        /// </summary>
        public string type = "tabpanel";
        /// <summary>
        /// 样式tabs
        /// card卡片式
        /// border-card带边框卡片
        /// 其它（空时）线式
        /// </summary>
        public string tabtype = "card";
        /// <summary>
        /// 选中页签的name
        /// </summary>
        public string value = "";
        /// <summary>
        /// Object name of the tab panel.
        /// </summary>
        public string name = "";
        /// <summary>
        /// 自动调整高度
        /// </summary>
        public bool autoheight = false;
        /// <summary>
        /// 内缩
        /// </summary>
        public string padding = "";
        /// <summary>
        /// 外间距
        /// </summary>
        public string margin = "";
        /// <summary>
        /// tabs的位置
        /// </summary>
        public string tabPosition = "top";

        /// <summary>
        /// Key of the tab panel, a GUID with its hyphens removed.
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// Tab pages. Each page holds its own list of controls in items.
        /// </summary>
        public List<VueTabItem> cols = new List<VueTabItem>();
        #endregion 属性

    }

    /// <summary>
    /// 卡片布局
    /// </summary>
    public class VueCardPanel{
        #region 属性
        /// <summary>
        /// 卡片组件类型
        /// </summary>
        public string type = "card";
        /// <summary>
        /// 自动调整高度
        /// </summary>
        public bool autoheight { get; set; }
        /// <summary>
        /// 体值的样式
        /// </summary>
        public string bodystyle = "padding:10px";
        /// <summary>
        /// 组件的其它参数
        /// </summary>
        public VueCardPanelOptions options = new VueCardPanelOptions();
        /// <summary>
        /// The card name keeps the hyphens of its GUID, unlike the keys. With the "card_" prefix it
        /// is 41 characters, for example "card_" followed by a 36 character GUID string.
        /// </summary>
        public string name = "card_" + System.Guid.NewGuid().ToString();
        /// <summary>
        /// 阴影类型
        /// @shadow
        /// always-一直显示;
        /// hover-hover；
        /// </summary>
        public string shadow = "never";
        /// <summary>
        /// Card title shown in the header, empty by default.
        /// </summary>
        public string title = "";
        /// <summary>
        /// 卡片样式名
        /// </summary>
        public string usercssname = "focus_vocard";
        /// <summary>
        /// 卡片样式名
        /// </summary>
        public string usercssname1 = "focus_vocard";
        /// <summary>
        /// 卡片样式1
        /// </summary>
        public string cardstyle = "";

        /// <summary>
        /// Whether the card is shown.
        /// </summary>
        public bool visible = true;

        /// <summary>
        /// Key of the card, a GUID with its hyphens removed. It differs from name, which keeps its
        /// hyphens.
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// Child controls of the card. The list is of object, so any control class may be placed in
        /// it.
        /// </summary>
        public List<Object> cols = new List<object>();

        #endregion 属性

    }

    /// <summary>
    /// 卡片布局参数类
    /// </summary>
    public class VueCardPanelOptions {
        #region 属性
        /// <summary>
        /// Free options object. It serialises as {} by default.
        /// </summary>
        public object options { get; set; } = new object();
        #endregion 属性
    }
}
