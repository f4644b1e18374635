/*
 * Server operations for bill type 1300, reached through ServerOperation.Run by reflection with
 * codes such as Chhs_StartInputBill_Insert, so when called that way each runs inside one
 * transaction. Every method takes a parameter DataSet and returns a DataSet: queries read (Name,
 * Value) conditions, while Insert and Update read Main and Detail tables. Update, Delete and Check
 * first call Unchecked, so a checked bill changes only after AbandonCheck clears Checker. Detail
 * lines are replaced as a whole, never edited in place.
 */
using System;
using System.Data;

namespace ZENLEREX.Server.Chhs
{
	/// <summary>
	/// 期初入库单(单据类型 1300)的服务器端操作。
	/// </summary>
	public static class Chhs_StartInputBillOperation
	{
		/// <summary>
		/// Shared SELECT for the list and single-bill queries; the LEFT JOINs keep bills whose
		/// company or checker has no match, giving null names. The trailing space lets callers
		/// append AND clauses directly.
		/// </summary>
		private const string SelectMain = "SELECT m.InOutMainID, m.InOutCode, m.CompanyID, c.CompanyName, m.BillDate, m.PriceMode, m.Checker, u.UserName AS CheckerName, m.CheckDate "
			+ "FROM InOutMain m LEFT JOIN Company c ON c.CompanyID = m.CompanyID LEFT JOIN Users u ON u.UserCode = m.Checker WHERE m.BillType = 1300 ";

		/// <summary>按单据号(包含)、日期起止、公司查询单据</summary>
		public static DataSet ConditionQuery(DataSet para)
		{
			// Each filter is optional: Condition returns null for absent or empty values, and '@pN
			// IS NULL OR ...' then switches that filter off. E.g. only InOutCode=05 gives @p0='05'
			// and the rest null, so every type-1300 bill whose code contains 05 is returned,
			// ordered by code.
			return ServerOperation.Result(ServerOperation.Query(SelectMain
				+ "AND (@p0 IS NULL OR m.InOutCode LIKE '%' || @p0 || '%') AND (@p1 IS NULL OR m.BillDate >= @p1) "
				+ "AND (@p2 IS NULL OR m.BillDate <= @p2) AND (@p3 IS NULL OR m.CompanyID = @p3) ORDER BY m.InOutCode",
				ServerOperation.Condition(para, "InOutCode"), ServerOperation.Condition(para, "BillDateFrom"),
				ServerOperation.Condition(para, "BillDateTo"), ServerOperation.Condition(para, "CompanyID")));
		}

		/// <summary>单据表头(表 Main)与明细(表 Detail)</summary>
		public static DataSet QueryOne(DataSet para)
		{
			string id = ServerOperation.Condition(para, "InOutMainID");
			DataTable main = ServerOperation.Query(SelectMain + "AND m.InOutMainID = @p0", id);
			// Lines are ordered by InOutDetailID so they come back in a stable order.
			DataTable detail = ServerOperation.Query("SELECT * FROM InOutDetail WHERE InOutMainID = @p0 ORDER BY InOutDetailID", id);
			// The names matter: FrmBill.QueryOperation and BillBrowseData read ds.Tables["Main"]
			// and ds.Tables["Detail"].
			main.TableName = "Main";
			detail.TableName = "Detail";
			return ServerOperation.Result(main, detail);
		}

		public static DataSet Insert(DataSet para)
		{
			// Only the first Main row is read; the client supplies the ID and code. Checker is not
			// written, so a new bill starts unchecked.
			DataRow main = para.Tables["Main"].Rows[0];
			ServerOperation.Execute("INSERT INTO InOutMain (InOutMainID, BillType, InOutCode, CompanyID, BillDate, PriceMode) VALUES (@p0, 1300, @p1, @p2, @p3, @p4)",
				main["InOutMainID"], main["InOutCode"], main["CompanyID"], main["BillDate"], main["PriceMode"]);
			SaveDetail(para, main["InOutMainID"]);
			return new DataSet();
		}

		public static DataSet Update(DataSet para)
		{
			DataRow main = para.Tables["Main"].Rows[0];
			// A missing or checked bill is rejected before any write. InOutCode and BillType are
			// not in the SET list, so a bill keeps its first number.
			Unchecked(main["InOutMainID"], "当前单据已审核,不能修改！");
			ServerOperation.Execute("UPDATE InOutMain SET CompanyID = @p1, BillDate = @p2, PriceMode = @p3 WHERE InOutMainID = @p0",
				main["InOutMainID"], main["CompanyID"], main["BillDate"], main["PriceMode"]);
			SaveDetail(para, main["InOutMainID"]);
			return new DataSet();
		}

		public static DataSet Delete(DataSet para)
		{
			string id = ServerOperation.Condition(para, "InOutMainID");
			Unchecked(id, "当前单据已审核,不能删除！");
			// Lines are deleted before the header row.
			ServerOperation.Execute("DELETE FROM InOutDetail WHERE InOutMainID = @p0", id);
			ServerOperation.Execute("DELETE FROM InOutMain WHERE InOutMainID = @p0", id);
			return new DataSet();
		}

		/// <summary>审核：记录审核人(Checker)与审核日期(CheckDate)</summary>
		public static DataSet Check(DataSet para)
		{
			string id = ServerOperation.Condition(para, "InOutMainID");
			Unchecked(id, "当前单据已审核！");
			// Checker and CheckDate come from the condition table; because Unchecked runs first, a
			// second Check fails with its message.
			ServerOperation.Execute("UPDATE InOutMain SET Checker = @p1, CheckDate = @p2 WHERE InOutMainID = @p0",
				id, ServerOperation.Condition(para, "Checker"), ServerOperation.Condition(para, "CheckDate"));
			return new DataSet();
		}

		public static DataSet AbandonCheck(DataSet para)
		{
			// The checked state is tested inside the UPDATE itself: zero affected rows means the
			// bill is missing or not checked, and both cases report as not checked.
			if (ServerOperation.Execute("UPDATE InOutMain SET Checker = NULL, CheckDate = NULL WHERE InOutMainID = @p0 AND Checker IS NOT NULL",
				ServerOperation.Condition(para, "InOutMainID")) == 0) throw new Exception("当前单据未审核！");
			return new DataSet();
		}

		/// <summary>单据不存在或已审核时拒绝</summary>
		private static void Unchecked(object id, string message)
		{
			// A bill counts as checked when Checker is non-null; CheckDate is not consulted.
			DataTable bill = ServerOperation.Query("SELECT Checker FROM InOutMain WHERE InOutMainID = @p0", id);
			if (bill.Rows.Count == 0) throw new Exception("当前单据不存在！");
			if (bill.Rows[0][0] != DBNull.Value) throw new Exception(message);
		}

		private static void SaveDetail(DataSet para, object id)
		{
			// Existing lines are deleted, then each Detail row is inserted, so an empty Detail
			// table leaves the bill with no lines.
			ServerOperation.Execute("DELETE FROM InOutDetail WHERE InOutMainID = @p0", id);
			foreach (DataRow line in para.Tables["Detail"].Rows)
				ServerOperation.Execute("INSERT INTO InOutDetail (InOutMainID, MaterialCode, FactInQuantity, FactPrice, FactInMoney, PlanPrice, PlanMoney) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
					id, line["MaterialCode"], line["FactInQuantity"], line["FactPrice"], line["FactInMoney"], line["PlanPrice"], line["PlanMoney"]);
		}
	}
}
