namespace Focus.Entity
{
    /// <summary>
    /// 会员信息（表 users）
    /// </summary>
    public class UserInfo
    {
        #region 属性定义
        /// <summary>地址</summary>
        public string Address { get; set; }
        /// <summary>验证标志</summary>
        public int Authflag { get; set; }
        /// <summary>验证码</summary>
        public string Authstr { get; set; }
        /// <summary>头像</summary>
        public string Avatar { get; set; }
        /// <summary>城市</summary>
        public string City { get; set; }
        /// <summary>电子邮件</summary>
        public string Email { get; set; }
        /// <summary>性别</summary>
        public int Genter { get; set; }
        /// <summary>会员组编号</summary>
        public int Groupid { get; set; }
        /// <summary>注册时间</summary>
        public string Joindatetime { get; set; }
        /// <summary>最后活动时间</summary>
        public string Lastactivity { get; set; }
        /// <summary>最后登录IP</summary>
        public string Lastip { get; set; }
        /// <summary>最后访问时间</summary>
        public string Lastvisit { get; set; }
        /// <summary>手机</summary>
        public string Mobile { get; set; }
        /// <summary>密码</summary>
        public string Password { get; set; }
        /// <summary>电话</summary>
        public string Phone { get; set; }
        /// <summary>省份</summary>
        public string Province { get; set; }
        /// <summary>真实姓名</summary>
        public string Realname { get; set; }
        /// <summary>注册IP</summary>
        public string Regip { get; set; }
        /// <summary>安全提问</summary>
        public string Secques { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        /// <summary>用户名</summary>
        public string Username { get; set; }
        /// <summary>邮编</summary>
        public string Zipcode { get; set; }
        #endregion
    }
}
