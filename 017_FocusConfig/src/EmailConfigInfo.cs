using System;

namespace Focus.Config
{
    /// <summary>
    /// 邮件设置描述类（config/email.config）。
    /// </summary>
    [Serializable]
    public class EmailConfigInfo
    {
        /// <summary>
        /// SMTP服务器
        /// </summary>
        public string Smtp { get; set; } = "127.0.0.1";

        /// <summary>
        /// 系统发信邮箱
        /// </summary>
        public string Sysemail { get; set; } = "";

        /// <summary>
        /// SMTP用户名，为空时不验证
        /// </summary>
        public string Username { get; set; } = "";

        /// <summary>
        /// SMTP密码
        /// </summary>
        public string Password { get; set; } = "";

        /// <summary>
        /// 群发邮件的内容模板，{webtitle}为网站名称，{weburl}为网站地址
        /// </summary>
        public string Emailcontent { get; set; } = "";
    }
}
