using System.Collections.Generic;
using Newtonsoft.Json;

namespace Focus.Entity
{
    /// <summary>
    /// 表单控件
    /// </summary>
    public class VueForm{
        #region 属性
        /// <summary>
        /// form表单类型
        /// </summary>
        public string type = "form";
        /// <summary>
        /// 表单控件中标签的宽度
        /// eg:'100px'
        /// 作用：设置表单中控件标签的宽度
        /// </summary>
        public string labelWidth = "100px";
        /// <summary>
        /// 控制大小
        /// </summary>
        public string uiSize = "small";
        /// <summary>
        /// 作用：制定是否是在移动设备上使用如果true则为移动设备上使用
        ///       如果false则为在web端使用
        /// </summary>
        public string mobilestyle = "mobile";
        /// <summary>
        /// 控制大小
        /// </summary>
        public string uiSize1 = "medium";
        /// <summary>
        ///对齐方式
        ///对于表格内的对齐方式
        /// </summary>
        public string labelPosition = "right";
        /// <summary>
        ///对齐方式
        ///对于纯文本的对齐方式
        /// </summary>
        public string labelPosition1 = "left";
        /// <summary>
        /// 作用：移动端是否登录统一控制的参数
        /// eg:参数为 true 不登录无法使用该控件
        /// </summary>
        public bool checklogin = true;
        /// <summary>
        /// 移动端时底图
        /// 移动端时是否显示背景图片
        /// </summary>
        public bool mobilebgimg = true;
        /// <summary>
        /// 任意表单字段修改后事件
        /// 作用：任意表单字段修改后事件
        /// </summary>
        public string headChange= "";
        /// <summary>
        /// 标题
        /// 作用：         表单标题
        /// eg:      'title':'客服档案'
        /// </summary>
        public string title = "";
        /// <summary>
        /// 表头录入后执行的事件 inputvoucher
        /// 作用：表头录入后执行的事件
        /// </summary>
        public string aftervoucherinit = "";
        #endregion 属性

    }

    /// <summary>
    /// Root of a form page: the form settings plus the list of its top-level controls. list holds
    /// object, so each control is serialised with its own fields, including its type, its key and
    /// any child controls it contains.
    /// </summary>
    public class FormControlList {
        #region 属性
        /// <summary>
        /// 表单数据
        /// 具体表单格式
        /// </summary>
        public VueForm form = new VueForm();
        /// <summary>
        /// 需要显示的、能操作的部件列表
        /// 表单中包含的控件
        /// </summary>
        public List<object> list = new List<object>();
        #endregion 属性

    }
}
