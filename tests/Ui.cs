using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZENLEREX.Server;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Tests
{
	/// <summary>Drives the windows as a user does: a fresh database, toolbar clicks, answers to message windows.</summary>
	public class Ui : IDisposable
	{
		public List<string> Messages = new List<string>();
		public DialogResult Reply = DialogResult.Yes;
		/// <summary>
		/// Message windows are modal, so the test thread waits in their message loop. This timer's
		/// ticks run inside that loop and answer them.
		/// </summary>
		private Timer answer = new Timer { Interval = 50 };
		/// <summary>
		/// Static so that any Ui's Dispose also stops timers left over from WhenShown.
		/// </summary>
		private static List<Timer> pending = new List<Timer>();

		public Ui(string user = "admin")
		{
			// A new temp database per Ui. The user statics are shared, which is why tests do not
			// run in parallel.
			ServerOperation.Open(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
			StaticVariable.OperationUserCode = user;
			StaticVariable.OperationUserName = user;
			answer.Tick += delegate
			{
				foreach (MessageWindow window in Application.OpenForms.OfType<MessageWindow>().ToList())
				{
					Messages.Add(window.MessageLabel.Text);
					// Setting DialogResult closes the modal window. Every window open at that tick
					// gets the same Reply.
					window.DialogResult = Reply;
				}
			};
			answer.Start();
		}

		public void Dispose()
		{
			answer.Dispose();
			pending.ForEach(t => t.Dispose());
			// The list is copied first because disposing a form removes it from OpenForms.
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
		}

		public static void Click(BaseClassFrm form, string tag)
		{
			ToolBarButton button = form.toolBarBase.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == tag);
			// Raises ButtonClick as a real click would, with no need for the toolbar to be
			// visible.
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form.toolBarBase, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		/// <summary>A key pressed in the window: its command keys first, then its KeyDown.</summary>
		public static void Key(Form form, Keys key)
		{
			MethodInfo command = typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance);
			// KeyDown runs only when no command key handling consumes the key.
			if (!(bool)command.Invoke(form, new object[] { new Message(), key }))
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });
		}

		public static Control Find(Form form, string name)
		{
			// Throws when no control of that name exists.
			return form.Controls.Find(name, true)[0];
		}

		/// <summary>Types text into a cell of the bill's line grid, as a user's edit.</summary>
		public static void Type(FrmBill bill, int row, string column, string text)
		{
			GridInput grid = bill.Controls.OfType<GridInput>().First();
			// Rows are numbered from 1.
			grid.CurrentCell = ((DataGridView)grid).Rows[row - 1].Cells[column];
			grid.BeginEdit(true);
			grid.EditingControl.Text = text;
			grid.EndEdit();
		}

		/// <summary>Runs act on the next window of type T that opens (a modal one included), then closes it.</summary>
		public static void WhenShown<T>(Action<T> act) where T : Form
		{
			Timer timer = new Timer { Interval = 50 };
			pending.Add(timer);
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().LastOrDefault();
				// Waits until the window is actually shown. The timer is disposed before act so
				// that a modal act cannot make it fire again.
				if (form == null || !form.Visible) return;
				timer.Dispose();
				act(form);
				form.Close();
			};
			timer.Start();
		}
	}
}
