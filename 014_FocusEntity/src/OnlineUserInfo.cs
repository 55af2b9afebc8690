namespace Focus.Entity
{
    /// <summary>
    /// 在线用户信息（表 online）
    /// </summary>
    public class OnlineUserInfo
    {
        #region 属性定义
        /// <summary>会员组编号</summary>
        public int Groupid { get; set; }
        /// <summary>IP地址</summary>
        public string Ip { get; set; }
        /// <summary>最后更新时间</summary>
        public string Lastupdatetime { get; set; }
        /// <summary>在线编号</summary>
        public int Olid { get; set; }
        /// <summary>密码</summary>
        public string Password { get; set; }
        /// <summary>真实姓名</summary>
        public string Realname { get; set; }
        /// <summary>会员编号</summary>
        public int Userid { get; set; }
        /// <summary>用户名</summary>
        public string Username { get; set; }
        /// <summary>验证码</summary>
        public string Verifycode { get; set; }
        #endregion
    }
}
