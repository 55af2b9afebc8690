/*
 * Static wrappers over the database provider for per-sort records: existence checks, image
 * updates, deletes, single-record reads and tag lists. The image, delete and title calls turn any
 * exception into false or an empty string, while the existence, read and list calls let provider
 * exceptions through.
 */
namespace Focus.Factory
{
	using System.Data;
	using System.Data.SqlClient;

	using Focus.Common;
	using Focus.Entity;
	using Focus.Data;
	


	/// <summary>
	/// Instr 的摘要说明。
	/// </summary>
	public class Instrs
	{

		/// <summary>
		/// 检测Instr表中是否有此栏目的记录
		/// </summary>
		public static bool IsInstrExist(int sortid)
		{
			return DatabaseProvider.GetInstance().IsInstrExist(sortid);
		}

		/// <summary>
		/// 更新组织参观图片
		/// </summary>
		public static bool UpdateInstrImg(string img,int id)
		{
			try
			{
				DatabaseProvider.GetInstance().UpdateInstrImg(img,id);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 删除栏目的组织参观信息
		/// </summary>
		public static bool DeleteInstr(int sortid)
		{
			try
			{
				DatabaseProvider.GetInstance().DeleteInstr(sortid.ToString());
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 读取某个栏目的组织参观信息
		/// </summary>
		public static InstrInfo GetInstrInfo(int id)
		{
			// Never returns null: when the reader has no row, the result is a blank record whose
			// Sortid is the requested id, with empty strings and zero views.
			InstrInfo ii=new InstrInfo();
			IDataReader reader;
			reader=DatabaseProvider.GetInstance().GetInstrInfo(id);

			if(reader.Read())
			{
				ii.Sortid=int.Parse(reader["sortid"].ToString());
				ii.Title=reader["title"].ToString();
			    ii.Content=reader["content"].ToString();
				ii.Introdution=reader["introdution"].ToString();
				ii.Img=reader["img"].ToString();
				ii.Views=int.Parse(reader["views"].ToString());
				ii.Attachments=reader["attachments"].ToString();
			}
			else
			{
				ii.Sortid=id;
				ii.Title="";
				ii.Content="";
				ii.Introdution="";
				ii.Img="";
				ii.Views=0;
				ii.Attachments="";
			}
			reader.Close();
			return ii;
		}

		/// <summary>
		/// 读取组织参观标题
		/// </summary>
		public static string GetInstrTitle(int id)
		{
			try
			{
				return DatabaseProvider.GetInstance().GetInstrTitle(id);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// 按ID列表获得组织参观列表(用于标签)
		/// </summary>
		public static DataTable GetInstrList(string idlist)
		{		
			// A null or empty idlist goes straight to the provider; only a non-empty list rejected
			// by Utils.IsNumericArray yields an empty table without a database call.
			if(idlist!=null && idlist!="" && !Utils.IsNumericArray(idlist.Split(',')))
			{
				return new DataTable();
			}
			return DatabaseProvider.GetInstance().GetInstrList(idlist);
		}

		/// <summary>
		/// 按父栏目获得其子栏目的组织参观列表(用于标签)
		/// </summary>
		public static DataTable GetInstrList(int parentid)
		{
			// The child-sort string from Sorts.GetChildSort goes through the string overload, so
			// it gets the same list check as caller-supplied lists.
			string condition=Sorts.GetChildSort(parentid);
			return GetInstrList(condition);
		}

	}
}
