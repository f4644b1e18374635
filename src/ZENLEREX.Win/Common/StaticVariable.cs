/*
 * Process-wide values: the message title and the current operator, which Main fills before any
 * form opens.
 */
using System;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统全局变量。
	/// </summary>
	public class StaticVariable
	{
		/// <summary>消息窗口标题</summary>
		public static string MessageBoxTitle = "系统提示";
		/// <summary>操作员编码</summary>
		public static string OperationUserCode = "";
		/// <summary>操作员名称</summary>
		public static string OperationUserName = "";

		/// <summary>当前日期时间</summary>
		public static DateTime NewDateTime
		{
			get { return DateTime.Now; }
		}
	}
}
