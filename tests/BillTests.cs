/*
 * Tests the bill window on its own. Through Seeded, each test opens a Ui with a new database and
 * inserts the list tests' three bills. Bill then opens the window, and the test clicks toolbar
 * buttons or presses keys. It checks the window's controls against what Stored reads back from the
 * database. The tests expect state 0 for a new bill and state 2 once a bill is shown or saved.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Chhs;
using ZENLEREX.Server;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Tests
{
	public class BillTests
	{
		/// <summary>The bill window as the list opens it, on bill id of the list's bills.</summary>
		private static Chhs_StartInputBill Bill(int operationState, string id)
		{
			// The condition picks the shown bill by id, while QueryData holds all three seeded
			// bills for the paging buttons; all three values are set before Show, and an empty id
			// with state 0 opens a new bill.
			Chhs_StartInputBill bill = new Chhs_StartInputBill();
			bill.QueryCondition = CommonFunction.NewCondition("InOutMainID", id);
			bill.QueryData = ServerOperation.Run("Chhs_StartInputBill_ConditionQuery", BillListTests.Para(new string[0])).Tables[0];
			bill.OperationState = operationState;
			bill.Show();
			return bill;
		}

		private static Ui Seeded(string user = "admin")
		{
			Ui ui = new Ui(user);
			BillListTests.Seed();
			return ui;
		}

		private static object Stored(string column, string id)
		{
			DataTable bill = ServerOperation.Query("SELECT * FROM InOutMain WHERE InOutMainID = @p0", id);
			// Returns "gone" when no row matches; an empty column reads as DBNull, and the integer
			// BillType reads as a long.
			return bill.Rows.Count == 0 ? "gone" : bill.Rows[0][column];
		}

		private static bool Enabled(Chhs_StartInputBill bill, string tag)
		{
			foreach (ToolBarButton button in bill.toolBarBase.Buttons) if ((string)button.Tag == tag) return button.Enabled;
			return false;
		}

		[Fact]
		public void SaveRefusesAnEmptyRequiredInputThenStoresTheBillAndItsLines()
		{
			using (Ui ui = Seeded())
			{
				Chhs_StartInputBill bill = Bill(0, "");
				bill.FindControl("BillDate").Text = "";
				Ui.Type(bill, 1, "MaterialCode", "M7");
				Ui.Type(bill, 1, "FactInQuantity", "4");
				// F6 saves like the button; with the date empty the save is refused and bill 4 is
				// not stored.
				Ui.Key(bill, Keys.F6);
				Assert.Equal(new[] { "单据日期不能为空！" }, ui.Messages);
				Assert.Equal("gone", Stored("BillDate", "4"));
				bill.FindControl("BillDate").Text = "2026-12-05";
				Ui.Click(bill, "SaveButton");
				Assert.Equal(2, bill.OperationState);
				Assert.Equal("2026-12-05", Stored("BillDate", "4"));
				Assert.Equal("M7 4", string.Join(" ", ServerOperation.Query("SELECT MaterialCode, FactInQuantity FROM InOutDetail WHERE InOutMainID = 4").Rows[0].ItemArray));
			}
		}

		[Fact]
		public void EditSavesQuitRestoresAndACheckedOrEmptyBillIsRefused()
		{
			using (Ui ui = Seeded())
			{
				Chhs_StartInputBill bill = Bill(2, "3");
				// F3 starts the update. After Save, a second update is quit, which restores the
				// stored price mode and state 2.
				Ui.Key(bill, Keys.F3);
				bill.FindControl("PriceMode").Text = "计划价";
				Ui.Click(bill, "SaveButton");
				Assert.Equal("计划价", Stored("PriceMode", "3"));
				Ui.Click(bill, "UpdateButton");
				bill.FindControl("PriceMode").Text = "实际价";
				Ui.Click(bill, "QuitButton");
				Assert.Equal(2, bill.OperationState);
				Assert.Equal("计划价", bill.FindControl("PriceMode").Text);
				bill = Bill(2, "2");
				// Bill 2 is checked, so the update is refused and the state stays 2.
				Ui.Click(bill, "UpdateButton");
				Assert.Equal(2, bill.OperationState);
				bill = Bill(0, "");
				Ui.Click(bill, "QuitButton");
				Ui.Click(bill, "UpdateButton");
				Assert.Equal(new[] { "当前单据已审核,不能修改！", "当前无可操作的单据！" }, ui.Messages);
			}
		}

		[Fact]
		public void DeleteAsksFirstAndRefusesACheckedBill()
		{
			using (Ui ui = Seeded())
			{
				Chhs_StartInputBill bill = Bill(2, "3");
				ui.Reply = DialogResult.No;
				Ui.Click(bill, "DelButton");
				Assert.Equal(1300L, Stored("BillType", "3"));
				ui.Reply = DialogResult.Yes;
				Ui.Click(bill, "DelButton");
				Assert.Equal("gone", Stored("BillType", "3"));
				Assert.Equal(0, ServerOperation.Query("SELECT * FROM InOutDetail WHERE InOutMainID = 3").Rows.Count);
				Assert.Equal("", bill.FindControl("InOutCode").Text);
				Ui.Click(Bill(2, "2"), "DelButton");
				// The checked bill is refused without a confirmation question, so only two
				// questions come before its message.
				Assert.Equal(new[] { "是否删除当前单据？", "是否删除当前单据？", "当前单据已审核,不能删除！" }, ui.Messages);
			}
		}

		[Fact]
		public void CheckStoresTheCheckerAndAbandonClearsIt()
		{
			using (Seeded())
			{
				Chhs_StartInputBill bill = Bill(2, "3");
				Ui.Click(bill, "CheckButton");
				Assert.Equal("admin", Stored("Checker", "3"));
				Assert.Equal(Stored("CheckDate", "3"), bill.FindControl("CheckDate").Text);
				Assert.Equal("admin", bill.FindControl("CheckerName").Text);
				Assert.False(Enabled(bill, "CheckButton"));
				Ui.Click(bill, "AbandonCheckButton");
				// Abandoning sets the stored checker back to DBNull and swaps which of the two
				// buttons is enabled.
				Assert.Equal(System.DBNull.Value, Stored("Checker", "3"));
				Assert.Equal("", bill.FindControl("Checker").Text);
				Assert.True(Enabled(bill, "CheckButton") && !Enabled(bill, "AbandonCheckButton"));
			}
		}

		[Fact]
		public void CheckAndAbandonCheckNeedTheCheckRight()
		{
			using (Ui ui = Seeded("clerk"))
			{
				Chhs_StartInputBill bill = Bill(2, "3");
				Ui.Click(bill, "CheckButton");
				Ui.Click(Bill(2, "2"), "AbandonCheckButton");
				// For clerk neither click changes the database: bill 3 stays unchecked and bill 2
				// stays checked by admin.
				Assert.Equal(System.DBNull.Value, Stored("Checker", "3"));
				Assert.Equal("admin", Stored("Checker", "2"));
				Assert.Equal(new[] { "您没有此操作的权限！", "您没有此操作的权限！" }, ui.Messages);
			}
		}

		[Fact]
		public void PagingMovesThroughTheListsBills()
		{
			using (Seeded())
			{
				Chhs_StartInputBill bill = Bill(2, "1");
				string codes = "";
				foreach (string button in new[] { "TopRowButton", "DownRowButton", "DownRowButton", "DownRowButton", "TopRowButton", "HeadRowButton", "EndRowButton" })
				{
					Ui.Click(bill, button);
					codes += bill.FindControl("InOutMainID").Text;
				}
				// TopRowButton moves back one and stops at the first bill, and DownRowButton moves
				// forward one and stops at the last. HeadRowButton jumps to the first and
				// EndRowButton to the last, which gives 1, 2, 3, 3, 2, 1, 3.
				Assert.Equal("1233213", codes);
			}
		}

		[Fact]
		public void TypingInALineWorksOutItsAmounts()
		{
			using (Seeded())
			{
				Chhs_StartInputBill bill = Bill(0, "");
				Ui.Type(bill, 1, "PlanPrice", "2");
				Ui.Type(bill, 1, "FactInQuantity", "3");
				Ui.Type(bill, 1, "FactPrice", "1.255");
				DataRow line = bill.GetBillData.Tables["Detail"].Rows[0];
				// 3 × 1.255 = 3.765 is rounded to 3.77 for FactInMoney, and 2 × 3 = 6 for
				// PlanMoney.
				Assert.Equal("3.77 6", line["FactInMoney"] + " " + line["PlanMoney"]);
				Ui.Type(bill, 1, "FactInMoney", "10");
				// Typing the amount works the price back: 10 / 3 gives 3.3333, to four places.
				Assert.Equal(3.3333m, bill.GetBillData.Tables["Detail"].Rows[0]["FactPrice"]);
				Ui.Type(bill, 1, "FactInQuantity", "");
				Ui.Type(bill, 1, "MaterialCode", "M1");
				line = bill.GetBillData.Tables["Detail"].Rows[0];
				// Clearing the quantity empties both amounts but keeps the price, so only the code
				// and the price remain.
				Assert.Equal("M1  3.3333 ", line["MaterialCode"] + " " + line["FactInMoney"] + " " + line["FactPrice"] + " " + line["PlanMoney"]);
			}
		}

		[Fact]
		public void AddInTheBillWindowStartsANewBill()
		{
			using (Seeded())
			{
				Chhs_StartInputBill bill = Bill(2, "3");
				Ui.Key(bill, Keys.F5);
				Assert.Equal(0, bill.OperationState);
				// F5 starts a new bill from a shown one, with the next id and code and no lines.
				Assert.Equal("4 " + BillListTests.Month + "0003", bill.FindControl("InOutMainID").Text + " " + bill.FindControl("InOutCode").Text);
				Assert.Equal(0, bill.GetBillData.Tables["Detail"].Rows.Count);
			}
		}
	}
}
