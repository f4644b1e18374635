/*
 * Builds and drives style-driven inputs. CreateInputControls fetches InputStyles rows and turns
 * each into a grid column or a captioned header input, storing the style row in Tag. The other
 * helpers rely on that Tag to tell inputs from labels, read Required, Kind, Caption and ReadOnly,
 * convert text to values and clear fields. FillGrid copies a result table into the grid by
 * matching column names.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 窗体公用处理：按录入样式生成录入框与表格列，取值、校验与显示数据。
	/// </summary>
	public class CommonProcess
	{
		/// <summary>
		/// 在标题栏中名为 name 的部分显示 text。
		/// </summary>
		public void BrowseRowData(Control titleBar, string name, string text)
		{
			titleBar.Controls[name].Text = text;
		}

		/// <summary>
		/// 按录入样式生成录入框(加入 panel，前附标题)与表格列(加入 grid)；每个的 Tag 为其样式行。
		/// </summary>
		public static void CreateInputControls(string stylesCode, Control panel, C1FlexGrid grid)
		{
			DataSet ds;
			CommonFunction.ServerRun("InputStyles", CommonFunction.NewCondition("StyleCode", stylesCode), out ds);
			// Styles arrive ordered by OrderNo, which fixes the order of columns and of
			// label/input pairs.
			foreach (DataRow style in ds.Tables[0].Rows)
			{
				string kind = style["Kind"].ToString();
				// Kinds ending in Column become grid columns and every other kind becomes a header
				// input, so panel may be null only when all styles are columns, and grid only when
				// none are.
				if (kind.EndsWith("Column"))
				{
					DataGridViewColumn column = grid.Columns[grid.Columns.Add(style["ObjectCode"].ToString(), style["Caption"].ToString())];
					column.ReadOnly = Convert.ToBoolean(style["ReadOnly"]);
					// NumberColumn cells are typed decimal; other columns keep the default type.
					if (kind == "NumberColumn") column.ValueType = typeof(decimal);
					column.Tag = style;
					continue;
				}
				// Each input is preceded by its label; a TableLayoutPanel fills cells in add
				// order, so labels and inputs alternate.
				panel.Controls.Add(new Label { Text = style["Caption"] + "：", AutoSize = true, Anchor = AnchorStyles.Left });
				// Kind Company gets a combo box bound to the company list; every other kind, Date
				// included, gets a plain TextBox.
				Control input = kind == "Company" ? new InputComboBox() : (Control)new TextBox();
				// The ObjectCode is used as the field name by FindControl, GetBillData and the
				// condition tables.
				input.Name = style["ObjectCode"].ToString();
				input.Tag = style;
				panel.Controls.Add(input);
				if (input is InputComboBox)
				{
					DataSet company;
					CommonFunction.ServerRun("Company", CommonFunction.NewCondition(), out company);
					InputComboBox comboBox = (InputComboBox)input;
					comboBox.DisplayMember = "CompanyName";
					comboBox.ValueMember = "CompanyID";
					comboBox.DataSource = company.Tables[0];
				}
			}
		}

		/// <summary>
		/// 清空 panel 中的录入框。
		/// </summary>
		public static void InputControlResume(Control panel)
		{
			// Labels have no DataRow Tag and are left alone.
			foreach (Control input in panel.Controls)
			{
				if (input is InputComboBox) ((InputComboBox)input).SelectedIndex = -1;
				else if (input.Tag is DataRow) input.Text = "";
			}
		}

		/// <summary>
		/// 校验录入框：必录项不能为空，日期须有效；不通过时提示并返回 false。
		/// </summary>
		public static bool InputValidity(Control input)
		{
			DataRow style = (DataRow)input.Tag;
			string text = input.Text.Trim(), message = null;
			DateTime date;
			// A required blank fails first; a non-empty Date field must parse under the current
			// culture; no other kind is checked.
			if (text == "" && Convert.ToBoolean(style["Required"])) message = style["Caption"] + "不能为空！";
			else if (text != "" && style["Kind"].ToString() == "Date" && !DateTime.TryParse(text, out date)) message = style["Caption"] + "不是有效的日期！";
			if (message == null) return true;
			MessageWindow.Show(message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			// Focus moves to the failing input so the operator can correct it at once.
			input.Focus();
			return false;
		}

		/// <summary>
		/// 录入框的值：空为 null，公司框为所选公司ID，日期为 yyyy-MM-dd。
		/// </summary>
		public static object InputValue(Control input)
		{
			// A combo returns its SelectedValue, which is null when nothing is selected.
			if (input is InputComboBox) return ((InputComboBox)input).SelectedValue;
			string text = input.Text.Trim();
			if (text == "") return null;
			// Dates are normalised to yyyy-MM-dd so the server's comparisons order them correctly;
			// InputValidity must pass first, or Parse throws.
			return ((DataRow)input.Tag)["Kind"].ToString() == "Date" ? DateTime.Parse(text).ToString("yyyy-MM-dd") : text;
		}

		/// <summary>
		/// 以 table 的行填充 grid 中同名的列。
		/// </summary>
		public static void FillGrid(C1FlexGrid grid, DataTable table)
		{
			// The row count becomes the fixed header rows plus one per data row, dropping any
			// earlier rows; e.g. 1 fixed + 3 data rows gives 4.
			grid.Rows.Count = grid.Rows.Fixed + table.Rows.Count;
			for (int i = 0; i < table.Rows.Count; i++)
				foreach (DataGridViewColumn column in grid.Columns)
					if (table.Columns.Contains(column.Name)) grid[i + grid.Rows.Fixed, column.Name] = table.Rows[i][column.Name];
		}
	}
}
