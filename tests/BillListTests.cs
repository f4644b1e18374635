/*
 * Tests the bill list window and the two server procedures behind it, driving the window through
 * Ui as a user would. Each test opens a new Ui, which opens a new database file. Seed, run
 * directly or through List, then inserts the same three bills. Query answers the query dialog, and
 * Select moves the current cell before a toolbar button is clicked. Expected codes are built from
 * Month because two seeded bills carry the current year and month in their codes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Chhs;
using ZENLEREX.Server;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Tests
{
	public class BillListTests
	{
		/// <summary>
		/// Current year and month as yyyyMM; for example, the next bill this month is coded Month +
		/// "0003".
		/// </summary>
		public static readonly string Month = DateTime.Now.ToString("yyyyMM");

		/// <summary>Bills 1 (01, old), 2 (02, checked, one line), 3 (01, one line).</summary>
		internal static void Seed()
		{
			// @p0 is bound to Month and || joins it to the serial, so bills 2 and 3 carry this
			// month's codes while their dates stay fixed.
			ServerOperation.Execute("INSERT INTO InOutMain VALUES (1, 1300, '2000010001', '01', '2000-01-05', NULL, NULL, NULL), "
				+ "(2, 1300, @p0 || '0001', '02', '2026-12-01', '实际价', 'admin', '2026-12-02'), (3, 1300, @p0 || '0002', '01', '2026-12-09', NULL, NULL, NULL)", Month);
			ServerOperation.Execute("INSERT INTO InOutDetail (InOutMainID, MaterialCode, FactInQuantity) VALUES (2, 'M2', 5), (3, 'M3', 2)");
		}

		/// <summary>The list window open on the seeded bills.</summary>
		internal static Chhs_StartInputBillList List()
		{
			Seed();
			Chhs_StartInputBillList list = new Chhs_StartInputBillList();
			list.Show();
			return list;
		}

		/// <summary>
		/// The handler is registered before the click so its timer is already polling when the
		/// dialog appears; it fills the inputs and presses OK, and the dialog is then closed.
		/// </summary>
		internal static void Query(Chhs_StartInputBillList list, Action<Chhs_StartInputBillQc> input)
		{
			Ui.WhenShown<Chhs_StartInputBillQc>(qc => { input(qc); qc.OkButton.PerformClick(); });
			Ui.Click(list, "QueryButton");
		}

		internal static void Select(Chhs_StartInputBillList list, int row)
		{
			// row counts the header row, as the grid's indexer does, while the DataGridView rows
			// start at 0, hence row - 1.
			list.gridQuery1.CurrentCell = ((DataGridView)list.gridQuery1).Rows[row - 1].Cells[0];
		}

		[Fact]
		public void QueryListsTheMatchingBillsAndShowsTheCondition()
		{
			using (new Ui())
			{
				Chhs_StartInputBillList list = List();
				Query(list, qc => { ((InputComboBox)Ui.Find(qc, "CompanyID")).SelectedValue = "01"; Ui.Find(qc, "BillDateFrom").Text = "2026/12/1"; });
				// Only bill 3 is company 01 and dated on or after 2026/12/1, so a count of 2 is
				// the header row plus that bill, and row 1 holds its code.
				Assert.Equal(2, list.gridQuery1.Rows.Count);
				Assert.Equal(Month + "0002", list.gridQuery1[1, "InOutCode"]);
				Assert.Equal("查询条件：日期从=2026/12/1  公司=总公司  ", list.TitleBar.Controls["QueryCondition"].Text);
			}
		}

		[Fact]
		public void QueryDialogRefusesAnInvalidDateRestoresItsInputsAndCancelChangesNothing()
		{
			using (Ui ui = new Ui())
			{
				Chhs_StartInputBillList list = List();
				bool stayed = false, restored = false;
				Ui.WhenShown<Chhs_StartInputBillQc>(qc =>
				{
					Ui.Find(qc, "InOutCode").Text = "0002";
					// Month 13 makes the date invalid: OK must leave the dialog open with no
					// condition, and the default button must clear both inputs.
					Ui.Find(qc, "BillDateTo").Text = "2026-13-45";
					qc.OkButton.PerformClick();
					stayed = qc.Visible && qc.QueryCondition == null;
					qc.DefaultButton.PerformClick();
					restored = Ui.Find(qc, "InOutCode").Text == "" && Ui.Find(qc, "BillDateTo").Text == "";
				});
				Ui.Click(list, "QueryButton");
				Assert.Equal(new[] { "日期至不是有效的日期！" }, ui.Messages);
				Assert.True(stayed && restored);
				Assert.Null(list.QueryCondition);
				Assert.Null(list.QueryReturnTable);
			}
		}

		[Fact]
		public void RefreshShowsABillSavedInTheBillWindowOpenedByAdd()
		{
			using (new Ui())
			{
				Chhs_StartInputBillList list = List();
				Query(list, qc => { });
				int state = -1;
				string id = null, code = null;
				Ui.WhenShown<Chhs_StartInputBill>(bill =>
				{
					id = bill.FindControl("InOutMainID").Text;
					code = bill.FindControl("InOutCode").Text;
					Ui.Type(bill, 1, "MaterialCode", "M9");
					Ui.Click(bill, "SaveButton");
					state = bill.OperationState;
				});
				Ui.Click(list, "AddButton");
				// The new bill takes the next id after the three seeded bills and the serial after
				// this month's 0001 and 0002.
				Assert.Equal("4", id);
				Assert.Equal(Month + "0003", code);
				Assert.Equal(2, state);
				// Saving does not refresh the list: its 4 rows are the header and the three bills,
				// and only Refresh adds the new bill, in row 4.
				Assert.Equal(4, list.gridQuery1.Rows.Count);
				Ui.Click(list, "RefreshButton");
				Assert.Equal(5, list.gridQuery1.Rows.Count);
				Assert.Equal(code, list.gridQuery1[4, "InOutCode"]);
			}
		}

		[Fact]
		public void BrowseOpensTheSelectedBillAndNothingOnAnEmptyList()
		{
			using (new Ui())
			{
				Chhs_StartInputBillList list = List();
				string opened = null;
				Ui.WhenShown<Chhs_StartInputBill>(bill => opened = bill.OperationState + " " + bill.FindControl("InOutCode").Text + " " + bill.FindControl("Checker").Text);
				Ui.Click(list, "BrowseButton");
				Assert.Null(opened);
				Query(list, qc => { });
				// Row 2 is bill 2, which admin has checked, so it opens in state 2.
				Select(list, 2);
				Ui.Click(list, "BrowseButton");
				Assert.Equal("2 " + Month + "0001 admin", opened);
			}
		}

		[Fact]
		public void CopyOpensANewBillWithTheSelectedBillsCompanyDateAndLinesButNoChecker()
		{
			using (new Ui())
			{
				Chhs_StartInputBillList list = List();
				Query(list, qc => { });
				Select(list, 2);
				string copy = null;
				Ui.WhenShown<Chhs_StartInputBill>(bill => copy = string.Join(" ", bill.OperationState, bill.FindControl("InOutMainID").Text, bill.FindControl("InOutCode").Text,
					((InputComboBox)bill.FindControl("CompanyID")).SelectedValue, bill.FindControl("BillDate").Text, bill.FindControl("Checker").Text + "|" + bill.FindControl("CheckDate").Text,
					bill.GetBillData.Tables["Detail"].Rows[0]["MaterialCode"]));
				Ui.Click(list, "CopyButton");
				// The two empty fields around | are the checker and the check date, which the copy
				// leaves blank; the copy also gets id 4 and this month's next code.
				Assert.Equal("0 4 " + Month + "0003 02 2026-12-01 | M2", copy);
			}
		}

		[Fact]
		public void AddAndCopyNeedTheEditRight()
		{
			using (Ui ui = new Ui("nobody"))
			{
				Chhs_StartInputBillList list = List();
				Query(list, qc => { });
				Select(list, 1);
				bool opened = false;
				Ui.WhenShown<Chhs_StartInputBill>(bill => opened = true);
				Ui.Click(list, "AddButton");
				Ui.Key(list, Keys.F5);
				Ui.Click(list, "CopyButton");
				Assert.False(opened);
				Assert.Equal(new[] { "您没有此操作的权限！", "您没有此操作的权限！", "您没有此操作的权限！" }, ui.Messages);
			}
		}

		[Fact]
		public void HelpListsTheButtonsAndExitCloses()
		{
			using (Ui ui = new Ui())
			{
				Chhs_StartInputBillList list = List();
				Ui.Key(list, Keys.F1);
				Assert.Contains("查询：查询(Ctrl+F)", ui.Messages[0]);
				Ui.Click(list, "ExitButton");
				Assert.False(list.Visible);
			}
		}

		[Fact]
		public void ConditionQueryFiltersByCodeDateRangeAndCompany()
		{
			using (new Ui())
			{
				List();
				Func<string[], int> count = condition => ServerOperation.Run("Chhs_StartInputBill_ConditionQuery", Para(condition)).Tables["ReturnTable"].Rows.Count;
				// List is called only to seed the bills. No condition matches all three bills. The
				// code plus a start date matches bill 2 alone. The range 2000-01-05 to 2026-12-01
				// matches bills 1 and 2, so both ends are inclusive. Company 01 matches bills 1
				// and 3.
				Assert.Equal(3, count(new string[0]));
				Assert.Equal(1, count(new[] { "InOutCode", Month + "0001", "BillDateFrom", "2026-01-01" }));
				Assert.Equal(2, count(new[] { "BillDateFrom", "2000-01-05", "BillDateTo", "2026-12-01" }));
				Assert.Equal(2, count(new[] { "CompanyID", "01" }));
			}
		}

		[Fact]
		public void BillCodesNumberOnPerTypeAndMonth()
		{
			using (new Ui())
			{
				List();
				Func<string[], string> code = condition => ServerOperation.Run("GetBillIdCode", Para(condition)).Tables[0].Rows[0]["BillID"] + " " + ServerOperation.Run("GetBillIdCode", Para(condition)).Tables[0].Rows[0]["BillCode"];
				// The id is 4 in all three cases, so asking for an id reserves none. Serials count
				// per bill type and month across companies: company 02 this month gets 0003,
				// January 2000 follows 2000010001, and February 2000 with prefix QC starts at
				// 0001.
				Assert.Equal("4 " + Month + "0003", code(new[] { "BillType", "1300", "CompanyID", "02", "BillDate", DateTime.Now.ToString("yyyy-MM-dd") }));
				Assert.Equal("4 2000010002", code(new[] { "BillType", "1300", "CompanyID", "01", "BillDate", "2000-01-31" }));
				Assert.Equal("4 QC2000020001", code(new[] { "BillType", "1300", "CompanyID", "01", "BillDate", "2000-02-01", "Prefix", "QC" }));
			}
		}

		internal static DataSet Para(string[] condition)
		{
			DataSet para = new DataSet();
			para.Tables.Add(ZENLEREX.Win.Common.CommonFunction.NewCondition(condition));
			return para;
		}
	}
}
