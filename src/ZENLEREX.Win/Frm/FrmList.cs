/*
 * Generic list form. Setting InputControlsStylesCode rebuilds the result grid's columns from
 * styles; QueryOperation sends QueryCondition to the operation named by
 * ServerQueryOperationObjectCode and shows the table named by QueryReturnTableName.
 * UpdateBrowseRowQueryCondition turns the selected row into a one-row condition of the kind
 * FrmBill.QueryCondition holds.
 */
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 列表窗体基类：按查询条件执行服务器查询操作，结果显示在表格中。
	/// </summary>
	public class FrmList : BaseClassFrm
	{
		public C1FlexGrid gridQuery1 = new C1FlexGrid();
		public Panel TitleBar = new Panel();
		private string inputControlsStylesCode;

		public FrmList()
		{
			TitleBar.Dock = DockStyle.Top;
			TitleBar.Height = 22;
			// The label's Name lets CommonProcess.BrowseRowData find it by key to show condition
			// text.
			TitleBar.Controls.Add(new Label { Name = "QueryCondition", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
			gridQuery1.Dock = DockStyle.Fill;
			gridQuery1.ReadOnly = true;
			gridQuery1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			Controls.AddRange(new Control[] { gridQuery1, TitleBar });
			gridQuery1.BringToFront();
			toolBarBase.SendToBack();
			// Starts as an empty (Name, Value) table, so UpdateBrowseRowQueryCondition can always
			// clear it and add to it.
			BrowseRowQueryCondition = CommonFunction.NewCondition();
		}

		/// <summary>浏览单据时作为查询条件的列</summary>
		public string BrowseQueryConditionColmnsCode { get; set; }
		/// <summary>服务器返回的结果表名</summary>
		public string QueryReturnTableName { get; set; }
		/// <summary>服务器查询操作代码</summary>
		public string ServerQueryOperationObjectCode { get; set; }
		/// <summary>查询条件</summary>
		public DataTable QueryCondition { get; set; }
		/// <summary>当前行的浏览条件</summary>
		public DataTable BrowseRowQueryCondition { get; set; }
		/// <summary>最近一次查询的结果</summary>
		public DataTable QueryReturnTable { get; set; }

		/// <summary>表格列的录入样式代码</summary>
		public string InputControlsStylesCode
		{
			get { return inputControlsStylesCode; }
			set
			{
				inputControlsStylesCode = value;
				// Columns are cleared first, so setting the style again replaces them instead of
				// appending; panel is null, so these styles must all be column kinds.
				gridQuery1.Columns.Clear();
				CommonProcess.CreateInputControls(value, null, gridQuery1);
			}
		}

		/// <summary>
		/// 按查询条件查询，结果显示在表格中。
		/// </summary>
		public void QueryOperation()
		{
			DataSet ds;
			if (!CommonFunction.ServerRun(ServerQueryOperationObjectCode, QueryCondition, out ds))
			{
				// On error the server message is shown, and the previous grid and QueryReturnTable
				// stay unchanged.
				MessageWindow.Show(ds.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The name must match the server's table; ConditionQuery returns the table Query names
			// ReturnTable.
			QueryReturnTable = ds.Tables[QueryReturnTableName];
			CommonProcess.FillGrid(gridQuery1, QueryReturnTable);
		}

		/// <summary>
		/// 以当前行的浏览条件列值更新 BrowseRowQueryCondition。
		/// </summary>
		public void UpdateBrowseRowQueryCondition()
		{
			BrowseRowQueryCondition.Rows.Clear();
			// When no data row is current, the value is null, giving a condition with an empty
			// Value that FrmBill.QueryOperation refuses.
			object value = gridQuery1.Row < gridQuery1.Rows.Fixed ? null : gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode];
			BrowseRowQueryCondition.Rows.Add(BrowseQueryConditionColmnsCode, value);
		}
	}
}
