/*
 * Reads and saves the online customer-service settings through one shared ConfigFile bound to
 * config/qqkefu.config under the site's web path. GetConfig hands back whatever Get returns.
 * SaveConfig reports failure as false instead of throwing, and calls Reset on the shared file
 * first.
 */
using Focus.Common;

namespace Focus.Config
{
    /// <summary>
    /// 在线客服设置类：读写 config/qqkefu.config（缓存，保存或文件变化后重新读取）。
    /// </summary>
    public class QQKefuConfigs
    {
        private static readonly ConfigFile<QQKefuConfigInfo> file =
            new ConfigFile<QQKefuConfigInfo>(() => Utils.GetMapPath(BaseConfigs.GetWebpath + "config/qqkefu.config"));

        /// <summary>
        /// 返回在线客服设置
        /// </summary>
        public static QQKefuConfigInfo GetConfig()
        {
            return file.Get();
        }

        /// <summary>
        /// 保存在线客服设置
        /// </summary>
        /// <returns>保存成功返回true</returns>
        public static bool SaveConfig(QQKefuConfigInfo qqkefuconfiginfo)
        {
            try
            {
                // Any exception raised while writing the caller's object is caught below, so
                // callers only see true or false.
                file.Save(qqkefuconfiginfo);
                return true;
            }
            catch (System.Exception)
            {
                file.Reset();
                return false;
            }
        }
    }
}
