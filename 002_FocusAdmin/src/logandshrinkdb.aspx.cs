/*
 * Shows founders the database path and size, and lets them shrink the database and clear its log
 * in one click. ShrinkDB_Click runs the shrink and then the log clearing. Each step catches any
 * exception and registers an alert that reloads the page, so a failed shrink does not stop the log
 * step. The page reloads once both have run.
 */
using System;
using System.Data.SqlClient;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// 收缩数据库
	/// </summary>
	public class logandshrinkdb : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Focus.Control.TextBox strDbName;
		protected Focus.Control.TextBox dbsize;
		protected Focus.Control.Button ShrinkDB;

		#region 页面初始化,Load
		protected override void ShowPage()
		{
			if (!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //判断是否第一次被加载
            if(!this.Page.IsPostBack) 
			{
				strDbName.Text = BaseConfigs.GetDbPath;
				// The size is read on first load only, so the value shown stays the pre-shrink
				// size until the reload after the button.
				dbsize.Text = Utils.FormatBytesStr(Globals.GetDbSize());
			}
		}
		#endregion

		/// <summary>
		/// 执行SQL语句
		/// </summary>
		public void ShrinkDateBase() 
		{	  
			try
			{
				DatabaseProvider.GetInstance().ShrinkDataBase();
			}
			catch
			{
				RegisterStartupScript("","<script language=\"javascript\">alert('对不起，此空间或数据库不支持收缩功能!');window.location.href='logandshrinkdb.aspx';</script>");
			}
		}

		/// <summary>
		/// 清理日志
		/// </summary>
		public void ClearDBLog()
		{
			try
			{
				DatabaseProvider.GetInstance().ClearDBLog();
			} 
			catch 
			{
				RegisterStartupScript("","<script language=\"javascript\">alert('对不起，此空间或数据库不支持清除日志功能!');window.location.href='logandshrinkdb.aspx';</script>");
			}
		}

		/// <summary>
		/// 收缩数据库
		/// </summary>
		protected void ShrinkDB_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
                ShrinkDateBase();
				ClearDBLog();
				LoadRegisterStartupScript("PAGE", "window.location.href='logandshrinkdb.aspx';");
			}
		}
	}
}
