/*
 * Reads and saves the license settings through one shared ConfigFile bound to
 * config/license.config under the site's web path. GetConfig patches a null Serials to an empty
 * array before returning. SaveConfig turns any exception from saving into a false return after
 * calling Reset on the shared file.
 */
using Focus.Common;

namespace Focus.Config
{
    /// <summary>
    /// 授权设置类：读写 config/license.config（缓存，保存或文件变化后重新读取）。
    /// </summary>
    public class LicenseConfigs
    {
        private static readonly ConfigFile<LicenseConfigInfo> file =
            new ConfigFile<LicenseConfigInfo>(() => Utils.GetMapPath(BaseConfigs.GetWebpath + "config/license.config"));

        /// <summary>
        /// 返回授权设置，Serials不为null
        /// </summary>
        public static LicenseConfigInfo GetConfig()
        {
            LicenseConfigInfo info = file.Get();
            // The patch is written into the object that Get returned, so callers can loop over
            // Serials without a null check.
            if (info.Serials == null)
                info.Serials = new Serial[0];
            return info;
        }

        /// <summary>
        /// 保存授权设置
        /// </summary>
        /// <returns>保存成功返回true</returns>
        public static bool SaveConfig(LicenseConfigInfo licenseconfiginfo)
        {
            try
            {
                file.Save(licenseconfiginfo);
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
