using System;

namespace Focus.Config
{
    /// <summary>
    /// 授权设置描述类（config/license.config）。
    /// </summary>
    [Serializable]
    public class LicenseConfigInfo
    {
        /// <summary>
        /// 已登记的授权码，每个域名一项
        /// </summary>
        public Serial[] Serials { get; set; } = new Serial[0];
    }

    /// <summary>
    /// 一个域名的授权码。
    /// </summary>
    [Serializable]
    public class Serial
    {
        /// <summary>
        /// 绑定的域名（小写，非默认端口时带端口）
        /// </summary>
        public string Domain { get; set; } = "";

        /// <summary>
        /// 授权码（32位大写）
        /// </summary>
        public string Key { get; set; } = "";
    }
}
