using Focus.DBFactory;

namespace Focus.Entity
{/// <summary>
	/// 流程待办转办表  
	///</summary>
	[TableNameAttribute("bs_flowedit")]
	public class bs_flowedit
	{
		/// <summary>
		/// id
		///</summary>
		[KeyFieldAttribute]
		public string id { get; set; }
		/// <summary>
		/// cposcode
		///</summary>
		public string cposcode { get; set; }
		/// <summary>
		/// cposcode1
		///</summary>
		public string cposcode1 { get; set; }
		/// <summary>
		/// copercode
		///</summary>
		public string copercode { get; set; }
		/// <summary>
		/// copercode1
		///</summary>
		public string copercode1 { get; set; }
		/// <summary>
		/// ball
		///</summary>
		public string ball { get; set; }
		/// <summary>
		/// bexec
		///</summary>
		public string bexec { get; set; }
		/// <summary>
		/// 转办1、代理2
		///</summary>
		public string ctype { get; set; }
	}
}
