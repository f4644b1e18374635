/*
 * Opens or creates the SQLite database, reads the operator code from app settings, looks up that
 * operator's name, then runs the bill list form as the main window.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using ZENLEREX.Client.Chhs;
using ZENLEREX.Server;
using ZENLEREX.Win.Common;

namespace ZENLEREX
{
	/// <summary>
	/// 程序入口：打开数据库，设置操作员，显示期初入库单列表。
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			ServerOperation.Open(ConfigurationManager.AppSettings["DataBaseFile"]);
			StaticVariable.OperationUserCode = ConfigurationManager.AppSettings["OperationUserCode"];
			// Rows[0] presumes the configured code exists in Users; an unknown code throws here,
			// before any form is shown.
			StaticVariable.OperationUserName = ServerOperation.Query("SELECT UserName FROM Users WHERE UserCode = @p0", StaticVariable.OperationUserCode).Rows[0][0].ToString();
			Application.Run(new Chhs_StartInputBillList());
		}
	}
}
