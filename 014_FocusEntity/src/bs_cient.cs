/*
 * Two row classes for API access. bs_apiclient holds a client's code, name and csecret string.
 * bs_webapi describes one callable endpoint by path, get or post method, command, input
 * parameters, dataset code and item, parent and id field names. Neither class has logic; both
 * carry TableName and mark id with KeyField.
 */
using Focus.DBFactory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Focus.Entity
{
    [TableName("bs_apiclient")]
    public class bs_apiclient
    {
        [KeyField]
        public string id { get; set; }

        /// <summary>
        /// 客户端编码
        /// </summary>
        public string cclientcode { get; set; }

        /// <summary>
        /// 客户端名称
        /// </summary>
        public string cclientname { get; set; }

        public string csecret { get; set; }
    }


    //能力找对应方法
    [TableName("bs_webapi")]
    public class bs_webapi
    {
        /// <summary>
        /// Every bs_webapi property starts as an empty string, so a new instance has no null
        /// members until one is set to null.
        /// </summary>
        [KeyField]
        public string id { get; set; } = "";
        /// <summary>
        /// 输入参数
        /// </summary>
        public string cinpara { get; set; } = "";
        /// <summary>
        /// 命令类型
        /// </summary>
        public string ccommand { get; set; } = "";

        public string csourcecode { get; set; } = "";

        public string capitype { get; set; } = "";

        public string cpath { get; set; } = "";

        /// <summary>
        /// get方法或post方法
        /// </summary>
        public string cmethod { get; set; } = "";
        /// <summary>
        /// 访问是否要授权
        /// </summary>
        public string bauth { get; set; } = "";
        /// <summary>
        /// 数据集代码
        /// </summary>
        public string cdscode { get; set; } = "";

        public string citemsfield { get; set; } = "";


        public string cotherfields { get; set; } = "";


        public string cparentid { get; set; } = "";

        public string cidfiled { get; set; } = "";
    }
}
