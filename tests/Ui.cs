/*
 * Drives PhoneticEdit and SymbolDialog as a mouse user would, reaching non-public members by
 * reflection: the editPanel and contextMenuStrip fields, a GetRectangle method that locates
 * elements, and Control's protected event methods. Pixel renders the panel to read colours back.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VoiceEditor.Tests
{
	/// <summary>
	/// PhoneticEdit と SymbolDialog を、利用者がマウスで操作するように動かす補助クラス。
	/// </summary>
	static class Ui
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// 読みを設定した PhoneticEdit をフォームに載せて表示する。
		/// </summary>
		public static PhoneticEdit Show(string reading, bool setAccent)
		{
			Form form = new Form();
			PhoneticEdit edit = new PhoneticEdit();
			form.Controls.Add(edit);
			form.Show();
			edit.SetPhoneticString(reading, setAccent);
			Application.DoEvents();
			return edit;
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, Private).GetValue(owner);
		}

		/// <summary>
		/// 要素（kind 2: アクセント、3: 発音記号）の中心にマウスを乗せ、ボタンを押す。
		/// </summary>
		public static void Press(PhoneticEdit edit, int index, int kind, MouseButtons button)
		{
			Panel panel = Field<Panel>(edit, "editPanel");
			Point p = Center(edit, index, kind);
			// The pointer is moved over the element before pressing, in the order a real mouse
			// produces.
			Raise(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
			Raise(panel, "OnMouseDown", new MouseEventArgs(button, 1, p.X, p.Y, 0));
		}

		/// <summary>
		/// 発音記号を右クリックし、メニューの項目を選ぶ。
		/// </summary>
		public static void Menu(PhoneticEdit edit, int index, string item)
		{
			Press(edit, index, 3, MouseButtons.Right);
			ContextMenuStrip menu = Field<ContextMenuStrip>(edit, "contextMenuStrip");
			menu.Close();
			foreach (ToolStripItem menuItem in menu.Items)
			{
				if (menuItem.Text == item)
				{
					menuItem.PerformClick();
				}
			}
		}

		/// <summary>
		/// 発音記号をダブルクリックして読み記号表を開き、操作してから「閉じる」を押す。
		/// </summary>
		public static void SymbolTable(PhoneticEdit edit, int index, Action<SymbolDialog> operate)
		{
			// The failure stays set unless the handler finds a dialog and the operation finishes,
			// so a table that never opens is reported.
			Exception failure = new Exception("読み記号表が開きませんでした");
			EventHandler idle = null;
			// Raising the double-click is expected to show the table modally, so this handler runs
			// from that dialog's message loop when it idles.
			idle = delegate
			{
				SymbolDialog dialog = null;
				foreach (Form form in Application.OpenForms)
				{
					dialog = form as SymbolDialog ?? dialog;
				}
				if (dialog == null)
				{
					return;
				}
				// Unhooked before operating, so idle events during the operation do not start it
				// again.
				Application.Idle -= idle;
				try
				{
					operate(dialog);
					failure = null;
				}
				catch (Exception e)
				{
					failure = e;
				}
				// Closing happens even after an exception, which ends the modal loop and lets the
				// double-click call return.
				Button("閉じる", dialog);
			};
			Application.Idle += idle;
			Press(edit, index, 3, MouseButtons.Left);
			Raise(Field<Panel>(edit, "editPanel"), "OnDoubleClick", EventArgs.Empty);
			// Covers the case where no dialog appeared and the handler is still hooked.
			Application.Idle -= idle;
			if (failure != null)
			{
				throw new Exception("読み記号表の操作に失敗しました", failure);
			}
		}

		/// <summary>
		/// 読み記号表のセルをクリックする。
		/// </summary>
		public static void Cell(SymbolDialog dialog, int table, int column, int row)
		{
			Point p = Center(dialog, table, column, row);
			Raise(dialog, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
		}

		/// <summary>
		/// 読み記号表のボタン（ツールバーはツールチップの文字列）を押す。
		/// </summary>
		public static void Button(string text, SymbolDialog dialog)
		{
			foreach (Control control in dialog.Controls)
			{
				if (control is Button && control.Text == text)
				{
					((Button)control).PerformClick();
					return;
				}
				if (control is ToolStrip)
				{
					foreach (ToolStripItem item in ((ToolStrip)control).Items)
					{
						if (item.Text == text)
						{
							item.PerformClick();
							return;
						}
					}
				}
			}
			throw new ArgumentException(text);
		}

		/// <summary>
		/// 読み記号表のラジオボタン（「無声」など）を選ぶ。
		/// </summary>
		public static void Choose(string text, SymbolDialog dialog)
		{
			foreach (Control group in dialog.Controls)
			{
				foreach (Control control in group.Controls)
				{
					if (control is RadioButton && control.Text == text && group.Enabled)
					{
						((RadioButton)control).Checked = true;
						return;
					}
				}
			}
			throw new ArgumentException(text);
		}

		/// <summary>
		/// 描画された PhoneticEdit の、要素（kind 0: 高、1: 低、2: アクセント）の中心の色を返す。
		/// </summary>
		public static Color Pixel(PhoneticEdit edit, int index, int kind)
		{
			Panel panel = Field<Panel>(edit, "editPanel");
			using (Bitmap bitmap = new Bitmap(panel.Width, panel.Height))
			{
				panel.DrawToBitmap(bitmap, new Rectangle(Point.Empty, panel.Size));
				Point p = Center(edit, index, kind);
				return bitmap.GetPixel(p.X, p.Y);
			}
		}

		/// <summary>
		/// One int type per position picks the GetRectangle overload: two ints for PhoneticEdit
		/// (index, kind), three for SymbolDialog (table, column, row). Integer halves give the
		/// centre, so a rectangle at 10, 20 sized 7 by 5 yields 13, 22.
		/// </summary>
		static Point Center(object owner, params int[] position)
		{
			Type[] types = Array.ConvertAll(position, p => typeof(int));
			Rectangle rect = (Rectangle)owner.GetType().GetMethod("GetRectangle", Private, null, types, null)
				.Invoke(owner, Array.ConvertAll(position, p => (object)p));
			return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
		}

		static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, Private).Invoke(control, new object[] { e });
		}
	}
}
