/*
 * Keeps the cell's value when editing starts and, after the edit ends, raises RowChange with the
 * row and column name only if the value changed. OnStartEdit must run before OnAfterEdit for the
 * comparison to hold.
 */
using System;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 单据明细录入表格：操作员修改单元格的值后触发 RowChange。
	/// </summary>
	public class GridInput : C1FlexGrid
	{
		public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

		public class RowChangeEventArgs : EventArgs
		{
			public RowChangeEventArgs(int row, string columnName)
			{
				Row = row;
				ColumnName = columnName;
			}

			public int Row { get; private set; }
			public string ColumnName { get; private set; }
		}

		public event RowChangeEventHandler RowChange;
		private object beginEditValue;

		protected override void OnStartEdit(RowColEventArgs e)
		{
			base.OnStartEdit(e);
			beginEditValue = this[e.Row, Columns[e.Col].Name];
		}

		protected override void OnAfterEdit(RowColEventArgs e)
		{
			base.OnAfterEdit(e);
			string columnName = Columns[e.Col].Name;
			// Equals treats two nulls as equal, so clearing a cell that was already empty raises
			// nothing.
			if (RowChange != null && !Equals(beginEditValue, this[e.Row, columnName])) RowChange(this, new RowChangeEventArgs(e.Row, columnName));
		}
	}
}
