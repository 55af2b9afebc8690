using System.Web;
using Focus.Common;
using Focus.Cache;
using Focus.Config;

namespace Focus.Factory
{
	/// <summary>
	/// 生成静态页面函数
	/// </summary>
	public class CreateHtml
	{
       #region 生成HTML操作函数
        /// <summary>
        /// 生成静态页
        /// </summary>
        /// <param name="content">页面内容</param>
        /// <returns>是/否</returns>
        public static bool TransHtml(string content)
        {
            // Always returns true, whatever the content.
            return true;
        }
        #endregion
	}
}
