/*
 * Shows a dialog that draws five grids of reading symbols itself and lets the user pick one to
 * overwrite, insert or delete at the current position of a PhoneticEdit. Tables 0 and 1 show
 * phonetics entries 1–80 and 81–144. Table 2 shows the eight break labels (symbol indices from
 * 145), table 3 the three tag labels (152–154), and table 4 phonetics entries from 155.
 * GetTableSpec, GetRectangle and GetCellText set each cell's geometry and text, and both Paint and
 * MouseDown walk every cell through them. The selectedTable, selectedColumn and selectedRow fields
 * are shared: MouseDown sets them from a click, SelectCurrentSymbol sets them from the editor's
 * current tone, and GetSelectedSymbol turns them back into a symbol index; -1 means nothing is
 * selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VoiceEditor
{
	/// <summary>
	/// 読み補助記号入力ダイアログ。
	/// </summary>
	public class SymbolDialog : Form
	{		
		#region フィールド

		// マージン
		private const int margin = 8;
		
		// スペース
		private const int space = 4;

		// 単位幅
		private const int unitWidth = 30;

		// 単位高さ
		private const int unitHeight = 20;

		// 文区切り
		private string[] breakKind = 
			new string[] { " 。文の終わり",
						   " ? 文の終わり(疑問形)",
						   " 、呼気段落の境界(ポーズ有)",
						   " , 呼気段落の境界(短いポーズ有)",
						   " ; やや高音で始まるアクセント句切り",
						   " / アクセント句切り(ポーズ無)",
						   " + 副次アクセント句切り(ポーズ無)",
						   "" };

		// タグ
		private string[] tagKind = 
			new string[] { " <N 数値棒読みタグ",
						   " <K 数値桁読みタグ",
						   " >   タグ終了" };

		/// <summary>
		/// 読み記号テーブル。
		/// </summary>
		private PhoneticEdit.Phonetic[] phonetics;

		/// <summary>
		/// 選択されたテーブルのインデックス。
		/// </summary>
		private int selectedTable = -1;

		/// <summary>
		/// 選択された列のインデックス。
		/// </summary>
		private int selectedColumn = -1;

		/// <summary>
		/// 選択されてた行のインデックス。
		/// </summary>
		private int selectedRow = -1;

		/// <summary>
		/// 読み記号を編集するためのPhoneticEdit。
		/// </summary>
		private PhoneticEdit phoneticEdit;

		/// <summary>
		/// 読みのフォント。
		/// </summary>
		private Font pronounceFont;

		/// <summary>
		/// 中央上下揃え文字列フォーマット。
		/// </summary>
		private StringFormat centerMidFormat;

		/// <summary>
		/// 左端上下揃え文字列フォーマット。
		/// </summary>
		private StringFormat leftMidFormat;

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Each group box holds three radio buttons whose order 1, 2, 3 maps to Variation 0, 1, 2
		/// in SelectCurrentSymbol and GetSelectedSymbol.
		/// </summary>
		private System.Windows.Forms.GroupBox nasalGroupBox;
		private System.Windows.Forms.RadioButton nasalRadioButton3;
		private System.Windows.Forms.RadioButton nasalRadioButton2;
		private System.Windows.Forms.RadioButton nasalRadioButton1;
		private System.Windows.Forms.GroupBox voicelessGroupBox;
		private System.Windows.Forms.RadioButton voicelessRadioButton3;
		private System.Windows.Forms.RadioButton voicelessRadioButton2;
		private System.Windows.Forms.RadioButton voicelessRadioButton1;
		private System.Windows.Forms.Button insertButton;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton moveFirstButton;
		private System.Windows.Forms.ToolStripButton movePreviousButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton moveNextButton;
		private System.Windows.Forms.ToolStripButton moveLastButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton addNewButton;
		private System.Windows.Forms.ToolStripButton deleteButton;
		private System.Windows.Forms.Button modifyButton;
		
		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="phoneticEdit">読み記号を編集するためのPhoneticEdit</param>
		/// <param name="phonetics">読み記号テーブル</param>
		public SymbolDialog(PhoneticEdit phoneticEdit, PhoneticEdit.Phonetic[] phonetics)
		{
			// InitializeComponent must run first because the layout code below repositions the
			// controls it creates.
			InitializeComponent();

			this.phonetics = phonetics;
			this.phoneticEdit = phoneticEdit;
			
			// フォント生成
			this.pronounceFont = new Font("MS ゴシック", 10);

			// 中央上下揃え文字列フォーマット
			this.centerMidFormat = new StringFormat();
			this.centerMidFormat.LineAlignment = StringAlignment.Center;
			this.centerMidFormat.Alignment = StringAlignment.Center;

			// 左端上下揃え文字列フォーマット
			this.leftMidFormat = new StringFormat();
			this.leftMidFormat.LineAlignment = StringAlignment.Center;
			this.leftMidFormat.Alignment = StringAlignment.Near;
			
			// Puts the right-hand column of controls just past the 16-column grids: 8*2 + 16*30 =
			// 496 pixels.
			this.nasalGroupBox.Left = this.voicelessGroupBox.Left = this.modifyButton.Left
				= this.insertButton.Left = this.closeButton.Left = margin * 2 + 16 * unitWidth;
			// Aligns the close button's bottom with table 4's bottom, which GetRectangle places at
			// toolStrip.Height + 8 + 14*20 + 4*4 + 20 = toolStrip.Height + 324; the insert and
			// overwrite buttons then stack upward with 4-pixel gaps.
			this.closeButton.Top = this.toolStrip.Height + margin + unitHeight * 15 + margin * 2 - this.closeButton.Height;
			this.insertButton.Top = this.closeButton.Top - this.insertButton.Height - space;
			this.modifyButton.Top = this.insertButton.Top - this.modifyButton.Height - space;

			// The client size is derived from the repositioned controls rather than the designer
			// value, so it follows toolStrip.Height; the width is 496 + 80 + 8 = 584.
			int width = this.nasalGroupBox.Right + margin;
			int height = this.closeButton.Bottom + margin;
			this.ClientSize = new Size(width, height);

			// ツールストラップで選択された読み記号の選択
			this.SelectCurrentSymbol();
		}
		#endregion

		#region 破棄

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)) {
				components.Dispose();
			}
			// The font and both StringFormats are created in the constructor and belong to this
			// form, so they are released here on explicit disposal.
			if(disposing) {
				this.pronounceFont.Dispose();
				this.centerMidFormat.Dispose();
				this.leftMidFormat.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// The group boxes and the overwrite, insert, add and delete controls start disabled;
		/// MouseDown and SelectCurrentSymbol enable all of them except add once a cell is selected.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolDialog));
			this.nasalGroupBox = new System.Windows.Forms.GroupBox();
			this.nasalRadioButton3 = new System.Windows.Forms.RadioButton();
			this.nasalRadioButton2 = new System.Windows.Forms.RadioButton();
			this.nasalRadioButton1 = new System.Windows.Forms.RadioButton();
			this.voicelessGroupBox = new System.Windows.Forms.GroupBox();
			this.voicelessRadioButton3 = new System.Windows.Forms.RadioButton();
			this.voicelessRadioButton2 = new System.Windows.Forms.RadioButton();
			this.voicelessRadioButton1 = new System.Windows.Forms.RadioButton();
			this.insertButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.moveFirstButton = new System.Windows.Forms.ToolStripButton();
			this.movePreviousButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.moveNextButton = new System.Windows.Forms.ToolStripButton();
			this.moveLastButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.addNewButton = new System.Windows.Forms.ToolStripButton();
			this.deleteButton = new System.Windows.Forms.ToolStripButton();
			this.modifyButton = new System.Windows.Forms.Button();
			this.nasalGroupBox.SuspendLayout();
			this.voicelessGroupBox.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// nasalGroupBox
			// 
			this.nasalGroupBox.Controls.Add(this.nasalRadioButton3);
			this.nasalGroupBox.Controls.Add(this.nasalRadioButton2);
			this.nasalGroupBox.Controls.Add(this.nasalRadioButton1);
			this.nasalGroupBox.Enabled = false;
			this.nasalGroupBox.Location = new System.Drawing.Point(508, 38);
			this.nasalGroupBox.Name = "nasalGroupBox";
			this.nasalGroupBox.Size = new System.Drawing.Size(80, 84);
			this.nasalGroupBox.TabIndex = 1;
			this.nasalGroupBox.TabStop = false;
			this.nasalGroupBox.Text = "ガ行鼻濁音";
			// 
			// nasalRadioButton3
			// 
			this.nasalRadioButton3.AutoSize = true;
			this.nasalRadioButton3.Location = new System.Drawing.Point(12, 62);
			this.nasalRadioButton3.Name = "nasalRadioButton3";
			this.nasalRadioButton3.Size = new System.Drawing.Size(47, 16);
			this.nasalRadioButton3.TabIndex = 2;
			this.nasalRadioButton3.TabStop = true;
			this.nasalRadioButton3.Text = "鼻音";
			this.nasalRadioButton3.UseVisualStyleBackColor = true;
			// 
			// nasalRadioButton2
			// 
			this.nasalRadioButton2.AutoSize = true;
			this.nasalRadioButton2.Location = new System.Drawing.Point(12, 40);
			this.nasalRadioButton2.Name = "nasalRadioButton2";
			this.nasalRadioButton2.Size = new System.Drawing.Size(59, 16);
			this.nasalRadioButton2.TabIndex = 1;
			this.nasalRadioButton2.TabStop = true;
			this.nasalRadioButton2.Text = "破裂音";
			this.nasalRadioButton2.UseVisualStyleBackColor = true;
			// 
			// nasalRadioButton1
			// 
			this.nasalRadioButton1.AutoSize = true;
			this.nasalRadioButton1.Checked = true;
			this.nasalRadioButton1.Location = new System.Drawing.Point(12, 18);
			this.nasalRadioButton1.Name = "nasalRadioButton1";
			this.nasalRadioButton1.Size = new System.Drawing.Size(47, 16);
			this.nasalRadioButton1.TabIndex = 0;
			this.nasalRadioButton1.TabStop = true;
			this.nasalRadioButton1.Text = "自動";
			this.nasalRadioButton1.UseVisualStyleBackColor = true;
			// 
			// voicelessGroupBox
			// 
			this.voicelessGroupBox.Controls.Add(this.voicelessRadioButton3);
			this.voicelessGroupBox.Controls.Add(this.voicelessRadioButton2);
			this.voicelessGroupBox.Controls.Add(this.voicelessRadioButton1);
			this.voicelessGroupBox.Enabled = false;
			this.voicelessGroupBox.Location = new System.Drawing.Point(508, 128);
			this.voicelessGroupBox.Name = "voicelessGroupBox";
			this.voicelessGroupBox.Size = new System.Drawing.Size(80, 84);
			this.voicelessGroupBox.TabIndex = 2;
			this.voicelessGroupBox.TabStop = false;
			this.voicelessGroupBox.Text = "無声化";
			// 
			// voicelessRadioButton3
			// 
			this.voicelessRadioButton3.AutoSize = true;
			this.voicelessRadioButton3.Location = new System.Drawing.Point(12, 62);
			this.voicelessRadioButton3.Name = "voicelessRadioButton3";
			this.voicelessRadioButton3.Size = new System.Drawing.Size(47, 16);
			this.voicelessRadioButton3.TabIndex = 2;
			this.voicelessRadioButton3.TabStop = true;
			this.voicelessRadioButton3.Text = "無声";
			this.voicelessRadioButton3.UseVisualStyleBackColor = true;
			// 
			// voicelessRadioButton2
			// 
			this.voicelessRadioButton2.AutoSize = true;
			this.voicelessRadioButton2.Location = new System.Drawing.Point(12, 40);
			this.voicelessRadioButton2.Name = "voicelessRadioButton2";
			this.voicelessRadioButton2.Size = new System.Drawing.Size(47, 16);
			this.voicelessRadioButton2.TabIndex = 1;
			this.voicelessRadioButton2.TabStop = true;
			this.voicelessRadioButton2.Text = "有声";
			this.voicelessRadioButton2.UseVisualStyleBackColor = true;
			// 
			// voicelessRadioButton1
			// 
			this.voicelessRadioButton1.AutoSize = true;
			this.voicelessRadioButton1.Checked = true;
			this.voicelessRadioButton1.Location = new System.Drawing.Point(12, 18);
			this.voicelessRadioButton1.Name = "voicelessRadioButton1";
			this.voicelessRadioButton1.Size = new System.Drawing.Size(47, 16);
			this.voicelessRadioButton1.TabIndex = 0;
			this.voicelessRadioButton1.TabStop = true;
			this.voicelessRadioButton1.Text = "自動";
			this.voicelessRadioButton1.UseVisualStyleBackColor = true;
			// 
			// insertButton
			// 
			this.insertButton.Enabled = false;
			this.insertButton.Location = new System.Drawing.Point(508, 256);
			this.insertButton.Name = "insertButton";
			this.insertButton.Size = new System.Drawing.Size(80, 28);
			this.insertButton.TabIndex = 4;
			this.insertButton.Text = "挿入";
			this.insertButton.UseVisualStyleBackColor = true;
			this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(508, 290);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(80, 28);
			this.closeButton.TabIndex = 5;
			this.closeButton.Text = "閉じる";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.moveFirstButton,
				this.movePreviousButton,
				this.toolStripSeparator1,
				this.moveNextButton,
				this.moveLastButton,
				this.toolStripSeparator2,
				this.addNewButton,
				this.deleteButton});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(600, 25);
			this.toolStrip.TabIndex = 0;
			this.toolStrip.Text = "toolStrip1";
			// 
			// moveFirstButton
			// 
			this.moveFirstButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveFirstButton.Image = ((System.Drawing.Image)(resources.GetObject("moveFirstButton.Image")));
			this.moveFirstButton.Name = "moveFirstButton";
			this.moveFirstButton.RightToLeftAutoMirrorImage = true;
			this.moveFirstButton.Size = new System.Drawing.Size(23, 22);
			this.moveFirstButton.Text = "最初に移動";
			this.moveFirstButton.Click += new System.EventHandler(this.moveFirstButton_Click);
			// 
			// movePreviousButton
			// 
			this.movePreviousButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.movePreviousButton.Image = ((System.Drawing.Image)(resources.GetObject("movePreviousButton.Image")));
			this.movePreviousButton.Name = "movePreviousButton";
			this.movePreviousButton.RightToLeftAutoMirrorImage = true;
			this.movePreviousButton.Size = new System.Drawing.Size(23, 22);
			this.movePreviousButton.Text = "前に戻る";
			this.movePreviousButton.Click += new System.EventHandler(this.movePreviousButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// moveNextButton
			// 
			this.moveNextButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveNextButton.Image = ((System.Drawing.Image)(resources.GetObject("moveNextButton.Image")));
			this.moveNextButton.Name = "moveNextButton";
			this.moveNextButton.RightToLeftAutoMirrorImage = true;
			this.moveNextButton.Size = new System.Drawing.Size(23, 22);
			this.moveNextButton.Text = "次に移動";
			this.moveNextButton.Click += new System.EventHandler(this.moveNextButton_Click);
			// 
			// moveLastButton
			// 
			this.moveLastButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveLastButton.Image = ((System.Drawing.Image)(resources.GetObject("moveLastButton.Image")));
			this.moveLastButton.Name = "moveLastButton";
			this.moveLastButton.RightToLeftAutoMirrorImage = true;
			this.moveLastButton.Size = new System.Drawing.Size(23, 22);
			this.moveLastButton.Text = "最後に移動";
			this.moveLastButton.Click += new System.EventHandler(this.moveLastButton_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// addNewButton
			// 
			this.addNewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addNewButton.Enabled = false;
			this.addNewButton.Image = ((System.Drawing.Image)(resources.GetObject("addNewButton.Image")));
			this.addNewButton.Name = "addNewButton";
			this.addNewButton.RightToLeftAutoMirrorImage = true;
			this.addNewButton.Size = new System.Drawing.Size(23, 22);
			this.addNewButton.Text = "新規追加";
			this.addNewButton.Click += new System.EventHandler(this.addNewButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.deleteButton.Enabled = false;
			this.deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteButton.Image")));
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.RightToLeftAutoMirrorImage = true;
			this.deleteButton.Size = new System.Drawing.Size(23, 22);
			this.deleteButton.Text = "削除";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// modifyButton
			// 
			this.modifyButton.Enabled = false;
			this.modifyButton.Location = new System.Drawing.Point(508, 222);
			this.modifyButton.Name = "modifyButton";
			this.modifyButton.Size = new System.Drawing.Size(80, 28);
			this.modifyButton.TabIndex = 3;
			this.modifyButton.Text = "上書き";
			this.modifyButton.UseVisualStyleBackColor = true;
			this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
			// 
			// SymbolDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(600, 329);
			this.Controls.Add(this.modifyButton);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.insertButton);
			this.Controls.Add(this.voicelessGroupBox);
			this.Controls.Add(this.nasalGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SymbolDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "読み記号表";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SymbolDialog_Paint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SymbolDialog_MouseDown);
			this.nasalGroupBox.ResumeLayout(false);
			this.nasalGroupBox.PerformLayout();
			this.voicelessGroupBox.ResumeLayout(false);
			this.voicelessGroupBox.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region 表示

		/// <summary>
		/// 描画時の処理
		/// </summary>
		private void SymbolDialog_Paint(object sender, PaintEventArgs e)
		{
			// Redraws every cell of all five tables on each paint; the rectangles invalidated by
			// MouseDown and SelectCurrentSymbol only limit what reaches the screen.
			Graphics g = e.Graphics;
			
			for(int table = 0; table < 5; table++) {
				int columnCount;
				int rowCount;
				int width;
				int height;
				GetTableSpec(table, out columnCount, out rowCount, out width, out height);
			
				// 表描画
				for(int column = 0; column < columnCount; column++) {
					for(int row = 0; row < rowCount; row++) {
						Rectangle rect = this.GetRectangle(table, column, row);
						string text = this.GetCellText(table, column, row);
						// The selected cell is filled blue with white text; tables 2 and 3 hold
						// long labels, so they are left-aligned instead of centred.
						if(this.selectedTable == table && this.selectedColumn == column && this.selectedRow == row) {
							g.FillRectangle(Brushes.Blue, rect);
							g.DrawString(text, this.pronounceFont, Brushes.White, rect, (table == 2 || table == 3) ? this.leftMidFormat : this.centerMidFormat);
						}
						else {
							g.FillRectangle(Brushes.White, rect);
							g.DrawString(text, this.pronounceFont, Brushes.Black, rect, (table == 2 || table == 3) ? this.leftMidFormat : this.centerMidFormat);
						}
					}
				}
			
				// 罫線描画
				Rectangle leftTop = this.GetRectangle(table, 0, 0);
				// Grid lines start at the table's top-left cell and run one past the last column
				// and row, so a 16x5 table gets 17 vertical and 6 horizontal lines.
				int x = leftTop.X;
				int y = leftTop.Y;
				for (int i = 0; i <= columnCount; i++) {
					int lineX = x + i * width;
					g.DrawLine(Pens.Black, lineX, y, lineX, y + rowCount * height);
				}
				for (int i = 0; i <= rowCount; i++) {
					int lineY = y + i * unitHeight;
					g.DrawLine(Pens.Black, x, lineY, x + columnCount * width, lineY);
				}
			}
		}
		#endregion

		#region マウスイベント

		/// <summary>
		/// MouseDown時の処理。
		/// </summary>
		private void SymbolDialog_MouseDown(object sender, MouseEventArgs e)
		{
			// Invalidates the old selection first, so it repaints white if this click moves or
			// clears the selection.
			if(selectedTable != -1) {
				Rectangle rect = this.GetRectangle(this.selectedTable, selectedColumn, this.selectedRow);
				this.Invalidate(rect);
			}
						
			for(int table = 0; table < 5; table++) {
				int columnCount;
				int rowCount;
				int width;
				int height;
				GetTableSpec(table, out columnCount, out rowCount, out width, out height);
				
				for(int column = 0; column < columnCount; column++) {
					for(int row = 0; row < rowCount; row++) {
					
						Rectangle rect = this.GetRectangle(table, column, row);
						// Any click inside a cell ends the search; a cell with empty text, such as
						// the eighth break-table entry, returns without changing the selection or
						// the buttons.
						if(rect.Contains(e.Location)) {
							string text = this.GetCellText(table, column, row);
							if(text != "") {
								this.selectedTable = table;
								this.selectedColumn = column;
								this.selectedRow = row;
								this.Invalidate(rect);
		
								// Only tables 0 and 1 look up the entry's Type, using
								// GetCellText's column-major formula; for example, table 1, column
								// 2, row 3 gives 2*4 + 3 + 81 = 92. Type 1 enables the nasal group
								// and type 2 the voiceless group.
								int type = 0;
								if(table < 2) {
									int pos = (table == 0 ? 1 : 81);
									type = this.phonetics[column * rowCount + row + pos].Type;
								}

								this.nasalGroupBox.Enabled = (type == 1);
								this.voicelessGroupBox.Enabled = (type == 2);
								this.modifyButton.Enabled = true;
								this.insertButton.Enabled = true;
								this.deleteButton.Enabled = true;
							}
							return;
						}
					}
				}
			}
			
			// Reached only when the click hit no cell: clears the selection and disables the
			// controls that need one.
			this.selectedTable = -1;
			this.selectedColumn = -1;
			this.selectedRow = -1;
			this.nasalGroupBox.Enabled = false;
			this.voicelessGroupBox.Enabled = false;
			this.modifyButton.Enabled = false;
			this.insertButton.Enabled = false;
			this.deleteButton.Enabled = false;
		}
		#endregion

		#region コマンドイベント

		/// <summary>
		/// 最初に移動。
		/// </summary>
		private void moveFirstButton_Click(object sender, EventArgs e)
		{
			// MoveCurrentPosition gets 0 for first, 1 for previous, 2 for next and 3 for last,
			// matching these four handlers; SelectCurrentSymbol then moves the highlight to the
			// editor's new current tone.
			this.phoneticEdit.MoveCurrentPosition(0);
			this.SelectCurrentSymbol();
		}

		/// <summary>
		/// 前に移動。
		/// </summary>
		private void movePreviousButton_Click(object sender, EventArgs e)
		{
			this.phoneticEdit.MoveCurrentPosition(1);
			this.SelectCurrentSymbol();
		}

		/// <summary>
		/// 次に移動。
		/// </summary>
		private void moveNextButton_Click(object sender, EventArgs e)
		{
			this.phoneticEdit.MoveCurrentPosition(2);
			this.SelectCurrentSymbol();
		}

		/// <summary>
		/// 最後に移動。
		/// </summary>
		private void moveLastButton_Click(object sender, EventArgs e)
		{
			this.phoneticEdit.MoveCurrentPosition(3);
			this.SelectCurrentSymbol();
		}

		/// <summary>
		/// 追加処理。
		/// </summary>
		private void addNewButton_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// 削除処理。
		/// </summary>
		private void deleteButton_Click(object sender, EventArgs e)
		{
			// If no tone remains after the delete, SelectCurrentSymbol returns early and the
			// selection fields keep their old values.
			this.phoneticEdit.DeleteCurrentPosition();
			this.SelectCurrentSymbol();
		}

		/// <summary>
		/// 上書き処理。
		/// </summary>
		private void modifyButton_Click(object sender, EventArgs e)
		{
			// Replaces the current tone with one built from the selected cell and the variation
			// radios, then advances with code 2, so repeated clicks fill successive positions.
			if(selectedTable != -1) {
				this.phoneticEdit.ModifyCurrentPosition(this.GetSelectedSymbol());
				this.phoneticEdit.MoveCurrentPosition(2);
				this.SelectCurrentSymbol();
			}
		}

		/// <summary>
		/// 挿入。
		/// </summary>
		private void insertButton_Click(object sender, EventArgs e)
		{
			// Works like overwrite but inserts at the current position before advancing.
			if(selectedTable != -1) {
				this.phoneticEdit.InsertCurrentPosition(this.GetSelectedSymbol());
				this.phoneticEdit.MoveCurrentPosition(2);
				this.SelectCurrentSymbol();
			}
		}

		/// <summary>
		/// ダイアログを閉じる。
		/// </summary>
		private void closeButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion
		
		#region 共通処理
		
		/// <summary>
		/// テーブルのスペックを取得する。
		/// </summary>
		/// <param name="table">テーブルの番号</param>
		/// <param name="columnCount">列数の出力値</param>
		/// <param name="rowCount">行数の出力値</param>
		/// <param name="width">幅の出力値</param>
		/// <param name="height">高さの出力値</param>
		private void GetTableSpec(int table, out int columnCount, out int rowCount, out int width, out int height)
		{
			// Every cell is unitHeight tall, and the widths make each table span 16 units: table 2
			// has 2 columns of 240, table 3 has 3 of 30*16/3 = 160, and table 4 has 12 of 30*16/12
			// = 40. Tables 0 and 1, and any other number, fall to the default of 16 columns of 30
			// with 5 or 4 rows.
			switch(table) {
			case 2:
				columnCount = 2;
				rowCount = 4;
				width = unitWidth * 8;
				height = unitHeight;
				break;
			case 3:
				columnCount = 3;
				rowCount = 1;
				width = unitWidth * 16 / 3;
				height = unitHeight;
				break;
			case 4:
				columnCount = 12;
				rowCount = 1;
				width = unitWidth * 16 / 12;
				height = unitHeight;
				break;
			default:
				columnCount = 16;
				rowCount = (table == 0 ? 5 : 4);
				width = unitWidth;
				height = unitHeight;
				break;
			}
		}

		/// <summary>
		/// 指定した位置の表示位置を矩形で取得する。
		/// </summary>
		/// <param name="table">テーブルの番号</param>
		/// <param name="column">列を示すインデックス（0～）</param>
		/// <param name="row">行を示すインデックス（0～）</param>
		/// <returns>表示位置</returns>
		private Rectangle GetRectangle(int table, int column, int row)
		{
			// Stacks the tables below the toolstrip, each offset by the rows above it plus 4
			// pixels per gap: table 1 starts 5*20 + 4 = 104 pixels below table 0, table 2 at 188,
			// table 3 at 272 and table 4 at 296. Multiplying before dividing keeps the x of table
			// 3's cells exact; for example, column 2 gives 8 + 2*30*16/3 = 328.
			int x = 0;
			int y = 0;

			switch(table) {
			case 2:
				x = margin + column * unitWidth * 8;
				y = toolStrip.Height + margin + (9 * unitHeight + space * 2) + row * unitHeight;
				return new Rectangle(x, y, unitWidth * 8, unitHeight);
			case 3:
				x = margin + column * unitWidth * 16 / 3;
				y = toolStrip.Height + margin + (13 * unitHeight + space * 3) + row * unitHeight;
				return new Rectangle(x, y, unitWidth * 16 / 3, unitHeight);
			case 4:
				x = margin + column * unitWidth * 16 / 12;
				y = toolStrip.Height + margin + (14 * unitHeight + space * 4) + row * unitHeight;
				return new Rectangle(x, y, unitWidth * 16 / 12, unitHeight);
			default:
				x = margin + column * unitWidth;
				y = toolStrip.Height + margin + (table == 0 ? 0 : 5 * unitHeight + space) + row * unitHeight;
				break;
			}
			return new Rectangle(x, y, unitWidth, unitHeight);
		}

		/// <summary>
		/// テーブルの指定位置の文字列を取得する。
		/// </summary>
		/// <param name="table">テーブルの番号</param>
		/// <param name="column">列を示すインデックス（0～）</param>
		/// <param name="row">行を示すインデックス（0～）</param>
		private string GetCellText(int table, int column, int row)
		{
			// Tables 0 and 1 read the first symbol of a phonetics entry, column-major with an
			// offset of 1 or 81, so table 0, column 3, row 4 is entry 3*5 + 4 + 1 = 20. Table 4
			// reads entries from 155, and tables 2 and 3 return fixed labels.
			switch(table) {
			default:
				int rowCount = (table == 0 ? 5 : 4);
				int pos = (table == 0 ? 1 : 81);				
				return this.phonetics[column * rowCount + row + pos].Symbols[0];

			case 2:
				return this.breakKind[column * 4 + row];

			case 3:
				return this.tagKind[column];
				
			case 4:
				return this.phonetics[column + 155].Symbols[0];
			}
		}
		#endregion

		#region 補助メソッド

		/// <summary>
		/// 現在位置のトーンを選択する。
		/// </summary>
		private void SelectCurrentSymbol()
		{
			// 現在選択しているトーンの選択を解除
			Rectangle rect;
			// Invalidates the old highlight before the selection fields change.
			if(this.selectedTable != -1) {
				rect = this.GetRectangle(this.selectedTable, this.selectedColumn, this.selectedRow);
				this.Invalidate(rect);
			}

			// 現在選択しようとしているトーンを選択
			PhoneticEdit.Tone tone = this.phoneticEdit.GetCurrentTone();
			// 発音記号がすべて削除された場合は、選択するトーンがない
			if(tone == null) {
				// When no tone remains, the selection fields and button states are left as they
				// were.
				return;
			}
			// Inverts GetSelectedSymbol's formula by index range. SymbolIndex 23 gives table 0,
			// column 22/5 = 4, row 22%5 = 2; SymbolIndex 150 gives table 2, column 5/4 = 1, row
			// 5%4 = 1, which is breakKind[5].
			if(tone.SymbolIndex < 81) {
				this.selectedTable = 0;
				this.selectedColumn = (tone.SymbolIndex - 1) / 5;
				this.selectedRow = (tone.SymbolIndex - 1) % 5;
			}
			else if(tone.SymbolIndex < 145) {
				this.selectedTable = 1;
				this.selectedColumn = (tone.SymbolIndex - 81) / 4;
				this.selectedRow = (tone.SymbolIndex - 81) % 4;
			}
			else if(tone.SymbolIndex < 152) {
				this.selectedTable = 2;
				this.selectedColumn = (tone.SymbolIndex - 145) / 4;
				this.selectedRow = (tone.SymbolIndex - 145) % 4;
			}
			else if(tone.SymbolIndex < 155) {
				this.selectedTable = 3;
				this.selectedColumn = tone.SymbolIndex - 152;
				this.selectedRow = 0;
			}
			else {
				this.selectedTable = 4;
				this.selectedColumn = tone.SymbolIndex - 155;
				this.selectedRow = 0;
			}

			// Unlike MouseDown, this Type lookup applies to every table, using the tone's
			// SymbolIndex directly as the phonetics index.
			this.nasalGroupBox.Enabled = (phonetics[tone.SymbolIndex].Type == 1);
			this.voicelessGroupBox.Enabled = (phonetics[tone.SymbolIndex].Type == 2);

			// ガ行鼻濁音バリエーションチェック
			if(phonetics[tone.SymbolIndex].Type == 1) {
				// Variation 0, 1 and 2 check the first, second and third radio button;
				// GetSelectedSymbol applies the same mapping in reverse.
				this.nasalRadioButton1.Checked = (tone.Variation == 0);
				this.nasalRadioButton2.Checked = (tone.Variation == 1);
				this.nasalRadioButton3.Checked = (tone.Variation == 2);
			}

			// 無声化バリエーションチェック
			if(phonetics[tone.SymbolIndex].Type == 2) {
				this.voicelessRadioButton1.Checked = (tone.Variation == 0);
				this.voicelessRadioButton2.Checked = (tone.Variation == 1);
				this.voicelessRadioButton3.Checked = (tone.Variation == 2);
			}

			// ボタンをEnabledにする
			this.modifyButton.Enabled = true;
			this.insertButton.Enabled = true;
			this.deleteButton.Enabled = true;

			// Invalidates the new cell so it repaints highlighted.
			if(selectedTable != -1) {
				rect = this.GetRectangle(this.selectedTable, this.selectedColumn, this.selectedRow);
				this.Invalidate(rect);
			}
		}

		/// <summary>
		/// 選択されたシンボルを取得する。
		/// </summary>
		/// <returns>選択されたシンボル</returns>
		private PhoneticEdit.Tone GetSelectedSymbol()
		{
			// Callers check selectedTable != -1 first; the switch mirrors GetCellText's index
			// layout, so the tone refers to the symbol shown in the selected cell.
			PhoneticEdit.Tone tone = new PhoneticEdit.Tone();
			switch(this.selectedTable) {
			case 0:
				tone.SymbolIndex = this.selectedColumn * 5 + this.selectedRow + 1;
				break;
			
			case 1:
				tone.SymbolIndex = this.selectedColumn * 4 + this.selectedRow + 81;
				break;
			
			case 2:
				tone.SymbolIndex = this.selectedColumn * 4 + this.selectedRow + 145;
				break;
			
			case 3:
				tone.SymbolIndex = this.selectedColumn + 152;
				break;
			
			case 4:
				tone.SymbolIndex = this.selectedColumn + 155;
				break;
			
			}
			
			// ガ行鼻濁音バリエーション
			if(this.phonetics[tone.SymbolIndex].Type == 1) {
				// The second radio gives 1, the third gives 2, and otherwise the first button
				// gives 0; for a Type other than 1 or 2, Variation is not assigned here.
				tone.Variation = (this.nasalRadioButton2.Checked ? 1 : (this.nasalRadioButton3.Checked ? 2 : 0));
			}

			// 無声化バリエーション
			if(this.phonetics[tone.SymbolIndex].Type == 2) {
				tone.Variation = (this.voicelessRadioButton2.Checked ? 1 : (this.voicelessRadioButton3.Checked ? 2 : 0));
			}
			
			return tone;
		}
		#endregion
	}
}
