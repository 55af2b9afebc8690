using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Focus.Entity
{
    /// <summary>
    /// Options of the tree control. valuename, labelname and childrenname name the fields read from
    /// each node of the data; childrenname names the child list. showfilter, expandonclicknode and
    /// accordion all default to true. With accordion set, one branch is opened at a time in common
    /// tree components.
    /// </summary>
    public class VueTreeOptions{
        #region 属性
        /// <summary>
        /// 数据来源，如果是表单，就写表单ID
        /// </summary>
        public string datasource = "";
        public bool showfilter = true;
        public bool expandonclicknode = true;
        public bool accordion = true;
        public string valuename = "";
        public string labelname = "";
        public string childrenname = "";
        public string tablename = "";
        public string width = "100%";
        public InputLabelOptions options = new InputLabelOptions();
        #endregion 属性

    }

    public class VueTree{
        #region 属性
        /// <summary>
        /// 类型tree
        /// </summary>
        public string type = "tree";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 单击Tree节点事件处理函数
        /// </summary>
        public string nodeclick = "";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 表格大小
        /// </summary>
        public string size = "small";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// Tree options, holding the data source and the node field names.
        /// </summary>
        public VueTreeOptions options = new VueTreeOptions();
        #endregion 属性
    }

    /// <summary>
    /// 快速过滤控件
    /// </summary>
    public class VueQuickFilter{
        #region 属性
        /// <summary>
        /// 类型quickfilter
        /// </summary>
        public string type = "quickfilter";
        /// <summary>
        /// 指定要查询的表格
        /// </summary>
        public string gridconfig = "";
        /// <summary>
        /// 过滤器的面板ID
        /// </summary>
        public string filterpanel = "";
        /// <summary>
        /// 显示样式
        /// </summary>
        public string display = "";
        /// <summary>
        /// 筛选框
        /// </summary>
        public string size = "small";
        /// <summary>
        /// 筛选控制
        /// </summary>
        public string size1 = "medium";
        /// <summary>
        /// 筛选控制
        /// type为radio、checkbox时选项的排列样式：为空横排或竖排
        /// </summary>
        public string laytype = "";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");

        #endregion 属性

    }

    /// <summary>
    /// 表格列
    /// </summary>
    public class VueTableColumn {
        #region 属性
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 描述标题
        /// </summary>
        public string label = "";
        /// <summary>
        /// 父级表头标题，null为没有
        /// </summary>
        public string parentlabel = "";
        /// <summary>
        /// text(文本)、date(日期)、datetime(日期时间)、refer(参照)、select(下拉选择)、radio(单选)、checkbox(复选框)、tag(标签)、
        /// switch、input-number（数值编辑）、show-password（密码编辑）
        /// </summary>
        public string viewtype = "text";
        /// <summary>
        /// 显示格式化器：为空则使用默认的格式化器，也可以自定义格式化器
        /// </summary>
        public string viewformatter = "";
        /// <summary>
        /// 列宽
        /// </summary>
        public int width = 200;
        /// <summary>
        /// 文本长度：max-length
        /// 仅.frz-table-view-cell有效，指定当前单元格的最大文本长度
        /// </summary>
        public int textlength = 200;
        /// <summary>
        /// 是否固定
        /// </summary>
        public bool bfixed = false;
        /// <summary>
        /// 是否可编辑：列级编辑模式
        /// edit-mode：.frz-table-edit-cell:inline、modal
        /// </summary>
        public bool editMode = false;
        /// <summary>
        /// 是否自动合计
        /// </summary>
        public bool autosum = false;
        /// <summary>
        /// 自动隐藏内容超出提示
        /// </summary>
        public bool showoverflow = false;
        /// <summary>
        /// 选项：主要用于单选下拉、文本
        /// </summary>
        public object options = new object();
        /// <summary>
        /// 是否能编辑
        /// </summary>
        public bool editable = false;
        /// <summary>
        /// 自动合并重复项
        /// </summary>
        public bool automerge = false;
        /// <summary>
        /// 允许为空
        /// null为允许;false不充许
        /// </summary>
        public bool allownull = true;
        /// <summary>
        /// 排序
        /// </summary>
        public bool sortable = true;
        /// <summary>
        /// 调整宽度
        /// </summary>
        public bool resizable = true;
        /// <summary>
        /// 不隐藏
        /// 控制列隐藏，setColumnVisible
        /// </summary>
        public bool nothidden = false;
        /// <summary>
        /// 可见
        /// </summary>
        public bool visible = true;
        /// <summary>
        /// 编辑模式
        /// @editable
        /// input（文本）、select（单选）、
        /// @options
        /// input-number（数值编辑）、show-password（密码编辑）
        /// </summary>
        public string edittype = "";
        /// <summary>
        /// 列类型
        /// auto 计算列宽时自动可用空间
        /// custom 自定义列
        /// fixed 冻结列
        /// default 其他列
        /// </summary>
        public string coltype = "";
        /// <summary>
        /// 列显示对齐方式
        /// </summary>
        public string align = "left";
        /// <summary>
        /// 排序方式
        /// ''不排序，'asc'正顺序，'desc'反序
        /// </summary>
        public string sortinfo = "";
        /// <summary>
        /// 列标题对齐方式
        /// </summary>
        public string headeralign = "center";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");

        #endregion 属性
    }

    /// <summary>
    /// 自定义列控件参数
    /// </summary>
    public class VueCustomeColOptions {
        #region 属性
        /// <summary>
        /// 维护行数组
        /// </summary>
        public System.Collections.ArrayList custom = new ArrayList();
        #endregion 属性
    }

    public class VueCustomeTableColumn {
        #region 属性
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 描述标题
        /// </summary>
        public string label = "";
        /// <summary>
        /// text(文本)、date(日期)、datetime(日期时间)、refer(参照)、select(下拉选择)、radio(单选)、checkbox(复选框)、tag(标签)、
        /// switch、input-number（数值编辑）、show-password（密码编辑）
        /// </summary>
        public string viewtype = "text";
        /// <summary>
        /// 显示格式化器：为空则使用默认的格式化器，也可以自定义格式化器
        /// </summary>
        public string viewformatter = "";
        /// <summary>
        /// 列宽
        /// </summary>
        public int width = 200;
        /// <summary>
        /// 文本长度：max-length
        /// 仅.frz-table-view-cell有效，指定当前单元格的最大文本长度
        /// </summary>
        public int textlength = 200;
        /// <summary>
        /// 是否固定
        /// </summary>
        public bool bfixed = false;
        /// <summary>
        /// 是否可编辑：列级编辑模式
        /// edit-mode：.frz-table-edit-cell:inline、modal
        /// </summary>
        public bool editMode = false;
        /// <summary>
        /// 自动隐藏内容超出提示
        /// </summary>
        public bool showoverflow = false;
        /// <summary>
        /// 选项：主要用于单选下拉、文本、维护行数
        /// </summary>
        public VueCustomeColOptions options = new VueCustomeColOptions();
        /// <summary>
        /// 是否能编辑
        /// </summary>
        public bool editable = false;
        /// <summary>
        /// 自动合并重复项
        /// </summary>
        public bool automerge = false;
        /// <summary>
        /// 允许为空
        /// null为允许;false为不充许
        /// </summary>
        public bool allownull = true;
        /// <summary>
        /// 排序
        /// </summary>
        public bool sortable = true;
        /// <summary>
        /// 调整宽度
        /// </summary>
        public bool resizable = true;
        /// <summary>
        /// 可见
        /// </summary>
        public bool visible = true;
        /// <summary>
        /// 编辑模式
        /// @editable
        /// input（文本）、select（单选）、
        /// @options
        /// input-number（数值编辑）、show-password（密码编辑）
        /// </summary>
        public string edittype = "";
        /// <summary>
        /// 列类型
        /// auto 计算列宽时自动可用空间
        /// custom 自定义列
        /// fixed 冻结列
        /// default 其他列
        /// </summary>
        public string coltype = "custom";
        /// <summary>
        /// 列显示对齐方式
        /// </summary>
        public string align = "center";
        /// <summary>
        /// 列标题对齐方式
        /// </summary>
        public string headeralign = "center";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        #endregion 属性
    }

    /// <summary>
    /// 标签控件选项
    /// </summary>
    public class VueTagOptions {
        #region 属性
        /// <summary>
        /// 是否有底线
        /// </summary>
        public bool hit=false;
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string color = "";
        /// <summary>
        /// 标签类型
        /// primary  success  info  warning  error （空则是primary类型）
        /// </summary>
        public string tagtype = "";
        /// <summary>
        /// 主题
        /// 取值为light, dark,不填则是light主题
        /// </summary>
        public string effect = "";
        /// <summary>
        /// 尺寸
        /// </summary>
        public string size = "small";
        #endregion 属性
    }

    /// <summary>
    /// 标签控件
    /// </summary>
    public class VueTag{
        #region 属性
        /// <summary>
        /// 类型tag
        /// </summary>
        public string type = "tag";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "标签";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 主题
        /// '':普通
        /// light:轻
        /// dark:深
        /// </summary>
        public string effect = "light";
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 样式绑定定制
        /// html中不用
        /// </summary>
        public bool isbind = false;
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "block";
        /// <summary>
        /// 控件参数
        /// </summary>
        public VueTagOptions options = new VueTagOptions();
        #endregion 属性
    }

    /// <summary>
    /// 表格控件
    /// </summary>
    public class VueTable{
        #region 属性
        /// <summary>
        /// 类型table
        /// </summary>
        public string type ="table";
        /// <summary>
        /// 描述标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 手机版类型
        /// template 模板
        /// view 视图
        /// </summary>
        public string mobiletype = "template";
        /// <summary>
        /// 表格对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 控件尺寸
        /// </summary>
        public string size = "small";
        /// <summary>
        /// 控件尺寸
        /// </summary>
        public string size1 = "medium";
        /// <summary>
        /// 排序类型(支持本地或远程排序，如果是远程就直接加载数据，并且调用数据格式化服务，并返回数据)
        /// 本地排序
        /// remote 远程排序
        /// </summary>
        public string sorttype = "remote";
        /// <summary>
        /// 分页类型(支持本地或远程分页，如果是远程就直接加载数据，并且调用数据格式化服务，并返回数据)
        /// local 本地分页
        /// remote 远程分页
        /// </summary>
        public string pagetype = "remote";
        /// <summary>
        /// 固定高度为 Number(像素值)
        /// 自动调整高度为 Percent(相对值)
        /// </summary>
        public string height = "400px";
        /// <summary>
        /// 分页大小
        /// </summary>
        public int pagesize = 100;
        /// <summary>
        /// 斑马线
        /// </summary>
        public bool stripe = true;
        /// <summary>
        /// 参照
        /// </summary>
        public bool isrefer = true;
        /// <summary>
        /// 是否添加行
        /// </summary>
        public bool addrow = false;
        /// <summary>
        /// 边框
        /// </summary>
        public bool border = true;
        /// <summary>
        /// 表头
        /// </summary>
        public bool showheader = true;
        /// <summary>
        /// 是否高亮行
        /// </summary>
        public bool highlightrow = true;
        /// <summary>
        /// 合计行
        /// </summary>
        public bool showsummary = true;
        /// <summary>
        /// 行的 key，用来优化 Table 的渲染；在使用reserve-selection功能与显示树形数据时，该属性是必填的
        /// 
        /// 行key
        /// </summary>
        public string rowkey = "";
        /// <summary>
        /// 表头渲染函数
        /// 作用：设置表头渲染函数
        /// </summary>
        public string renderheader = "";
        /// <summary>
        /// 选项改变时触发的函数
        /// 作用:选中一个或多个时执行的函数
        /// </summary>
        public string selectionchange = "";
        /// <summary>
        /// 自定义按钮及模型实现
        /// 作用：自定义按钮及模型实现
        /// </summary>
        public string custombtnclick = "";
        /// <summary>
        /// 全选时触发的函数
        /// 作用：全选触发函数
        /// </summary>
        public string selectall = "";
        /// <summary>
        /// 选择行
        /// </summary>
        public string select = "";
        /// <summary>
        /// 单元格点击
        /// </summary>
        public string cellclick = "";
        /// <summary>
        /// 单元格双击
        /// </summary>
        public string celldblclick = "";
        /// <summary>
        /// 行单击
        /// </summary>
        public string rowclick = "";
        /// <summary>
        /// 行双击
        /// </summary>
        public string rowdblclick = "";
        /// <summary>
        /// 值发生变化
        /// currentchange : function (selection, oldSelection) {
        /// 　　　　 //可以进行某些操作
        /// 　　　　 return selection ;
        /// 　　 }
        /// </summary>
        public string currentchange = "";
        /// <summary>
        /// 行样式函数
        /// rowstyle : function ({ row, rowIndex }) {
        /// 　　return { "color": "red" } 返回的样式 
        /// 　　}
        /// 传入的参数有当前的办理,当前的索引值,
        /// 选用该属性用以改变行的样式值
        /// </summary>
        public string rowstyle = "";
        /// <summary>
        /// 单元格样式
        /// </summary>
        public string cellstyle = "";
        /// <summary>
        /// 服务数据格式化器
        /// formatter : function(data){} ,
        /// 作用：当表格类型为remote(远程数据时用到)
        /// 就是显示数据时一些修改然后再传入数据
        /// 格式化后的数据格式需要和Json数据相同
        /// </summary>
        public string formatter = "";
        /// <summary>
        /// 数据源
        /// </summary>
        public string datasource = "";
        /// <summary>
        /// 添加行前事件
        /// </summary>
        public string beforeaddrow = "";
        /// <summary>
        /// 前面删除行前事件
        /// </summary>
        public string beforedelrow = "";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 列数组
        /// </summary>
        public List<object> cols = new List<object>();
        /// <summary>
        /// 扩展列：follow表格这样添加附属字段
        /// </summary>
        public List<object> extendfields = new List<object>();
        #endregion 属性

    }
}
