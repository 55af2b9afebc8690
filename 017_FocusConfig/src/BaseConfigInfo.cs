/*
 * Holds the base settings that XmlSerializer reads from base.config; each property is a plain
 * get/set over a private field, and the field initializers supply the value kept when an element
 * is missing from the file.
 */
using System;

namespace Focus.Config
{
    /// <summary>
    /// 基本设置描述类（config/base.config）：数据库连接、表前缀、网站路径、创始人。
    /// </summary>
    [Serializable]
    public class BaseConfigInfo
    {
        #region 私有字段

        /// <summary>
        /// Empty until loaded from the file; nothing in this class checks the connection string.
        /// </summary>
        private string m_dbconnectstring = "";
        private string m_tableprefix = "fnt_";
        private string m_dbpath = "focus";
        /// <summary>
        /// The default / is the site root; BaseConfigs.GetWebpath adds the trailing slash when a
        /// stored value lacks one.
        /// </summary>
        private string m_webpath = "/";
        private int m_founderuid = 0;
        private string m_dbtype = "SqlServer";

        #endregion

        #region 属性

        /// <summary>
        /// 数据库连接串
        /// </summary>
        public string Dbconnectstring
        {
            // The setters accept any value, including null, so code that reads these properties
            // must allow for empty or null values.
            get { return m_dbconnectstring; }
            set { m_dbconnectstring = value; }
        }

        /// <summary>
        /// 数据库表前缀
        /// </summary>
        public string Tableprefix
        {
            get { return m_tableprefix; }
            set { m_tableprefix = value; }
        }

        /// <summary>
        /// 数据库：SQL Server为数据库名，Access为相对网站路径的数据库文件
        /// </summary>
        public string Dbpath
        {
            get { return m_dbpath; }
            set { m_dbpath = value; }
        }

        /// <summary>
        /// 网站的虚拟路径，以/结尾
        /// </summary>
        public string Webpath
        {
            get { return m_webpath; }
            set { m_webpath = value; }
        }

        /// <summary>
        /// 创始人用户ID，0为未设置
        /// </summary>
        public int Founderuid
        {
            get { return m_founderuid; }
            set { m_founderuid = value; }
        }

        /// <summary>
        /// 数据库类型，如SqlServer
        /// </summary>
        public string Dbtype
        {
            get { return m_dbtype; }
            set { m_dbtype = value; }
        }

        #endregion
    }
}
