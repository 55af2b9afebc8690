/*
 * A settings row for the whole system. It covers mail and SMS gateway settings, messaging app ids,
 * secrets and tokens, a location and range, approval memo texts, login options and password rules,
 * and file and directory settings. Most switches are strings rather than bools. A few counts and
 * limits are ints, nullable ints or nullable decimals, where null stays distinct from zero. The
 * key is an int id, unlike the string keys of the other rows.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_syspara")]
    public class bs_syspara
    {
        /// <summary>
        /// An explicit parameterless constructor. No property has an initializer, so every string
        /// starts null, each int at 0 and each nullable at null.
        /// </summary>
        public bs_syspara()
        { }

        [KeyField]
        public int id { get; set; }

        public string cgeyan { get; set; }

        public string chostemail { get; set; }

        public string csoketurl { get; set; }

        public string bvalidatecode { get; set; }

        public string cmpappid { get; set; }

        public string cmpsecret { get; set; }

        public string cmptoken { get; set; }

        public string bfreelimit { get; set; }

        /// <summary>
        /// iminutes is a plain int, so an unset value reads as 0 rather than null.
        /// </summary>
        public int iminutes { get; set; }

        public string cexchangsrvurl { get; set; }

        public string csmsurl { get; set; }

        public string csmstype { get; set; }

        public string cemailpwd { get; set; }

        public string cemailname { get; set; }

        public string csmtpurl { get; set; }

        public string csmsuser { get; set; }

        public string csmspwd { get; set; }

        public string chosturl { get; set; }

        public string cusername { get; set; }

        public string ctempid { get; set; }


        public string cnotetmpid { get; set; }

        /// <summary>
        /// lntitude is kept as spelled. It, latitude and irange are all strings, so any numeric use
        /// needs parsing.
        /// </summary>
        public string lntitude { get; set; }

        public string latitude { get; set; }

        public string irange { get; set; }

        public string cwordflowid { get; set; }

        public string cfiletype { get; set; }

        /// <summary>
        /// dcreatetime and dmodifytime are nullable DateTime, unlike the string dates used by the
        /// other rows here.
        /// </summary>
        public DateTime? dcreatetime { get; set; }

        public DateTime? dmodifytime { get; set; }

        public string cbsign { get; set; }

        public string bsign { get; set; }

        public string bwxnotice { get; set; }

        public string bemailnotice { get; set; }

        public string cpassmemo { get; set; }

        public string crejectmemo { get; set; }

        public string cbackmemo { get; set; }

        public string cmailtype { get; set; }

        /// <summary>
        /// 密匙
        /// </summary>
        public string csecret { get; set; }

        /// <summary>
        /// 账号密码登录
        /// </summary>
        public string bloginpwd { get; set; }


        /// <summary>
        /// 手机验证登录
        /// </summary>
        public string bloginmobile { get; set; }

        /// <summary>
        /// 密码必须需要包含大写
        /// </summary>
        public string bpwdcapital { get; set; }

        /// <summary>
        /// 密码必须拥有小写
        /// </summary>
        public string bpwdlowercase { get; set; }

        /// <summary>
        /// 密码包含数字
        /// </summary>
        public string bpwdnum { get; set; }

        public string cinitpwd { get; set; }

        /// <summary>
        /// 密码最小长度
        /// </summary>
        public int? ipwdlen { get; set; }

        /// <summary>
        /// 密码不能包含用户账号
        /// </summary>
        public string bpwdusercode { get; set; }

        /// <summary>
        /// 密码强度不低于
        /// </summary>
        public string bpwdcheck { get; set; }

        /// <summary>
        /// ipwdcount is a nullable decimal while ipasscount is a nullable int; on either, null is
        /// distinct from 0.
        /// </summary>
        public decimal? ipwdcount { get; set; }

        /// <summary>
        /// 移动端开启转账短信验证
        /// </summary>
        public string bmobileauth { get; set; }

        public int? ipasscount { get; set; }

        public string cpwdword { get; set; }

        /// <summary>
        /// ccorpid, ccontactsecret, caeskey and ctoken form one group of strings; the cdd fields
        /// form a second group with their own corp ids, app id and secret.
        /// </summary>
        public string ccorpid { get; set; }

        public string ccontactsecret { get; set; }

        public string caeskey { get; set; }

        public string ctoken { get; set; }

        public string bsysdel { get; set; }

        public string cbasedir { get; set; }

        public string bface { get; set; }

        public string cinnerurl { get; set; }

        public string cddcorpid { get; set; }

        public string cddappid { get; set; }

        public string cddsecret { get; set; }

        public string cddcorpid1 { get; set; }
    }
}
