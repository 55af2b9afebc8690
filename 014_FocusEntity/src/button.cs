using System.Collections.Generic;
using Newtonsoft.Json;

namespace Focus.Entity
{
    /// <summary>
    /// 组按钮控件
    /// </summary>
    public class VueGroupButton{
        #region 属性
        /// <summary>
        /// btngroup组按钮类型
        /// </summary>
        public string type = "btngroup";
        /// <summary>
        /// Object name of the button group.
        /// </summary>
        public string name = "";
        /// <summary>
        /// 移动设备时隐藏
        /// </summary>
        public bool mobilehidden = false;
        /// <summary>
        /// 自动宽度
        /// </summary>
        public bool autowidth = false;
        /// <summary>
        /// 是否呈现为紧凑按钮，该属性会使元素的 padding 变小。
        /// </summary>
        public bool bcompact = false;
        /// <summary>
        /// 按钮大小
        /// </summary>
        public string size = "small";
        /// <summary>
        /// 按钮大小
        /// </summary>
        public string size1 = "medium";
        /// <summary>
        /// 显示样式
        /// </summary>
        public string display = "";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件的其它参数包含子控件
        /// 包含的按钮列表
        /// </summary>
        public List<VueButton> cols = new List<VueButton>();
        #endregion 属性

    }
    
    /// <summary>
    /// 查询按钮控件
    /// </summary>
    public class VueSearchButton{
        #region 属性
        /// <summary>
        /// searchbutton查询按钮类型
        /// </summary>
        public string type = "searchbutton";
        /// <summary>
        /// Object name of the search button.
        /// </summary>
        public string name = "";
        /// <summary>
        /// 单击事件
        /// </summary>
        public string clickevent = "";
        /// <summary>
        /// primary等按钮风格
        /// </summary>
        public string btntype = "primary";
        /// <summary>
        /// 过滤器的面板ID
        /// </summary>
        public string filterpanel = "";
        /// <summary>
        /// 按钮宽度
        /// </summary>
        public string btnwidth = "";
        /// <summary>
        /// 按钮文本
        /// </summary>
        public string text = "";
        /// <summary>
        /// 指定要查询的表格
        /// </summary>
        public string gridconfig = "";
        /// <summary>
        /// 显示控制
        /// </summary>
        public string display = "block";
        /// <summary>
        /// 按钮尺寸
        /// </summary>
        public string size = "small";
        /// <summary>
        /// 按钮尺寸
        /// </summary>
        public string size1 = "medium";        
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");

        /// <summary>
        /// 包含的按钮列表
        /// </summary>
        public List<GridLayoutColumn> cols = new List<GridLayoutColumn>();

        #endregion 属性
    }

    /// <summary>
    /// 显示块
    /// </summary>
    public class VueView{
        #region 属性
        /// <summary>
        /// 组件类型
        /// </summary>
        public string type = "view";
        /// <summary>
        /// 对齐方式
        /// top 上对齐
        /// middle 居中
        /// bottom 下对齐
        /// </summary>
        public string align = "middle";
        /// <summary>
        /// 定位方式
        /// </summary>
        public string mobilepos = "";
        /// <summary>
        /// 子元素对齐方式
        /// </summary>
        public string mobiledistype = "";
        /// <summary>
        /// 子元素对齐方式
        /// center 　　弹性盒子元素将向行中间位置对齐。此时相关行框的的元素将根据需要在上下两边溢出相同的空间。
        /// flex-start　弹性盒子元素将向行起始位置对齐。此时第一个子元素的文本排列方向行首将与弹性盒子行起始位置对齐，而该行的其他弹性盒子元素将跟随其后。
        /// flex-end　　弹性盒子元素将向行结束位置对齐。此时最后一个子元素的文本排列方向行尾将与弹性盒子行结束位置对齐，而该行的其他弹性盒子元素将在其前面排列。
        /// baseline　　弹性盒子元素将按照其基线对齐。元素中用于决定其在行内的基线的第一个基线集合参与该行的基线对齐。 所有参与基线对齐的元素与该行基线的距离都必须最大化。
        /// stretch　　弹性盒子元素被拉伸以适应该行。在应用拉伸时，弹性盒子元素的外边距可能会受到影响，另外其会考虑 max-height/max-width 或 (min-height/ min-width), box-sizing (en-US)，以及 box-sizing。
        /// space-between　弹性盒子元素会均匀的向行两端分布。第一个弹性盒子元素会和行起始位置对齐，而最后一个弹性盒子会和行尾对齐，其他弹性盒子元素会保持等距分布。
        /// space-around　　弹性盒子元素会均匀的向行两端分布，会在弹性盒子元素之间，第一个元素之前，及最后一个元素之后留有空白。
        /// space-evenly　　弹性盒子元素会沿主轴均匀分布。主轴开始位置和主轴结束位置与该轴线边距之间的距离都和元素之间的间距相等。
        /// </summary>
        public string alignitems = "center";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "显示块";
        /// <summary>
        /// 弹窗标题
        /// wintitle  | 弹出窗口的窗口标题，默认为 in-page alert。
        /// </summary>
        public string wintitle = "";
        /// <summary>
        /// 内容超出自适应
        /// </summary>
        public string contentdisplay = "block";
        /// <summary>
        /// 显示类型
        /// </summary>
        public string display = "block";
        /// <summary>
        /// 底部面板大小
        /// 布局为底部弹出时的底部容器高度
        /// </summary>
        public string dockheight = "";
        /// <summary>
        /// 内缩
        /// </summary>
        public string padding = "";
        /// <summary>
        /// 外间距
        /// </summary>
        public string margin = "";

