/*
 * Generic bill form. Setting InputTextStylesCode builds header inputs and detail columns from
 * styles, and the Server...ObjectCode properties hold the operation codes. QueryCondition holds a
 * single (Name, Value) row naming the current bill's ID: the navigation methods only move it
 * through QueryData, while loading is a separate QueryOperation and BillBrowseData call.
 * OperationState switches editability and, for insert, clears and defaults the inputs. GetBillData
 * collects the header and non-empty detail rows into Main and Detail tables shaped for the
 * server's Insert and Update.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 单据窗体基类：表头录入框与明细表格按录入样式生成，经服务器操作查询、保存、删除与审核单据。
	/// </summary>
	public class FrmBill : BaseClassFrm
	{
		public ImageList imageListBase = new ImageList();
		private TableLayoutPanel headPanel = new TableLayoutPanel();
		private GridInput gridInput = new GridInput();
		/// <summary>
		/// -1 means no state has been set; valid values are the enumOperationState numbers 0–2,
		/// which also index the caption suffix array.
		/// </summary>
		private int operationState = -1;
		private string inputTextStylesCode;

		public FrmBill()
		{
			toolBarBase.ImageList = imageListBase;
			headPanel.Dock = DockStyle.Top;
			headPanel.AutoSize = true;
			headPanel.ColumnCount = 6;
			gridInput.Dock = DockStyle.Fill;
			// BringToFront and SendToBack adjust the z-order, which decides the order in which
			// docked controls claim space: toolbar, header panel, then the filling grid.
			Controls.AddRange(new Control[] { gridInput, headPanel });
			gridInput.BringToFront();
			toolBarBase.SendToBack();
			// Empty means no date field is defaulted on insert; setting it here keeps the
			// comparison in OperationState from seeing null.
			GetKyYearPeriodDateObjectCode = "";
		}

		/// <summary>单据号录入框</summary>
		public string BillCodeObjectCode { get; set; }
		/// <summary>单据类型号</summary>
		public string BillIdNumberCode { get; set; }
		/// <summary>单据ID录入框</summary>
		public string BillIDObjectCode { get; set; }
		/// <summary>审核人录入框</summary>
		public string CheckObjectCode { get; set; }
		/// <summary>新增时取当前日期的日期录入框</summary>
		public string GetKyYearPeriodDateObjectCode { get; set; }
		/// <summary>查询条件的名称(单据ID)</summary>
		public string QueryConditionObjectCode { get; set; }
		/// <summary>
		/// Operation codes in the module_bill_action form that Run dispatches; this class never
		/// reads them, and its operation methods take the code as a parameter instead.
		/// </summary>
		public string ServerQueryOperationObjectCode { get; set; }
		public string ServerInsertOperationObjectCode { get; set; }
		public string ServerUpdateOperationObjectCode { get; set; }
		public string ServerDelOperationObjectCode { get; set; }
		public string ServerCheckOperationObjectCode { get; set; }
		public string ServerAbandonCheckOperationObjectCode { get; set; }
		/// <summary>复制新增：浏览时只取可录入的内容</summary>
		public bool Copy { get; set; }
		/// <summary>当前单据的查询条件</summary>
		public DataTable QueryCondition { get; set; }
		/// <summary>列表最近一次查询的结果，供首张、上张、下张、末张</summary>
		public DataTable QueryData { get; set; }

		public event EventHandler OperationStateChange;

		/// <summary>操作员修改明细单元格</summary>
		public event GridInput.RowChangeEventHandler InputGridCellEditChange
		{
			// Handlers are attached directly to the inner grid's RowChange event.
			add { gridInput.RowChange += value; }
			remove { gridInput.RowChange -= value; }
		}

		/// <summary>表头与明细的录入样式代码</summary>
		public string InputTextStylesCode
		{
			get { return inputTextStylesCode; }
			set
			{
				inputTextStylesCode = value;
				// The controls are added to headPanel and gridInput without clearing them, so each
				// further set appends another set.
				CommonProcess.CreateInputControls(value, headPanel, gridInput);
			}
		}

		/// <summary>
		/// 操作状态：新增、修改时可录入，浏览时只读；新增时清空录入。
		/// </summary>
		public int OperationState
		{
			get { return operationState; }
			set
			{
				operationState = value;
				// Only ShowOnlyOneState (2) is read-only; Insert (0) and Update (1) enable inputs,
				// except those whose style is ReadOnly, which stay disabled in every state.
				bool edit = value != (int)enumOperationState.ShowOnlyOneState;
				foreach (Control input in headPanel.Controls)
					if (input.Tag is DataRow) input.Enabled = edit && !Convert.ToBoolean(((DataRow)input.Tag)["ReadOnly"]);
				gridInput.ReadOnly = !edit;
				gridInput.AllowUserToAddRows = edit;
				if (value == (int)enumOperationState.InsertState)
				{
					// Insert clears the header and grid, selects the first company if there is
					// one, and fills the configured date field with today's date.
					BillInputControlResume();
					foreach (Control input in headPanel.Controls)
						if (input is InputComboBox && ((InputComboBox)input).Items.Count > 0) ((InputComboBox)input).SelectedIndex = 0;
					if (GetKyYearPeriodDateObjectCode != "") FindControl(GetKyYearPeriodDateObjectCode).Text = StaticVariable.NewDateTime.ToString("yyyy-MM-dd");
				}
				// The title keeps the text before the first '-' and appends the state name; e.g.
				// state 1 turns '期初入库单' into '期初入库单---修改'.
				Text = Text.Split('-')[0] + "---" + new string[] { "新增", "修改", "浏览" }[value];
				// Raised after the controls are updated, so handlers see the new state.
				if (OperationStateChange != null) OperationStateChange(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 按录入样式代码(对象代码)找表头录入框，无则为 null。
		/// </summary>
		public Control FindControl(string objectCode)
		{
			// Only direct children of headPanel are searched (false means no recursion); when
			// names repeat, the first one wins.
			Control[] found = headPanel.Controls.Find(objectCode, false);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// 按当前查询条件查询单据；无条件或单据不存在时 ds 为 null。
		/// </summary>
		public bool QueryOperation(string operationCode, out DataSet ds)
		{
			ds = null;
			// The first condition row must have a non-empty Value; otherwise no server call is
			// made.
			if (QueryCondition == null || QueryCondition.Rows.Count == 0 || QueryCondition.Rows[0]["Value"].ToString() == "") return false;
			if (!CommonFunction.ServerRun(operationCode, QueryCondition, out ds)) return false;
			// A missing bill is not a server error; it shows up as an empty Main table, and ds is
			// set to null so the caller gets false with ds null. On a server failure, ds keeps the
			// Exception table.
			if (ds.Tables["Main"].Rows.Count == 0) ds = null;
			return ds != null;
		}

		/// <summary>
		/// 显示单据；复制时不取只读的内容(ID、单据号、审核)。
		/// </summary>
		public void BillBrowseData(DataSet ds, bool headOnly)
		{
			DataRow main = ds.Tables["Main"].Rows[0];
			foreach (Control input in headPanel.Controls)
			{
				DataRow style = input.Tag as DataRow;
				// Labels, fields with no same-named Main column and, under Copy, ReadOnly fields
				// are skipped, so those fields keep what they held.
				if (style == null || !main.Table.Columns.Contains(input.Name) || (Copy && Convert.ToBoolean(style["ReadOnly"]))) continue;
				if (input is InputComboBox) ((InputComboBox)input).SelectedValue = main[input.Name].ToString();
				else input.Text = main[input.Name].ToString();
			}
			// With headOnly the grid rows are left as they are.
			if (!headOnly) CommonProcess.FillGrid(gridInput, ds.Tables["Detail"]);
		}

		/// <summary>
		/// 清空表头与明细。
		/// </summary>
		public void BillInputControlResume()
		{
			CommonProcess.InputControlResume(headPanel);
			// Removes every data row and keeps only the fixed header rows.
			gridInput.Rows.Count = gridInput.Rows.Fixed;
		}

		/// <summary>
		/// 校验表头录入；不通过时提示并返回 false。
		/// </summary>
		public bool BillDataValidity()
		{
			foreach (Control input in headPanel.Controls)
				if (input.Tag is DataRow && !CommonProcess.InputValidity(input)) return false;
			return true;
		}

		/// <summary>
		/// 单据数据：表 Main 为表头一行，表 Detail 为非空的明细行。
		/// </summary>
		public DataSet GetBillData
		{
			get
			{
				DataSet ds = new DataSet();
				DataTable main = ds.Tables.Add("Main"), detail = ds.Tables.Add("Detail");
				DataRow row = main.NewRow();
				foreach (Control input in headPanel.Controls)
				{
					if (!(input.Tag is DataRow)) continue;
					// One object-typed column per header input, named by its ObjectCode, so text,
					// date strings and company IDs go in unchanged; blank values become DBNull.
					main.Columns.Add(input.Name, typeof(object));
					row[input.Name] = CommonProcess.InputValue(input) ?? DBNull.Value;
				}
				main.Rows.Add(row);
				foreach (DataGridViewColumn column in gridInput.Columns) detail.Columns.Add(column.Name, typeof(object));
				// Rows where every cell is null are dropped, so blank lines never reach
				// SaveDetail.
				for (int i = gridInput.Rows.Fixed; i < gridInput.Rows.Count; i++)
				{
					row = detail.NewRow();
					bool empty = true;
					foreach (DataGridViewColumn column in gridInput.Columns)
					{
						object value = gridInput[i, column.Name];
						row[column.Name] = value ?? DBNull.Value;
						empty = empty && value == null;
					}
					if (!empty) detail.Rows.Add(row);
				}
				return ds;
			}
		}

		/// <summary>
		/// 保存单据；成功后当前查询条件指向该单据。
		/// </summary>
		public bool SaveOperation(string operationCode, DataSet para, out DataSet ds)
		{
			if (!CommonFunction.ServerRun(operationCode, para, out ds)) return false;
			// The condition takes the ID shown in the BillIDObjectCode input, so that input must
			// exist and hold the saved ID; a following QueryOperation then loads the bill just
			// saved.
			QueryCondition = CommonFunction.NewCondition(QueryConditionObjectCode, FindControl(BillIDObjectCode).Text);
			return true;
		}

		public bool DeleteOperation(string operationCode, out DataSet ds)
		{
			// Deletes the bill named by the current QueryCondition, not by the header inputs.
			return CommonFunction.ServerRun(operationCode, QueryCondition, out ds);
		}

		public bool CheckOperation(string operationCode, DataTable condition, out DataSet ds)
		{
			return CommonFunction.ServerRun(operationCode, condition, out ds);
		}

		/// <summary>首张</summary>
		public bool HeadPage()
		{
			return MoveTo(0);
		}

		/// <summary>上张；当前单据已是首张或不在列表中时为 false</summary>
		public bool TopPage()
		{
			int index = CurrentIndex();
			// An index of -1 (not found) or 0 returns false without moving.
			return index > 0 && MoveTo(index - 1);
		}

		/// <summary>下张；当前单据已是末张或不在列表中时为 false</summary>
		public bool DownPage()
		{
			int index = CurrentIndex();
			// The upper bound is checked in MoveTo, so on the last bill index+1 fails there.
			return index >= 0 && MoveTo(index + 1);
		}

		/// <summary>末张</summary>
		public bool EndPage()
		{
			// An empty QueryData gives index -1, which MoveTo rejects.
			return QueryData != null && MoveTo(QueryData.Rows.Count - 1);
		}

		private int CurrentIndex()
		{
			if (QueryData == null || QueryCondition == null || QueryCondition.Rows.Count == 0) return -1;
			for (int i = 0; i < QueryData.Rows.Count; i++)
				if (QueryData.Rows[i][QueryConditionObjectCode].ToString() == QueryCondition.Rows[0]["Value"].ToString()) return i;
			return -1;
		}

		private bool MoveTo(int index)
		{
			if (QueryData == null || index < 0 || index >= QueryData.Rows.Count) return false;
			// Only the condition changes; nothing is loaded or shown here.
			QueryCondition = CommonFunction.NewCondition(QueryConditionObjectCode, QueryData.Rows[index][QueryConditionObjectCode].ToString());
			return true;
		}

		/// <summary>
		/// 取新单据ID与单据号(按单据类型号、公司与日期)。
		/// </summary>
		public bool GetBillIdCode(string companyID, string billIdNumberCode, string billDate, string prefix, bool showMessage, out string billID, out string billCode)
		{
			DataSet ds;
			billID = billCode = "";
			if (!CommonFunction.ServerRun("GetBillIdCode", CommonFunction.NewCondition("CompanyID", companyID, "BillType", billIdNumberCode, "BillDate", billDate, "Prefix", prefix), out ds))
			{
				// On failure, ds holds the Exception table, and its first row carries the message.
				if (showMessage) MessageWindow.Show(ds.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// The server query always yields one row, aggregated over the matching bills, so
			// Rows[0] exists even when none match.
			billID = ds.Tables[0].Rows[0]["BillID"].ToString();
			billCode = ds.Tables[0].Rows[0]["BillCode"].ToString();
			return true;
		}
	}
}
