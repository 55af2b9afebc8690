/*
 * Reads and writes the mail settings through a static ConfigFile whose path is built from the
 * site's Webpath, so email.config sits under config in the site's virtual root.
 */
using Focus.Common;

namespace Focus.Config
{
    /// <summary>
    /// 邮件设置类：读写 config/email.config（缓存，保存或文件变化后重新读取）。
    /// </summary>
    public class EmailConfigs
    {
        private static readonly ConfigFile<EmailConfigInfo> file =
            new ConfigFile<EmailConfigInfo>(() => Utils.GetMapPath(BaseConfigs.GetWebpath + "config/email.config"));

        /// <summary>
        /// 返回邮件设置
        /// </summary>
        public static EmailConfigInfo GetConfig()
        {
            return file.Get();
        }

        /// <summary>
        /// 保存邮件设置
        /// </summary>
        /// <returns>保存成功返回true</returns>
        public static bool SaveConfig(EmailConfigInfo emailconfiginfo)
        {
            try
            {
                file.Save(emailconfiginfo);
                return true;
            }
            catch (System.Exception)
            {
                // After any failure the cache is dropped, so the next read reflects whatever is on
                // disk.
                file.Reset();
                return false;
            }
        }
    }
}
