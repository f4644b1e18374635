/*
 * Modal dialog for query conditions. Setting InputControlsStylesCode builds label/input pairs in a
 * two-column layout and clears them. CreateQueryConditionString validates each input and produces
 * both the (Name, Value) table that the server's Condition reads and a caption line for display.
 * The two buttons start hidden and are only positioned here.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 查询条件录入窗体基类：录入框按录入样式生成，确定时生成查询条件。
	/// </summary>
	public class FrmQueryConditionInput : Form
	{
		public Button OkButton = new Button();
		public Button DefaultButton = new Button();
		private TableLayoutPanel inputPanel = new TableLayoutPanel();
		private string inputControlsStylesCode;

		public FrmQueryConditionInput()
		{
			Text = "查询条件";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			inputPanel.Dock = DockStyle.Top;
			inputPanel.AutoSize = true;
			// Two columns, so each label sits beside its input.
			inputPanel.ColumnCount = 2;
			OkButton.Text = "确定";
			DefaultButton.Text = "默认";
			OkButton.Visible = DefaultButton.Visible = false;
			Controls.AddRange(new Control[] { inputPanel, OkButton, DefaultButton });
		}

		/// <summary>
		/// 按钮置于右下角。
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			// Placed from the client size at load time, 35 pixels above the bottom, with an
			// 85-pixel step between the two buttons.
			OkButton.Location = new Point(ClientSize.Width - 170, ClientSize.Height - 35);
			DefaultButton.Location = new Point(ClientSize.Width - 85, ClientSize.Height - 35);
			base.OnLoad(e);
		}

		/// <summary>录入框的录入样式代码</summary>
		public string InputControlsStylesCode
		{
			get { return inputControlsStylesCode; }
			set
			{
				inputControlsStylesCode = value;
				// grid is null, so every style in this set must be a header kind, not a Column
				// kind.
				CommonProcess.CreateInputControls(value, inputPanel, null);
				InputControlResume();
			}
		}

		/// <summary>查询条件(Name, Value)；未确定时为 null</summary>
		public DataTable QueryCondition { get; private set; }
		/// <summary>查询条件的说明</summary>
		public string TitleCondition { get; private set; }

		/// <summary>
		/// 由录入框生成查询条件与其说明；录入无效时提示并返回 false。
		/// </summary>
		public bool CreateQueryConditionString()
		{
			DataTable condition = CommonFunction.NewCondition();
			string title = "查询条件：";
			foreach (Control input in inputPanel.Controls)
			{
				if (!(input.Tag is DataRow)) continue;
				// Any invalid input aborts, leaving the previous QueryCondition and TitleCondition
				// unchanged.
				if (!CommonProcess.InputValidity(input)) return false;
				object value = CommonProcess.InputValue(input);
				// An empty input adds no row, so the server sees that name as absent and drops the
				// filter.
				if (value == null) continue;
				condition.Rows.Add(input.Name, value);
				// The caption shows the typed text, while the condition holds the normalised
				// value, such as a date in yyyy-MM-dd form.
				title += ((DataRow)input.Tag)["Caption"] + "=" + input.Text.Trim() + "  ";
			}
			QueryCondition = condition;
			TitleCondition = title;
			return true;
		}

		/// <summary>
		/// 恢复录入框的默认值(清空)。
		/// </summary>
		public void InputControlResume()
		{
			CommonProcess.InputControlResume(inputPanel);
		}
	}
}
