/*
 * Client helpers: rounding for money and unit prices, and the bridge to the server. Callers build
 * a (Name, Value) condition table with NewCondition; ServerRun wraps it in a DataSet, calls
 * ServerOperation.Run in-process and reports success as the absence of an Exception table.
 * Security builds on this to check one right for the current operator.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Server;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统公用函数。
	/// </summary>
	public class CommonFunction
	{
		/// <summary>金额按两位小数四舍五入</summary>
		public static decimal MoneyDeci(decimal value)
		{
			// AwayFromZero: 2.345 gives 2.35 and -2.345 gives -2.35, where the default to-even
			// rounding would give 2.34.
			return Math.Round(value, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>单价按四位小数四舍五入</summary>
		public static decimal UnitPriceDeci(decimal value)
		{
			return Math.Round(value, 4, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 判断操作员是否有权限，无权限时提示。
		/// </summary>
		public static bool Security(string rightCode)
		{
			DataSet ds;
			// A failed server call is treated the same as a missing right.
			if (ServerRun("Security", NewCondition("UserCode", StaticVariable.OperationUserCode, "RightCode", rightCode), out ds) && ds.Tables[0].Rows.Count > 0) return true;
			MessageWindow.Show("您没有此操作的权限！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		/// <summary>
		/// 新建查询条件表(Name, Value)，参数依次为名称与值。
		/// </summary>
		public static DataTable NewCondition(params string[] nameValues)
		{
			DataTable condition = new DataTable("QueryCondition");
			condition.Columns.Add("Name");
			condition.Columns.Add("Value");
			// Arguments are read in pairs, and an odd trailing name is ignored; e.g. ("A","1","B")
			// yields one row.
			for (int i = 0; i + 1 < nameValues.Length; i += 2) condition.Rows.Add(nameValues[i], nameValues[i + 1]);
			return condition;
		}

		/// <summary>
		/// 以查询条件执行服务器操作；失败时 ds 的 Exception 表含错误信息。
		/// </summary>
		public static bool ServerRun(string operationCode, DataTable condition, out DataSet ds)
		{
			DataSet para = new DataSet();
			// A copy is added because a DataTable can belong to only one DataSet; a null condition
			// sends an empty DataSet.
			if (condition != null) para.Tables.Add(condition.Copy());
			return ServerRun(operationCode, para, out ds);
		}

		/// <summary>
		/// 以参数数据集执行服务器操作；失败时 ds 的 Exception 表含错误信息。
		/// </summary>
		public static bool ServerRun(string operationCode, DataSet para, out DataSet ds)
		{
			ds = ServerOperation.Run(operationCode, para);
			return ds.Tables["Exception"] == null;
		}
	}
}
