using Focus.DBFactory;

namespace Focus.Entity
{/// <summary>
	/// 工作流程配置表记录  
	///</summary>
	[TableNameAttribute("bs_floweditlog")]
	public class bs_floweditlog
	{
		/// <summary>
		/// bs_floweditlog_id
		///</summary>
		[KeyFieldAttribute]
		public string id { get; set; }
		/// <summary>
		/// 单据号
		///</summary>
		public string cvoucherno { get; set; }
		/// <summary>
		/// bs_floweditid
		///</summary>
		public string cfloweditid { get; set; }
		/// <summary>
		/// add=添加,del=删除,upd=修改
		///</summary>
		public string ctype { get; set; }
		/// <summary>
		/// 旧值
		///</summary>
		public string coldval { get; set; }
		/// <summary>
		/// 新值
		///</summary>
		public string cnewval { get; set; }
		/// <summary>
		/// 修改人
		///</summary>
		public string copercode { get; set; }
		/// <summary>
		/// 修改日期
		///</summary>
		public string ddate { get; set; }
	}
}
