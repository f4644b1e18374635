/*
 * Common base for the list and bill forms: adds a flat toolbar and intercepts F1 to show a help
 * box listing each toolbar button's text and tooltip.
 */
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 窗体基类：列表窗体与单据窗体共用的工具条、快捷键与帮助(F1)。
	/// </summary>
	public class BaseClassFrm : Form
	{
		/// <summary>操作状态</summary>
		public enum enumOperationState
		{
			InsertState = 0,
			UpdateState = 1,
			ShowOnlyOneState = 2
		}

		public ToolBar toolBarBase = new ToolBar();
		private bool helpButtonClicked;

		public BaseClassFrm()
		{
			KeyPreview = true;
			toolBarBase.Appearance = ToolBarAppearance.Flat;
			toolBarBase.TextAlign = ToolBarTextAlign.Right;
			Controls.Add(toolBarBase);
			// Every toolbar click sets or clears the flag, so only a click on the button tagged
			// SysHelpButton arms the next key for help.
			toolBarBase.ButtonClick += delegate(object sender, ToolBarButtonClickEventArgs e) { helpButtonClicked = "SysHelpButton".Equals(e.Button.Tag); };
		}

		/// <summary>
		/// F1 显示本窗口的帮助：各工具条按钮的用途。帮助按钮以 SendKeys 发送 F1，
		/// Mono 却将其作为 P 键送达，故帮助按钮之后的那个按键也显示帮助。
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Keys other than F1 pass through unless the flag is armed; once used, the flag is
			// cleared.
			if (keyData != Keys.F1 && !helpButtonClicked) return base.ProcessCmdKey(ref msg, keyData);
			helpButtonClicked = false;
			string help = Text + "\n";
			foreach (ToolBarButton button in toolBarBase.Buttons)
				if (button.Text != "") help += "\n" + button.Text + "：" + (button.ToolTipText != "" ? button.ToolTipText : button.Text);
			MessageWindow.Show(help, "帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
	}
}
