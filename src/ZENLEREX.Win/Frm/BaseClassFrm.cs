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

		public BaseClassFrm()
		{
			KeyPreview = true;
			toolBarBase.Appearance = ToolBarAppearance.Flat;
			toolBarBase.TextAlign = ToolBarTextAlign.Right;
			Controls.Add(toolBarBase);
		}

		/// <summary>
		/// F1 显示本窗口的帮助：各工具条按钮的用途。
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode != Keys.F1) return;
			string help = Text + "\n";
			foreach (ToolBarButton button in toolBarBase.Buttons)
				if (button.Text != "") help += "\n" + button.Text + "：" + (button.ToolTipText != "" ? button.ToolTipText : button.Text);
			MessageWindow.Show(help, "帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
