using Focus.Common;

namespace Focus.Config
{
    /// <summary>
    /// 网站设置类：读写 config/general.config。
    /// GetConfig 返回缓存的设置；Serialiaze 保存后丢弃缓存，文件被改动（修改时间或长度变化）时也会重新读取，
    /// 所以后台保存设置后下一次 GetConfig 即得到新值，不依赖 AdminCaches.ReSetConfig()。
    /// </summary>
    public class GeneralConfigs
    {
        private static readonly ConfigFile<GeneralConfigInfo> file =
            new ConfigFile<GeneralConfigInfo>(() => Utils.GetMapPath(BaseConfigs.GetWebpath + "config/general.config"));

        /// <summary>
        /// 返回缓存的网站设置（只读使用，修改请用 Deserialize 得到的新对象）
        /// </summary>
        public static GeneralConfigInfo GetConfig()
        {
            return file.Get();
        }

        /// <summary>
        /// 从配置文件读取网站设置，每次返回新对象
        /// </summary>
        /// <param name="configfilepath">配置文件的物理路径</param>
        public static GeneralConfigInfo Deserialize(string configfilepath)
        {
            return ConfigFile<GeneralConfigInfo>.Load(configfilepath);
        }

        /// <summary>
        /// 保存网站设置到配置文件，并丢弃缓存
        /// </summary>
        /// <param name="configinfo">网站设置</param>
        /// <param name="configfilepath">配置文件的物理路径</param>
        public static void Serialiaze(GeneralConfigInfo configinfo, string configfilepath)
        {
            ConfigFile<GeneralConfigInfo>.Save(configinfo, configfilepath);
            file.Reset();
        }
    }
}
