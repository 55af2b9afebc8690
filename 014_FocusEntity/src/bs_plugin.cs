/*
 * A configuration row for one plugin. It holds a class name and DLL name, code, name, plugin and
 * product types, a dataset id and auth flag, and web and web-service URLs and methods. It also
 * carries a procedure name and before and after scripts or procedures. A group of ck3_ fields
 * holds a form id, account id, app id, app secret, server URL, user name and type for an external
 * connection, while u8transtype and ceaicode hold further product settings.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 插件配置信息表
    /// </summary>
    [TableName("bs_plugin")]
    public class bs_plugin
    {
        [KeyField]
        public string id { get; set; }
        public string cdsid { get; set; }
        public string bauth { get; set; }

        public string cclassname { get; set; }

        public string ccode { get; set; }

        public string cdllname { get; set; }

        public string ceaicode { get; set; }

        public string u8transtype { get; set; }

        public string ck3formid { get; set; }

        public string ck3_acctid { get; set; }
        public string ck3_appid { get; set; }

        public string ck3_appsec { get; set; }

        public string ck3_serverurl { get; set; }

        public string ck3_username { get; set; }
        public string ck3_type { get; set; }

        public string cmethod { get; set; }

        public string cname { get; set; }

        public string cplugintype { get; set; }

        public string cprodtype { get; set; }

        public string cweburl { get; set; }

        public string cwsmethod { get; set; }


        public string cwsurl { get; set; }

        public string cprodname { get; set; }

        public string cafterscript { get; set; }

        public string cafterprod { get; set; }

        public string cafterprod1 { get; set; }

        public string cbeforeprod { get; set; }

    }
}
