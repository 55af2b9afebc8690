using Focus.DBFactory;

namespace Focus.Entity
{/// <summary>
	/// 操作员 
	///</summary>
	[TableNameAttribute("PB_Operator")]
	public class PB_Operator
	{
		/// <summary>
		/// SqlSugar and the JSON serializer need a public parameterless constructor to build rows,
		/// so keep this one if another constructor is added.
		/// </summary>
		public PB_Operator() { }
		/// <summary>
		///操作员编码
		///</summary>
		[KeyFieldAttribute]
		public string cOperCode { get; set; }
		/// <summary>
		///操作员名称
		///</summary>
		public string cOperName { get; set; }
		/// <summary>
		///所属部门
		///</summary>
		public string cDepCode { get; set; }


		/// <summary>
		/// No description is kept for this column; it is mapped by name like the rest.
		/// </summary>
		public string cAvatar { get; set; }
		/// <summary>
		///职位
		///</summary>
		public string cPosition { get; set; }
		/// <summary>
		///操作员密码
		///</summary>
		public string cOperPwd { get; set; }
		/// <summary>
		///操作员jwt密码
		///</summary>
		public string cjwtpwd { get; set; }
		/// <summary>
		///是否外部人员
		///</summary>
		public string bIsOut { get; set; }
		/// <summary>
		///岗位编码
		///</summary>
		public string cRole { get; set; }
		/// <summary>
		///职责
		///</summary>
		public string cduty { get; set; }
		/// <summary>
		///唯一编码
		///</summary>
		public string id { get; set; }
		/// <summary>
		///Openid
		///</summary>
		public string copenid { get; set; }
		/// <summary>
		///照片文件名
		///</summary>
		public string img { get; set; }
		/// <summary>
		///职位序列
		///</summary>
		public string cfscode { get; set; }


		/// <summary>
		/// No description is kept for this column; it is mapped by name like the rest.
		/// </summary>
		public string ccorpcode { get; set; }
		/// <summary>
		///操作员移动电话
		///</summary>
		public string cmobile { get; set; }
		/// <summary>
		///电子邮箱
		///</summary>
		public string cemail { get; set; }
		/// <summary>
		///通过电子邮箱审核
		///</summary>
		public string bemail { get; set; }
		/// <summary>
		///通过移动电话审核
		///</summary>
		public string bmobile { get; set; }
		/// <summary>
		///操作员语言版本
		///</summary>
		public string clang { get; set; }
		/// <summary>
		///个人头像地址
		///</summary>
		public string cimgurl { get; set; }
		/// <summary>
		///关联微信号
		///</summary>
		public string bwx { get; set; }
		/// <summary>
		///个性签名
		///</summary>
		public string cmsg { get; set; }
		/// <summary>
		///微信号，唯一
		///</summary>
		public string cwxid { get; set; }


		/// <summary>
		/// These fields carry no descriptions; every one is a nullable string, so absent values
		/// read back as null rather than an empty or default value.
		/// </summary>
		public string csex { get; set; }
		public string cufpercode { get; set; }
		public string csafelevel { get; set; }


		/// <summary>
		/// The two dates are held as strings, so any ordering or arithmetic on them needs parsing
		/// first; ipwddays is nullable and stays null when the column is empty.
		/// </summary>
		public string dpwddate { get; set; }
		public string dchangedate { get; set; }
		public int? ipwddays { get; set; }


		public string cheadimg { get; set; }
		public string cmailpwd { get; set; }


		/// <summary>
		/// Marked as not a field, so iwxid is never read from or written to PB_Operator; it only
		/// travels in memory or over JSON.
		/// </summary>
		[NotFieldAttribute]
		public int iwxid { get; set; }
		/// <summary>
		/// Spare user-defined columns: 1 to 19 are text, 20 to 24 are nullable decimals, so a value
		/// moved between the two ranges changes type.
		/// </summary>
		public string coperdefine1 { get; set; }
		public string coperdefine2 { get; set; }
		public string coperdefine3 { get; set; }
		public string coperdefine4 { get; set; }
		public string coperdefine5 { get; set; }
		public string coperdefine6 { get; set; }
		public string coperdefine7 { get; set; }
		public string coperdefine8 { get; set; }
		public string coperdefine9 { get; set; }
		public string coperdefine10 { get; set; }
		public string coperdefine11 { get; set; }
		public string coperdefine12 { get; set; }
		public string coperdefine13 { get; set; }
		public string coperdefine14 { get; set; }
		public string coperdefine15 { get; set; }
		public string coperdefine16 { get; set; }
		public string coperdefine17 { get; set; }
		public string coperdefine18 { get; set; }
		public string coperdefine19 { get; set; }
		public decimal? coperdefine20 { get; set; }
		public decimal? coperdefine21 { get; set; }
		public decimal? coperdefine22 { get; set; }
		public decimal? coperdefine23 { get; set; }
		public decimal? coperdefine24 { get; set; }
		/// <summary>
		/// Flag-like columns held as strings, not bool, so callers compare against stored text
		/// values.
		/// </summary>
		public string bloginpwd { get; set; }
		public string bislock { get; set; }
		public string bloginmobile { get; set; }
		public string binner { get; set; }
		public string cdeviceid { get; set; }
		public string cdevlogo { get; set; }
		/// <summary>
		///大区
		///</summary>
		public string cadcode { get; set; }
		/// <summary>
		///小区
		///</summary>
		public string cddcode { get; set; }
		/// <summary>
		///企业微信id
		///</summary>
		public string cwxcode { get; set; }
	}
}
