/*
 * Exposes the base settings as static members backed by one shared ConfigFile, so every getter
 * goes through the change check in ConfigFile.Get and sees edits to base.config on its next call.
 */
using Focus.Common;

namespace Focus.Config
{
    /// <summary>
    /// 基本设置类：读取网站根目录下的 config/base.config（缓存，文件变化后重新读取）。
    /// </summary>
    public class BaseConfigs
    {
        /// <summary>
        /// The path is fixed relative to the application root rather than built from Webpath,
        /// because Webpath is itself read from this file and EmailConfigs builds its path from it.
        /// </summary>
        private static readonly ConfigFile<BaseConfigInfo> file =
            new ConfigFile<BaseConfigInfo>(() => Utils.GetMapPath("~/config/base.config"));

        /// <summary>
        /// 返回基本设置
        /// </summary>
        public static BaseConfigInfo GetBaseConfig()
        {
            return file.Get();
        }

        /// <summary>
        /// 数据库连接串
        /// </summary>
        public static string GetDBConnectString
        {
            get { return GetBaseConfig().Dbconnectstring; }
        }

        /// <summary>
        /// 数据库表前缀
        /// </summary>
        public static string GetTablePrefix
        {
            get { return GetBaseConfig().Tableprefix; }
        }

        /// <summary>
        /// 网站的虚拟路径，以/结尾
        /// </summary>
        public static string GetWebpath
        {
            get
            {
                string webpath = GetBaseConfig().Webpath;
                // e.g. an empty or null value gives /, and /site gives /site/.
                if (string.IsNullOrEmpty(webpath))
                    return "/";
                return webpath.EndsWith("/") ? webpath : webpath + "/";
            }
        }

        /// <summary>
        /// 数据库：SQL Server为数据库名，Access为相对网站路径的数据库文件
        /// </summary>
        public static string GetDbPath
        {
            get { return GetBaseConfig().Dbpath; }
        }

        /// <summary>
        /// 数据库类型，如SqlServer
        /// </summary>
        public static string GetDbType
        {
            get { return GetBaseConfig().Dbtype; }
        }
    }
}
