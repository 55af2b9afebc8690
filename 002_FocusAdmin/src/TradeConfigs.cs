/*
 * Holds the online payment account settings as an XML-serializable object and reads or writes them
 * as config/trade.config under the site's web path. GetConfig hands back a fresh default object
 * when the file is absent and otherwise deserializes it. SaveConfig replaces the whole file from
 * the object it is given. The two calls share only the path from ConfigFilePath, so saving and
 * then reading returns the same public property values.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Focus.Common;

namespace Focus.Config
{
    /// <summary>
    /// 在线支付帐号设置(config/trade.config)
    /// </summary>
    [Serializable]
    public class TradeConfigInfo
    {
        /// <summary>
        /// These initial values are what a caller sees when the file is missing. They also survive
        /// when a saved file lacks an element, because XmlSerializer builds the object through the
        /// parameterless constructor and only sets the members it finds.
        /// </summary>
        private string m_tradename = "alipay";
        private string m_inputcharset = "utf-8";
        private string m_acount = "";
        private string m_partner = "";
        private string m_sign = "";
        private string m_returnurl = "";
        private string m_notifyurl = "";

        /// <summary>
        /// 支付接口名称(如 alipay)
        /// </summary>
        public string Tradename
        {
            get { return m_tradename; }
            set { m_tradename = value; }
        }

        /// <summary>
        /// 编码方式
        /// </summary>
        public string Inputcharset
        {
            get { return m_inputcharset; }
            set { m_inputcharset = value; }
        }

        /// <summary>
        /// 帐号
        /// </summary>
        public string Acount
        {
            get { return m_acount; }
            set { m_acount = value; }
        }

        /// <summary>
        /// 商户ID
        /// </summary>
        public string Partner
        {
            get { return m_partner; }
            set { m_partner = value; }
        }

        /// <summary>
        /// 安全校验码
        /// </summary>
        public string Sign
        {
            get { return m_sign; }
            set { m_sign = value; }
        }

        /// <summary>
        /// 返回地址
        /// </summary>
        public string Returnurl
        {
            get { return m_returnurl; }
            set { m_returnurl = value; }
        }

        /// <summary>
        /// 通知地址
        /// </summary>
        public string Notifyurl
        {
            get { return m_notifyurl; }
            set { m_notifyurl = value; }
        }
    }

    /// <summary>
    /// 在线支付帐号设置的读取与保存
    /// </summary>
    public class TradeConfigs
    {
        /// <summary>
        /// 设置文件的物理路径
        /// </summary>
        public static string ConfigFilePath
        {
            // The path is rebuilt on every access from BaseConfigs.GetWebpath, so GetConfig and
            // SaveConfig always resolve the same location.
            get { return Utils.GetMapPath(BaseConfigs.GetWebpath + "config/trade.config"); }
        }

        /// <summary>
        /// 读取设置, 文件不存在时返回默认设置
        /// </summary>
        public static TradeConfigInfo GetConfig()
        {
            string path = ConfigFilePath;
            // A missing file yields defaults instead of an exception, so the settings page can
            // show a form before anything has been saved.
            if (!File.Exists(path))
            {
                return new TradeConfigInfo();
            }
            // ReadWrite sharing lets other handles stay open during the read. A save that is in
            // progress still blocks this open, because SaveConfig opens the file with
            // FileShare.None.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (TradeConfigInfo)new XmlSerializer(typeof(TradeConfigInfo)).Deserialize(fs);
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public static bool SaveConfig(TradeConfigInfo info)
        {
            // FileMode.Create truncates any existing file, so the XML is replaced wholesale rather
            // than merged. Errors propagate as exceptions, so true is returned only after the
            // write finished.
            using (FileStream fs = new FileStream(ConfigFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                new XmlSerializer(typeof(TradeConfigInfo)).Serialize(fs, info);
            }
            return true;
        }
    }
}
