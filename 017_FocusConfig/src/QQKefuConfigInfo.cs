using System;

namespace Focus.Config
{
    /// <summary>
    /// 在线客服设置描述类（config/qqkefu.config）。
    /// </summary>
    [Serializable]
    public class QQKefuConfigInfo
    {
        /// <summary>
        /// 显示位置：0左侧，1右侧
        /// </summary>
        public int Area { get; set; } = 0;

        /// <summary>
        /// 离左右边缘的距离（像素）
        /// </summary>
        public int Showx { get; set; } = 10;

        /// <summary>
        /// 离顶部的距离（像素）
        /// </summary>
        public int Showy { get; set; } = 300;

        /// <summary>
        /// 样式目录名（images/kefu下）
        /// </summary>
        public string Style { get; set; } = "1";

        /// <summary>
        /// 代码类型
        /// </summary>
        public int Code { get; set; } = 0;

        /// <summary>
        /// 其它在线客服的HTML代码
        /// </summary>
        public string Other { get; set; } = "";
    }
}
