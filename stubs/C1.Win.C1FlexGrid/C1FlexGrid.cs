// Stand-in for ComponentOne's C1FlexGrid, which no package registry here serves:
// a WinForms DataGridView with only the members this program calls. As in FlexGrid,
// Rows.Count and Row count the fixed header row, and a cell with no value reads as null.
using System;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public class C1FlexGrid : DataGridView
	{
		public C1FlexGrid()
		{
			Rows = new RowCollection(this);
			AllowUserToAddRows = false;
		}

		public new RowCollection Rows { get; private set; }

		/// <summary>当前行(含固定行)；无当前行时为 Rows.Fixed - 1。</summary>
		public int Row
		{
			get { return (CurrentCell == null ? -1 : CurrentCell.RowIndex) + Rows.Fixed; }
		}

		public object this[int row, string column]
		{
			get
			{
				object value = base.Rows[row - Rows.Fixed].Cells[column].Value;
				return value is DBNull || "".Equals(value) ? null : value;
			}
			set { base.Rows[row - Rows.Fixed].Cells[column].Value = value; }
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			base.OnCellBeginEdit(e);
			OnStartEdit(new RowColEventArgs(e.RowIndex + Rows.Fixed, e.ColumnIndex));
		}

		/// <summary>开始编辑单元格时调用。</summary>
		protected virtual void OnStartEdit(RowColEventArgs e)
		{
		}

		protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
		{
			base.OnCellEndEdit(e);
			OnAfterEdit(new RowColEventArgs(e.RowIndex + Rows.Fixed, e.ColumnIndex));
		}

		/// <summary>单元格编辑结束、值已写入后调用。</summary>
		protected virtual void OnAfterEdit(RowColEventArgs e)
		{
		}

		public class RowCollection
		{
			private DataGridView grid;

			internal RowCollection(DataGridView grid)
			{
				this.grid = grid;
			}

			/// <summary>
			/// Fixed is always 1 here and has no setter, whereas C1FlexGrid lets the fixed-row
			/// count be set.
			/// </summary>
			public int Fixed
			{
				get { return 1; }
			}

			public int Count
			{
				get { return grid.RowCount + Fixed; }
				set
				{
					if (grid.ColumnCount == 0) grid.Columns.Add("", "");
					grid.Rows.Clear();
					if (value > Fixed) grid.Rows.Add(value - Fixed);
				}
			}
		}
	}

	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col)
		{
			Row = row;
			Col = col;
		}

		/// <summary>行(含固定行)。</summary>
		public int Row { get; private set; }
		public int Col { get; private set; }
	}
}
