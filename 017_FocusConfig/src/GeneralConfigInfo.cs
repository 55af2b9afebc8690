using System;

namespace Focus.Config
{
    /// <summary>
    /// 网站设置描述类（config/general.config）。
    /// </summary>
    [Serializable]
    public class GeneralConfigInfo
    {
        /// <summary>
        /// 网站名称
        /// </summary>
        public string Webtitle { get; set; } = "视点网站";

        /// <summary>
        /// 网站地址
        /// </summary>
        public string Weburl { get; set; } = "http://127.0.0.1/";

        /// <summary>
        /// ICP备案号
        /// </summary>
        public string Icp { get; set; } = "";

        /// <summary>
        /// 是否记录后台操作日志：1记录
        /// </summary>
        public int Adminvistlog { get; set; } = 1;

        /// <summary>
        /// 前台模板目录名
        /// </summary>
        public string Templatepath { get; set; } = "default";

        /// <summary>
        /// 页面访问方式（0动态）
        /// </summary>
        public int Staticvisutaltype { get; set; } = 0;

        /// <summary>
        /// Cookie作用域
        /// </summary>
        public string Cookiedomain { get; set; } = "";

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int Pagesize { get; set; } = 20;

        /// <summary>
        /// 图片列表每页记录数
        /// </summary>
        public int Imgpagesize { get; set; } = 12;

        /// <summary>
        /// 登录后返回的页面
        /// </summary>
        public string Loginback { get; set; } = "";

        /// <summary>
        /// 在线超时时间（分钟）
        /// </summary>
        public int Onlinetimeout { get; set; } = 20;

        /// <summary>
        /// 新发布信息的状态：1直接通过，0需要审核
        /// </summary>
        public int Newsstate { get; set; } = 1;

        /// <summary>
        /// 无权浏览时的提示
        /// </summary>
        public string Viewflagmessage { get; set; } = "";

        /// <summary>
        /// 是否允许匿名评论
        /// </summary>
        public int Commentanonymous { get; set; } = 1;

        /// <summary>
        /// 评论是否需要审核
        /// </summary>
        public int Commentmustcheck { get; set; } = 0;

        /// <summary>
        /// 是否允许匿名留言
        /// </summary>
        public int Liuyananonymous { get; set; } = 1;

        /// <summary>
        /// 留言是否需要审核
        /// </summary>
        public int Liuyanmustcheck { get; set; } = 0;

        /// <summary>
        /// 启用验证码的页面，逗号分隔，如 login.aspx
        /// </summary>
        public string Seccodestatus { get; set; } = "";

        /// <summary>
        /// 网站空间大小（MB），-1不限制
        /// </summary>
        public int Webspace { get; set; } = -1;

        /// <summary>
        /// 页面扩展名
        /// </summary>
        public string Extname { get; set; } = "aspx";

        /// <summary>
        /// 网站是否关闭：1关闭
        /// </summary>
        public int Closed { get; set; } = 0;

        /// <summary>
        /// 网站关闭的原因
        /// </summary>
        public string Closedreason { get; set; } = "";

        /// <summary>
        /// 后台登录方式
        /// </summary>
        public int Logintype { get; set; } = 0;

        /// <summary>
        /// 允许访问后台的IP，每行一个，可用*通配
        /// </summary>
        public string Adminipaccess { get; set; } = "";

        /// <summary>
        /// 允许访问网站的IP，每行一个，可用*通配
        /// </summary>
        public string Ipaccess { get; set; } = "";

        /// <summary>
        /// 禁止访问的IP，每行一个，可用*通配
        /// </summary>
        public string Ipdenyaccess { get; set; } = "";

        /// <summary>
        /// 上传图片是否加水印
        /// </summary>
        public int Allowwatermark { get; set; } = 0;

        /// <summary>
        /// 水印位置1-9（按行从左上到右下），其它值不加水印
        /// </summary>
        public int Watermarkstatus { get; set; } = 9;

        /// <summary>
        /// 水印类型：0文字，1图片
        /// </summary>
        public int Watermarktype { get; set; } = 0;

        /// <summary>
        /// 图片附件最大高度，0不限制
        /// </summary>
        public int Attachimgmaxheight { get; set; } = 0;

        /// <summary>
        /// 图片附件最大宽度，0不限制
        /// </summary>
        public int Attachimgmaxwidth { get; set; } = 0;

        /// <summary>
        /// JPG图片质量0-100
        /// </summary>
        public int Attachimgquality { get; set; } = 80;

        /// <summary>
        /// 文字水印，{1}网站名称 {2}网站地址 {3}日期 {4}时间
        /// </summary>
        public string Watermarktext { get; set; } = "";

        /// <summary>
        /// 水印图片（watermark目录下）
        /// </summary>
        public string Watermarkpic { get; set; } = "watermark.gif";

        /// <summary>
        /// 文字水印字体
        /// </summary>
        public string Watermarkfontname { get; set; } = "Tahoma";

        /// <summary>
        /// 文字水印大小
        /// </summary>
        public int Watermarkfontsize { get; set; } = 12;

        /// <summary>
        /// 图片水印不透明度1-10
        /// </summary>
        public int Watermarktransparency { get; set; } = 5;

        /// <summary>
        /// 访问量初始值
        /// </summary>
        public float Pageview { get; set; } = 0;

        /// <summary>
        /// 计数器显示方式
        /// </summary>
        public int Countertype { get; set; } = 0;

        /// <summary>
        /// 计数器图片样式，"0"为文字
        /// </summary>
        public string Counterstyle { get; set; } = "0";

        /// <summary>
        /// 是否统计访问量：1统计
        /// </summary>
        public int Counterbreak { get; set; } = 1;

        /// <summary>
        /// 是否启用在线客服
        /// </summary>
        public int Qqonline { get; set; } = 0;

        /// <summary>
        /// 加密密钥
        /// </summary>
        public string Passwordkey { get; set; } = "";

        /// <summary>
        /// 版权信息
        /// </summary>
        public string Copyright { get; set; } = "";
    }
}
