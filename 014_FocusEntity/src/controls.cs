using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Focus.Entity
{
    /// <summary>
    /// 输入框控件
    /// </summary>
    public class InputTextOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否多行
        /// </summary>
        public bool multiline = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是否显示密码
        /// </summary>
        public bool showpwd = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 行数
        /// </summary>
        public int rows = 3;
        #endregion 属性
    }

    /// <summary>
    /// 输入框控件
    /// </summary>
    public class VueInputText{
        #region 属性
        /// <summary>
        /// 类型text
        /// </summary>
        public string type = "text";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 文本长度
        /// </summary>
        public int textlength = 100;
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputTextOptions options = new InputTextOptions();
        #endregion 属性
    }

    /// <summary>
    /// 富文本控件
    /// </summary>
    public class InputRichTextOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否多行
        /// </summary>
        public bool multiline = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是否显示密码
        /// </summary>
        public bool showpwd = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 行数
        /// </summary>
        public int rows = 3;
        #endregion 属性
    }

    /// <summary>
    /// 富文本控件
    /// </summary>
    public class VueInputRichText{
        #region 属性
        /// <summary>
        /// 类型text
        /// </summary>
        public string type = "richtext";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 文本长度
        /// </summary>
        public int textlength = 100;
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputRichTextOptions options = new InputRichTextOptions();
        #endregion 属性
    }

    /// <summary>
    /// 参照选择参数
    /// </summary>
    public class InputReferOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 返回字段
        /// </summary>
        public string retfield = "";
        /// <summary>
        /// 对照关键字
        /// </summary>
        public string keyfield = "";
        /// <summary>
        /// 参照字段
        /// </summary>
        public string referfield="";
        /// <summary>
        /// 参照类型
        /// </summary>
        public string refertype = "";
        /// <summary>
        /// 参照表单id
        /// </summary>
        public string referformid = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 参照链接字段
        /// </summary>
        public string reflinkfield = "";
        /// <summary>
        /// 参照表单id
        /// </summary>
        public string referviewformid = "";
        /// <summary>
        /// 是否连动返回
        /// </summary>
        public bool linkinto = true;
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否自动查询
        /// </summary>
        public bool autorefer = true;
        /// <summary>
        /// 是否自动填充
        /// </summary>
        public bool autocheck = true;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否多行
        /// </summary>
        public bool multiline = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是否显示密码
        /// </summary>
        public bool showpwd = false;
        /// <summary>
        /// 多选模式
        /// </summary>
        public bool multisel = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 行数
        /// </summary>
        public int rows = 3;
        #endregion 属性
    }

    /// <summary>
    /// 参照选择控件
    /// </summary>
    public class VueInputRefer{
        #region 属性
        /// <summary>
        /// 类型 refer
        /// </summary>
        public string type = "refer";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 参照字段
        /// </summary>
        public string referfield="";
        /// <summary>
        /// 参照表单id
        /// </summary>
        public string referformid = "";
        /// <summary>
        /// 返回字段
        /// </summary>
        public string retfield = "";
        /// <summary>
        /// 对照关键字
        /// </summary>
        public string keyfield = "";
        /// <summary>
        /// 参照类型
        /// </summary>
        public string refertype = "";
        /// <summary>
        /// 文本长度
        /// </summary>
        public int textlength = 100;
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 鼠标点击参照时事件
        /// </summary>
        public string clickevent = "";
        /// <summary>
        /// 参照表单打开之前事件
        /// </summary>
        public string beforerefer = "";
        /// <summary>
        /// 选中参照之后事件
        /// </summary>
        public string afterrefer = "";
        /// <summary>
        /// 是过滤器
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputReferOptions options = new InputReferOptions();
        #endregion 属性
    }

    /// <summary>
    /// 数值编辑框选项
    /// </summary>
    public class InputNumberOptions {
        #region 属性
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是自动调整尺寸
        /// </summary>
        public bool autosize = false;
        /// <summary>
        /// 是否显示密码
        /// </summary>
        public bool showpwd = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal min = -9999999999;
        /// <summary>
        /// 最大值
        /// </summary>
        public decimal max = 9999999999;
        /// <summary>
        /// 输入框按钮步长
        /// </summary>
        public int step = 1;
        /// <summary>
        /// 精度
        /// </summary>
        public int precision = 0;
        #endregion 属性
    }

    /// <summary>
    /// 数值编辑框
    /// </summary>
    public class VueInputNumber{
        #region 属性
        /// <summary>
        /// 类型number
        /// </summary>
        public string type = "number";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputNumberOptions options = new InputNumberOptions();
        #endregion 属性
    }

    /// <summary>
    /// 时间编辑控件选项
    /// </summary>
    public class InputDateOptions {
        #region 属性
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "100%";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        // date/datetime/year/month/datetimerange/daterange
        // [类型]日期（精确到天）/日期时间（精确到秒）/年（精确到年）/年月（精确到月）/日期时间范围（精确到秒）/年范围/年月范围
        /// </summary>
        public string viewtype = "date";
        #endregion 属性
    }

    /// <summary>
    /// 时间编辑框
    /// </summary>
    public class VueInputDate{
        #region 属性
        /// <summary>
        /// 类型date
        /// </summary>
        public string type = "date";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputDateOptions options = new InputDateOptions();
        #endregion 属性
    }

    /// <summary>
    /// 时间选择控件选项
    /// </summary>
    public class InputTimeOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "100%";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        #endregion 属性
    }

    /// <summary>
    /// 时间选择框
    /// </summary>
    public class VueInputTime{
        #region 属性
        /// <summary>
        /// 类型time
        /// </summary>
        public string type = "time";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputTimeOptions options = new InputTimeOptions();
        #endregion 属性
    }

    /// <summary>
    /// Value and label pair for one choice in a radio, checkbox or combo box option list. Both
    /// fields start as empty strings rather than null, so a newly built item serialises with
    /// "value" and "label" keys present. Nothing here checks that values are unique within a list,
    /// so duplicate values pass through into the JSON unchanged.
    /// </summary>
    public class ControlItem {
        public string value = "";
        public string label = "";
    }

    /// <summary>
    /// 单选按钮控件选项
    /// </summary>
    public class InputRadioOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否显示标签
        /// </summary>
        public bool showLabel = true;
        /// <summary>
        /// 是否内联排版
        /// </summary>
        public bool inline = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 选项列表
        /// </summary>
        public List<ControlItem> options = new List<ControlItem>();
        #endregion 属性
    }

    /// <summary>
    /// 单选按钮控件
    /// </summary>
    public class VueInputRadio{
        #region 属性
        /// <summary>
        /// 类型 radio
        /// </summary>
        public string type = "radio";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputRadioOptions options = new InputRadioOptions();
        #endregion 属性
    }

    /// <summary>
    /// 多选框控件选项
    /// </summary>
    public class InputCheckboxOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 真值标签
        /// </summary>
        public string truelabel = "";
        /// <summary>
        /// 假值
        /// </summary>
        public string falselabel = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否显示标签
        /// </summary>
        public bool showLabel = true;
        /// <summary>
        /// 是否内联排列
        /// </summary>
        public bool inline = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 选项列表
        /// </summary>
        public List<ControlItem> options = new List<ControlItem>();
        #endregion 属性
    }

    /// <summary>
    /// 多选框控件
    /// </summary>
    public class VueInputCheckbox{
        #region 属性
        /// <summary>
        /// 类型checkbox
        /// </summary>
        public string type = "checkbox";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputCheckboxOptions options = new InputCheckboxOptions();
        #endregion 属性
    }

    /// <summary>
    /// 评分控件选项
    /// </summary>
    public class InputRateOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是否允许半选
        /// </summary>
        public bool allowHalf = true;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 评分上限
        /// </summary>
        public int max = 5;
        #endregion 属性
    }

    /// <summary>
    /// 评分控件
    /// </summary>
    public class VueInputRate{
        #region 属性
        /// <summary>
        /// 类型rate
        /// </summary>
        public string type = "rate";
        /// <summary>
        /// 标题
        /// </summary>
        public string title = "";
        /// <summary>
        /// 数据控件对象名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 文本长度
        /// </summary>
        public int textlength = 100;
        /// <summary>
        /// 字段名
        /// </summary>
        public string field = "";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputRateOptions options = new InputRateOptions();
        #endregion 属性
    }

    /// <summary>
    /// 组合框选项
    /// </summary>
    public class InputComboxOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 显示字段名
        /// </summary>
        public string labelname = "";
        /// <summary>
        /// Name of the field in each data row whose value is stored when an entry is chosen;
        /// labelname above names the field that is shown. The empty default leaves the choice of
        /// fields to whatever reads these settings. Unlike most fields in this class it has no
        /// summary comment, but it is a public field and is serialised like the rest.
        /// </summary>
        public string valuename = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 数据源
        /// </summary>
        public string datasource = "";
        /// <summary>
        /// 是否远程查询数据
        /// </summary>
        public bool bremote = false;
        /// <summary>
        /// 是否显示标签
        /// </summary>
        public bool showLabel = true;
        /// <summary>
        /// 是否内联排列
        /// </summary>
        public bool inline = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是否可输入过滤
        /// </summary>
        public bool filterable = false;
        /// <summary>
        /// 是否远程调用
        /// </summary>
        public bool remote = false;
        /// <summary>
        /// 是否可以多选
        /// </summary>
        public bool multiple = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 选项列表
        /// </summary>
        public List<ControlItem> options = new List<ControlItem>();
        #endregion 属性
    }

    /// <summary>
    /// 组合框控件
    /// </summary>
    public class VueInputCombox{
        #region 属性
        /// <summary>
        /// 类型select
        /// </summary>
        public string type = "select";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// modelcode若是带change属性时需要关联的表单字段名
        /// </summary>
        public string modelcode = "";
        /// <summary>
        /// 目标表单字段名
        /// </summary>
        public string target = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputComboxOptions options = new InputComboxOptions();
        #endregion 属性
    }

    /// <summary>
    /// 开关选项
    /// </summary>
    public class InputSwitchOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        #endregion 属性

    }

    /// <summary>
    /// 开关
    /// </summary>
    public class VueInputSwitch{
        #region 属性
        /// <summary>
        /// 类型switch
        /// </summary>
        public string type ="switch";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputSwitchOptions options = new InputSwitchOptions();
        #endregion 属性
    }

    /// <summary>
    /// 滑块选项
    /// </summary>
    public class InputSliderOptions {
        #region 属性
        /// <summary>
        /// 宽度
        /// </summary>
        public string width = "";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 必填项
        /// </summary>
        public bool required = false;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool breadonly = false;
        /// <summary>
        /// 是自动调整尺寸
        /// </summary>
        public bool autosize = false;
        /// <summary>
        /// 是否显示密码
        /// </summary>
        public bool showpwd = false;
        /// <summary>
        /// 占位提示
        /// </summary>
        public string placeholder = "";
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal min = -9999999999;
        /// <summary>
        /// 最大值
        /// </summary>
        public decimal max = 9999999999;
        /// <summary>
        /// 步长
        /// </summary>
        public int step = 1;
        #endregion 属性
    }

    /// <summary>
    /// Slider control. The slider options reuse the number box range of -9999999999 to 9999999999
    /// with a step of 1. A ten digit bound is too large for int, so min and max are decimal; the
    /// int fields elsewhere in these classes could not hold it. With a step of 1 that range has
    /// about twenty billion positions, so a usable slider needs a narrower min and max set on its
    /// options.
    /// </summary>
    public class VueInputSlider{
        #region 属性
        /// <summary>
        /// 类型slider
        /// </summary>
        public string type = "slider";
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
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 过滤器是否显示
        /// </summary>
        public bool isfilter = false;
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputSliderOptions options = new InputSliderOptions();
        #endregion 属性
    }

    /// <summary>
    /// Options for the label control, also reused as the nested options of VueTreeOptions. enumarr
    /// is a List of object, so any JSON values may be placed in it and their meaning is left to the
    /// code that reads them. displaytext, formatter and defaultValue all default to empty strings.
    /// </summary>
    public class InputLabelOptions {
        #region 属性
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string labelcolor = "#1d1f1f";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int labelfontsize = 14;
        /// <summary>
        /// 要显示的文本
        /// </summary>
        public string displaytext = "";
        /// <summary>
        /// 格式化
        /// </summary>
        public string formatter = "";
        /// <summary>
        /// 默认值
        /// </summary>
        public string defaultValue = "";
        /// <summary>
        /// 枚举核对数组
        /// </summary>
        public List<object> enumarr = new List<object>();
        #endregion 属性
    }

    /// <summary>
    /// 显示文本标签控件
    /// </summary>
    public class VueInputLabel{
        #region 属性
        /// <summary>
        /// 类型label
        /// </summary>
        public string type = "label";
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
        /// 字体大小
        /// </summary>
        public string fontsize = "";
        /// <summary>
        /// 字体粗细
        /// </summary>
        public string fontweight ="200";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string fontcolor = "";
        /// <summary>
        /// 缩进
        /// </summary>
        public string padding ="";
        /// <summary>
        /// 显示控制，例如："display:block"
        /// </summary>
        public string display = "";
        /// <summary>
        /// 样式名
        /// </summary>
        public string usercssname = "";
        /// <summary>
        /// 样式名
        /// </summary>
        public string usercssname1 = "";
        /// <summary>
        /// 文本定位
        /// </summary>
        public string textalign = "left";
        /// <summary>
        /// 控件主键
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        /// <summary>
        /// 控件参数
        /// </summary>
        public InputLabelOptions options = new InputLabelOptions();
        #endregion 属性
    }

    /// <summary>
    /// 容器布局
    /// </summary>
    public class VueContainerHeader {
        #region 属性
        // header区域的显示、隐藏
        public bool visible = true;
        /// <summary>
        /// Together with height this sets the header area's size. A height of 80 is a plain int
        /// with no unit, unlike the string sizes such as "100%" on the container itself. topcss and
        /// topcss1 are extra style strings for the header and are empty by default.
        /// </summary>
        public bool auto = true;
        public int height = 80;
        public string topcss = "";
        public string topcss1 = "";
        #endregion 属性
    }

    /// <summary>
    /// Side area of a container. Its width is a plain int with a default of 300 and carries no
    /// unit, while the container's height is a string such as "100%".
    /// </summary>
    public class VueContainerAside {
        #region 属性
        // aside区域的显示、隐藏
        public bool visible = true;
        public int width = 300;
        #endregion 属性
    }

    /// <summary>
    /// Main area of a container. It holds only a visibility flag; the controls shown in it live in
    /// VueContainer.mainitems.
    /// </summary>
    public class VueContainerMain {
        #region 属性
        // main区域的显示、隐藏
        public bool visible = true;
        #endregion 属性
    }

    /// <summary>
    /// Page container made of header, aside and main areas. The three item lists are List of
    /// object, so any control class from these files can be placed in them and is serialised with
    /// its own fields. Each list starts empty, never null, so a new container serialises its areas
    /// as empty arrays.
    /// </summary>
    public class VueContainer{
        #region 属性
        public string type = "container";
        public List<Object> mainitems = new List<object>();
        public List<Object> headeritems = new List<object>();
        public List<Object> asideitems = new List<object>();
        /// <summary>
        /// 主布局附加样式
        /// </summary>
        public string maincss = "";
        /// <summary>
        /// 主布局附加样式1
        /// </summary>
        public string maincss1 = "";
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool visible = true;
        /// <summary>
        /// 弹出式窗体显示
        /// </summary>
        public bool flowshow = false;
        /// <summary>
        /// 容器高度
        /// </summary>
        public string height = "100%";
        /// <summary>
        /// Object name of the container, empty by default; no unique value is generated for it
        /// here.
        /// </summary>
        public string name = "";
        /// <summary>
        /// Layout code, "ud" by default. Other codes are not listed among the shown fields.
        /// </summary>
        public string layout = "ud";
        /// <summary>
        /// A new 32 character hex key on every construction: a GUID formatted with its four hyphens
        /// removed. The same pattern is used for every control key in these files. Each
        /// deserialised or copied object gets a fresh key unless the JSON supplies one.
        /// </summary>
        public string key = System.Guid.NewGuid().ToString().Replace("-","");
        public VueContainerHeader header = new VueContainerHeader();
        public VueContainerAside aside = new VueContainerAside();
        public VueContainerMain main = new VueContainerMain();
        #endregion 属性
    }
}
