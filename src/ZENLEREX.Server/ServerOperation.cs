/*
 * Server side over one shared SQLite connection. Open must run first; Run then dispatches an
 * operation code by reflection to a static method that takes and returns a DataSet, wraps the call
 * in a transaction and turns any exception into an Exception table. Query, Execute and Command
 * bind positional arguments as @p0, @p1 and so on, and Condition reads named values from the first
 * parameter table. The remaining public methods are shared operations addressed by codes without
 * '_'.
 */
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace ZENLEREX.Server
{
	/// <summary>
	/// 服务器端：按操作代码执行操作，返回结果数据集；失败时首表为 Exception(Message)。
	/// 代码 "模块_单据_操作" 执行 ZENLEREX.Server.模块.模块_单据Operation 的静态方法"操作"，
	/// 不含 "_" 的代码执行本类的同名方法。
	/// </summary>
	public static class ServerOperation
	{
		private static SqliteConnection connection;

		/// <summary>
		/// 打开数据库文件；文件不存在时以数据库脚本创建。
		/// </summary>
		public static void Open(string dataBaseFile)
		{
			// Calling Open again replaces the static connection, disposing the old one first.
			if (connection != null) connection.Dispose();
			// Existence is checked before the connection opens, because opening a missing SQLite
			// file creates it empty.
			bool create = !File.Exists(dataBaseFile);
			connection = new SqliteConnection("Data Source=" + dataBaseFile);
			connection.Open();
			if (!create) return;
			// The embedded ZENLEREX.sql script is read whole and run through Execute to build the
			// schema.
			using (StreamReader script = new StreamReader(typeof(ServerOperation).Assembly.GetManifestResourceStream("ZENLEREX.sql")))
				Execute(script.ReadToEnd());
		}

		public static DataSet Run(string operationCode, DataSet para)
		{
			try
			{
				// Example: Chhs_StartInputBill_Check splits at the last '_' into method Check;
				// text up to the first '_' gives namespace Chhs, and the type is
				// ZENLEREX.Server.Chhs.Chhs_StartInputBillOperation. For Company there is no '_',
				// so last is -1, the type is this class and Substring(0) is the whole code.
				int last = operationCode.LastIndexOf('_');
				Type type = last < 0 ? typeof(ServerOperation)
					: Type.GetType("ZENLEREX.Server." + operationCode.Substring(0, operationCode.IndexOf('_')) + "." + operationCode.Substring(0, last) + "Operation", true);
				// Commit runs only after the method returns; an exception leaves the using block
				// without it, and disposing an uncommitted transaction rolls it back.
				using (SqliteTransaction transaction = connection.BeginTransaction())
				{
					DataSet ds = (DataSet)type.GetMethod(operationCode.Substring(last + 1)).Invoke(null, new object[] { para });
					transaction.Commit();
					return ds;
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				// The loop above reached the innermost exception, because Invoke wraps method
				// exceptions in TargetInvocationException. Callers detect failure by the presence
				// of this Exception table.
				DataSet ds = new DataSet();
				ds.Tables.Add("Exception").Columns.Add("Message");
				ds.Tables[0].Rows.Add(e.Message);
				return ds;
			}
		}

		public static DataTable Query(string sql, params object[] args)
		{
			DataTable table = new DataTable("ReturnTable");
			// The table is always named ReturnTable; callers rename it when a name matters, as
			// QueryOne does.
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(Command(sql, args))) adapter.Fill(table);
			return table;
		}

		public static int Execute(string sql, params object[] args)
		{
			using (SqliteCommand command = Command(sql, args)) return command.ExecuteNonQuery();
		}

		private static SqliteCommand Command(string sql, object[] args)
		{
			SqliteCommand command = new SqliteCommand(sql, connection);
			// Null arguments become DBNull, so 'IS NULL' tests in the SQL see them as NULL.
			for (int i = 0; i < args.Length; i++) command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
			return command;
		}

		/// <summary>
		/// 参数首表(Name, Value)中名为 name 的值；无或为空时为 null。
		/// </summary>
		public static string Condition(DataSet para, string name)
		{
			// Only the first table is searched, and the first matching row with a non-empty Value
			// wins; a blank Value counts as absent, so blank inputs drop out of the filters.
			foreach (DataRow row in para.Tables[0].Rows)
				if (row["Name"].ToString() == name && row["Value"].ToString() != "") return row["Value"].ToString();
			return null;
		}

		public static DataSet Result(params DataTable[] tables)
		{
			DataSet ds = new DataSet();
			ds.Tables.AddRange(tables);
			return ds;
		}

		/// <summary>录入样式</summary>
		public static DataSet InputStyles(DataSet para)
		{
			return Result(Query("SELECT * FROM InputStyles WHERE StyleCode = @p0 ORDER BY OrderNo", Condition(para, "StyleCode")));
		}

		/// <summary>公司</summary>
		public static DataSet Company(DataSet para)
		{
			return Result(Query("SELECT CompanyID, CompanyName FROM Company ORDER BY CompanyID"));
		}

		/// <summary>操作员的权限；无权限时返回空表</summary>
		public static DataSet Security(DataSet para)
		{
			// A row comes back only if this exact right is granted to this user; the client treats
			// an empty table as denied.
			return Result(Query("SELECT RightCode FROM UserRight WHERE UserCode = @p0 AND RightCode = @p1", Condition(para, "UserCode"), Condition(para, "RightCode")));
		}

		/// <summary>
		/// 新单据ID(全部出入库单的最大ID加一)与单据号(前缀+年月+该类型当月的四位流水号，各公司连续编号，单据号不重复)。
		/// </summary>
		public static DataSet GetBillIdCode(DataSet para)
		{
			string date = Condition(para, "BillDate");
			// The prefix is Prefix plus the yyyyMM of BillDate, or of the current time when no
			// date is given; a null Prefix concatenates as empty.
			string prefix = Condition(para, "Prefix") + (date == null ? DateTime.Now : DateTime.Parse(date)).ToString("yyyyMM");
			// BillID is the largest ID over all bills plus one, whatever their type. BillCode
			// takes the digits after the prefix in this type's matching codes, adds 1 to the
			// largest and pads to four by taking the last four characters of '000'||n. E.g.
			// largest 0007 gives 8, '0008', then prefix+'0008'; with no match it is '0001'.
			return Result(Query("SELECT (SELECT IFNULL(MAX(InOutMainID), 0) + 1 FROM InOutMain) AS BillID, "
				+ "@p1 || SUBSTR('000' || (IFNULL(MAX(CAST(SUBSTR(InOutCode, LENGTH(@p1) + 1) AS INTEGER)), 0) + 1), -4) AS BillCode "
				+ "FROM InOutMain WHERE BillType = @p0 AND InOutCode LIKE @p1 || '%'", Condition(para, "BillType"), prefix));
		}
	}
}
