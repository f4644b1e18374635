/*
 * Replaces MessageBox: the private constructor lays out a system icon, a wrapped label and buttons
 * captioned in Chinese, and Show runs the window modally, returns the DialogResult of the pressed
 * button and disposes the window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 消息窗口：显示提示信息，返回操作员所按的按钮。
	/// </summary>
	public class MessageWindow : Form
	{
		public Label MessageLabel = new Label();

		private MessageWindow(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			// Only Error, Question and Warning map to their own icons; any other value shows
			// Information.
			Icon iconImage = icon == MessageBoxIcon.Error ? SystemIcons.Error : icon == MessageBoxIcon.Question ? SystemIcons.Question
				: icon == MessageBoxIcon.Warning ? SystemIcons.Warning : SystemIcons.Information;
			Controls.Add(new PictureBox { Image = iconImage.ToBitmap(), Location = new Point(16, 16), Size = new Size(32, 32) });
			MessageLabel.Text = text;
			MessageLabel.Location = new Point(60, 16);
			// Width is capped at 290 so long text wraps; a height of 0 leaves it unlimited.
			MessageLabel.MaximumSize = new Size(290, 0);
			MessageLabel.AutoSize = true;
			// Client height follows the wrapped text plus 80 pixels, which covers the 36-pixel
			// button bar and margins.
			ClientSize = new Size(360, MessageLabel.PreferredHeight + 80);
			Controls.Add(MessageLabel);
			FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			Controls.Add(buttonPanel);
			// Only YesNo gets two buttons; every other value shows a single OK. In the
			// right-to-left panel, 否 is added first and so sits rightmost.
			if (buttons == MessageBoxButtons.YesNo)
			{
				buttonPanel.Controls.Add(new Button { Text = "否", DialogResult = DialogResult.No });
				buttonPanel.Controls.Add(new Button { Text = "是", DialogResult = DialogResult.Yes });
			}
			else buttonPanel.Controls.Add(new Button { Text = "确定", DialogResult = DialogResult.OK });
		}

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			using (MessageWindow window = new MessageWindow(text, caption, buttons, icon)) return window.ShowDialog();
		}
	}
}
