/*
 * Makes a WinForms combo box that restricts input to items in its list, not typed text.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 下拉选择录入框，SelectedValue 为所选行的值。
	/// </summary>
	public class InputComboBox : ComboBox
	{
		public InputComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
		}
	}
}