        /// <summary>
        /// Mobile padding as a free CSS string.
        /// </summary>
        public string padding_mobile = "";

        /// <summary>
        /// Mobile margin as a free CSS string.
        /// </summary>
        public string margin_mobile = "";

        /// <summary>
        /// Extra inline style for the view.
        /// </summary>
        public string viewstyle = "";
        /// <summary>
        /// 抽屉宽度
        /// 布局为右边时的右边容器宽度
        /// </summary>
        public string drawwidth = "95%";
        /// <summary>
        /// 高度
        /// </summary>
        public string height = "auto";
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "100%";
        /// <summary>
        /// 块名
        /// </summary>
        public string name = "view_" + System.Guid.NewGuid().ToString();
        /// <summary>
        /// 启用弹性盒布局
        /// </summary>
        public bool flex = false;

        /// <summary>
        /// Whether the view is shown.
        /// </summary>
        public bool visible = true;
        /// <summary>
        /// 排列方向
        ///row
        ///column
        /// </summary>
        public string flexdirection = "row";

        /// <summary>
        /// Key of the view, a GUID with its hyphens removed. name, by contrast, keeps its hyphens
        /// after the "view_" prefix.
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 上边框
        /// </summary>
        public bool topborder = false;
        /// <summary>
        /// 右边框
        /// </summary>
        public bool rightborder = false;
        /// <summary>
        /// 左边框
        /// </summary>
        public bool leftborder = false;
        /// <summary>
        /// 下边框
        /// </summary>
        public bool bottomborder = false;
        /// <summary>
        /// view包含的子控件
        /// </summary>
        public List<object> cols = new List<object>();
        #endregion 属性
    }

    /// <summary>
    /// 按钮控件
    /// </summary>
    public class VueButton {
        #region 属性
        /// <summary>
        /// Single button control. Button groups hold a list of these in their cols.
        /// </summary>
        public string type = "button";
        /// <summary>
        /// 单击事件
        /// 支持参照服务、应用服务
        /// </summary>
        public string clickevent = "";
        /// <summary>
        /// 按钮对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 禁用
        /// </summary>
        public bool disabled = false;
        /// <summary>
        /// 朴素按钮
        /// </summary>
        public bool plain = false;
        /// <summary>
        /// 移动端隐藏
        /// </summary>
        public bool mobilehidden = false;
        /// <summary>
        /// 圆角按钮
        /// </summary>
        public bool round = false;
        /// <summary>
        /// 显示控制
        /// </summary>
        public string display = "";
        /// <summary>
        /// 显示文本
        /// </summary>
        public string text = "";
        /// <summary>
        /// 按钮宽度
        /// </summary>
        public string btnwidth = "";
        /// <summary>
        /// 可见公式，表达式判断为true或是false决定控件是否隐藏
        /// 
        /// 用于刷新所有可见容器的可见性
        /// eval为内置服务
        /// 当表单一修改就调用容器中的可见公式
        /// 若当前表单修改了则不用处理
        /// 若不是则修改容器的可见性
        /// 这个管理的是整个容器
        /// 整个容器中的控件都会处理表达式
        /// </summary>
        public string visibleformula = "";
        /// <summary>
        /// 按钮方法
        /// 默认都为空
        /// 要新建一个服务
        /// 将按钮方法方法modify,remove,covert,add但同时其他按钮对应的服务文件要隐藏
        /// remove：删除表单
        /// modfiy：修改表单
        /// convert：转单
        /// add：添加表单
        /// </summary>
        public string btnfun = "";
        /// <summary>
        /// 过滤器的面板ID
        /// 可以选择该参数选用指定的面板过滤器
        /// </summary>
        public string filterpanel = "";
        /// <summary>
        /// 垂直对齐方式
        /// </summary>
        public string valign = "";
        /// <summary>
        /// 图标类型
        /// FrzIcons 类型参阅全部的的图标类型：https://element.eleme.cn/#/zh-CN/component/icon
        /// </summary>
        public string icon = "";
        /// <summary>
        /// 按钮尺寸
        /// </summary>
        public string size = "small";
        /// <summary>
        /// 按钮尺寸
        /// </summary>
        public string size1 = "medium";
        /// <summary>
        /// 外间距
        /// </summary>
        public string margin = "";
        /// <summary>
        /// 内缩
        /// </summary>
        public string padding = "";
        /// <summary>
        /// 按钮类型
        /// </summary>
        public string btntype = "";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        #endregion
    }
}
