/*
 * Edits a sequence of phonetic symbols as a strip of 32-pixel columns, each showing a pitch node,
 * an accent marker and a text box. SetPhoneticString parses a string into toneList, a list of Tone
 * entries that index into the fixed phonetics table, and GetPhoneticString turns the list back
 * into a string. editPanel_Paint draws the list, and the mouse handlers and the public move,
 * insert, modify and delete methods all read or change the same toneList. currentPositionIndex and
 * currentPositionKind hold the element under the mouse, and MoveCurrentPosition changes the index.
 * Every public editing method acts only while that kind is 3, the text box. After any change in
 * the list's length, RecalcLayout must run so the panel width matches the count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VoiceEditor
{
	/// <summary>
	/// 発音記号列集録UserControl
	/// </summary>
	public class PhoneticEdit : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// 構成発音要素情報クラス
		/// </summary>
		public class Phonetic
		{
			/// <summary>
			/// 構成発音要素の種類
			/// </summary>
			public int Type;

			/// <summary>
			/// 各トーンの発音記号
			/// </summary>
			public string[] Symbols;

			/// <summary>
			/// パラメータを指定して、フィールドを初期化しながらインスタンスを作成する
			/// </summary>
			/// <param name="type">構成発音要素の種類</param>
			/// <param name="symbol1">トーン1の発音記号</param>
			/// <param name="symbol2">トーン2の発音記号</param>
			/// <param name="symbol3">トーン3の発音記号</param>
			public Phonetic(
				int type,
				string symbol1,
				string symbol2,
				string symbol3
			)
			{
				// Every entry gets three slots. An empty string means there is no further variant,
				// and the parser stops at the first empty one, so variants must be filled from the
				// left.
				Type = type;
				Symbols = new string[3];
				Symbols[0] = symbol1;
				Symbols[1] = symbol2;
				Symbols[2] = symbol3;
			}
		}

		/// <summary>
		/// 発音記号クラス
		/// </summary>
		public class Tone
		{
			/// <summary>
			/// 構成発音要素表(this.phonetics)の要素番地
			/// </summary>
			public int SymbolIndex;

			/// <summary>
			/// 構成発音要素の発音記号のうち、どのトーンの
			/// 記号を使うかを示す番号（Symbols の要素番地）
			/// </summary>
			public int Variation;

			/// <summary>
			/// アクセントの有無
			/// </summary>
			public bool Accent;
		}

		/// <summary>
		/// 構成発音要素表
		/// </summary>
		private PhoneticEdit.Phonetic[] phonetics = new PhoneticEdit.Phonetic[]
		{
			new PhoneticEdit.Phonetic(-1,"■","",""), new PhoneticEdit.Phonetic(0,"あ","",""), new PhoneticEdit.Phonetic(0,"い","",""), new PhoneticEdit.Phonetic(0,"う","",""), new PhoneticEdit.Phonetic(0,"え","",""), new PhoneticEdit.Phonetic(0,"お","",""), new PhoneticEdit.Phonetic(0,"か","",""), new PhoneticEdit.Phonetic(2,"き","キ","_キ"), new PhoneticEdit.Phonetic(2,"く","ク","_ク"), new PhoneticEdit.Phonetic(0,"け","",""), new PhoneticEdit.Phonetic(0,"こ","",""),
			new PhoneticEdit.Phonetic(0,"さ","",""), new PhoneticEdit.Phonetic(2,"し","シ","_シ"), new PhoneticEdit.Phonetic(2,"す","ス","_ス"), new PhoneticEdit.Phonetic(0,"せ","",""), new PhoneticEdit.Phonetic(0,"そ","",""), new PhoneticEdit.Phonetic(0,"た","",""), new PhoneticEdit.Phonetic(2,"ち","チ","_チ"), new PhoneticEdit.Phonetic(2,"つ","ツ","_ツ"), new PhoneticEdit.Phonetic(0,"て","",""), new PhoneticEdit.Phonetic(0,"と","",""), new PhoneticEdit.Phonetic(0,"な","",""),
			new PhoneticEdit.Phonetic(0,"に","",""), new PhoneticEdit.Phonetic(0,"ぬ","",""), new PhoneticEdit.Phonetic(0,"ね","",""), new PhoneticEdit.Phonetic(0,"の","",""), new PhoneticEdit.Phonetic(0,"は","",""), new PhoneticEdit.Phonetic(2,"ひ","ヒ","_ヒ"), new PhoneticEdit.Phonetic(2,"ふ","フ","_フ"), new PhoneticEdit.Phonetic(0,"へ","",""), new PhoneticEdit.Phonetic(0,"ほ","",""), new PhoneticEdit.Phonetic(0,"ま","",""),
			new PhoneticEdit.Phonetic(0,"み","",""), new PhoneticEdit.Phonetic(0,"む","",""), new PhoneticEdit.Phonetic(0,"め","",""), new PhoneticEdit.Phonetic(0,"も","",""), new PhoneticEdit.Phonetic(0,"や","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"ゆ","",""), new PhoneticEdit.Phonetic(0,"いぇ","",""), new PhoneticEdit.Phonetic(0,"よ","",""), new PhoneticEdit.Phonetic(0,"ら","",""),
			new PhoneticEdit.Phonetic(0,"り","",""), new PhoneticEdit.Phonetic(0,"る","",""), new PhoneticEdit.Phonetic(0,"れ","",""), new PhoneticEdit.Phonetic(0,"ろ","",""), new PhoneticEdit.Phonetic(0,"わ","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"","",""),
			new PhoneticEdit.Phonetic(0,"を","",""), new PhoneticEdit.Phonetic(0,"ん","",""), new PhoneticEdit.Phonetic(0,"っ","",""), new PhoneticEdit.Phonetic(0,"ー","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(1,"が","ガ","カ゜"), new PhoneticEdit.Phonetic(1,"ぎ","ギ","キ゜"), new PhoneticEdit.Phonetic(1,"ぐ","グ","ク゜"), new PhoneticEdit.Phonetic(1,"げ","ゲ","ケ゜"),
			new PhoneticEdit.Phonetic(1,"ご","ゴ","コ゜"), new PhoneticEdit.Phonetic(0,"ざ","",""), new PhoneticEdit.Phonetic(0,"じ","",""), new PhoneticEdit.Phonetic(0,"ず","",""), new PhoneticEdit.Phonetic(0,"ぜ","",""), new PhoneticEdit.Phonetic(0,"ぞ","",""), new PhoneticEdit.Phonetic(0,"だ","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"で","",""),
			new PhoneticEdit.Phonetic(0,"ど","",""), new PhoneticEdit.Phonetic(0,"ば","",""), new PhoneticEdit.Phonetic(0,"び","",""), new PhoneticEdit.Phonetic(0,"ぶ","",""), new PhoneticEdit.Phonetic(0,"べ","",""), new PhoneticEdit.Phonetic(0,"ぼ","",""), new PhoneticEdit.Phonetic(0,"ぱ","",""), new PhoneticEdit.Phonetic(2,"ぴ","ピ","_ピ"), new PhoneticEdit.Phonetic(2,"ぷ","プ","_プ"), new PhoneticEdit.Phonetic(0,"ぺ","",""),
			new PhoneticEdit.Phonetic(0,"ぽ","",""), new PhoneticEdit.Phonetic(0,"きゃ","",""), new PhoneticEdit.Phonetic(0,"きゅ","",""), new PhoneticEdit.Phonetic(0,"きぇ","",""), new PhoneticEdit.Phonetic(0,"きょ","",""), new PhoneticEdit.Phonetic(0,"しゃ","",""), new PhoneticEdit.Phonetic(2,"しゅ","シュ","_シュ"), new PhoneticEdit.Phonetic(0,"しぇ","",""), new PhoneticEdit.Phonetic(0,"しょ","",""), new PhoneticEdit.Phonetic(0,"ちゃ","",""),
			new PhoneticEdit.Phonetic(2,"ちゅ","チュ","_チュ"), new PhoneticEdit.Phonetic(0,"ちぇ","",""), new PhoneticEdit.Phonetic(0,"ちょ","",""), new PhoneticEdit.Phonetic(0,"にゃ","",""), new PhoneticEdit.Phonetic(0,"にゅ","",""), new PhoneticEdit.Phonetic(0,"にぇ","",""), new PhoneticEdit.Phonetic(0,"にょ","",""), new PhoneticEdit.Phonetic(0,"ひゃ","",""), new PhoneticEdit.Phonetic(0,"ひゅ","",""), new PhoneticEdit.Phonetic(0,"ひぇ","",""),
			new PhoneticEdit.Phonetic(0,"ひょ","",""), new PhoneticEdit.Phonetic(0,"みゃ","",""), new PhoneticEdit.Phonetic(0,"みゅ","",""), new PhoneticEdit.Phonetic(0,"みぇ","",""), new PhoneticEdit.Phonetic(0,"みょ","",""), new PhoneticEdit.Phonetic(0,"りゃ","",""), new PhoneticEdit.Phonetic(0,"りゅ","",""), new PhoneticEdit.Phonetic(0,"りぇ","",""), new PhoneticEdit.Phonetic(0,"りょ","",""), new PhoneticEdit.Phonetic(1,"ぎゃ","ギャ","キ゜ャ"),
			new PhoneticEdit.Phonetic(1,"ぎゅ","ギュ","キ゜ュ"), new PhoneticEdit.Phonetic(1,"ぎぇ","ギェ","キ゜ェ"), new PhoneticEdit.Phonetic(1,"ぎょ","ギョ","キ゜ョ"), new PhoneticEdit.Phonetic(0,"じゃ","",""), new PhoneticEdit.Phonetic(0,"じゅ","",""), new PhoneticEdit.Phonetic(0,"じぇ","",""), new PhoneticEdit.Phonetic(0,"じょ","",""), new PhoneticEdit.Phonetic(0,"","",""), new PhoneticEdit.Phonetic(0,"うぃ","",""), new PhoneticEdit.Phonetic(0,"うぇ","",""),
			new PhoneticEdit.Phonetic(0,"うぉ","",""), new PhoneticEdit.Phonetic(0,"つぁ","",""), new PhoneticEdit.Phonetic(2,"つぃ","ツィ","_ツィ"), new PhoneticEdit.Phonetic(0,"つぇ","",""), new PhoneticEdit.Phonetic(0,"つぉ","",""), new PhoneticEdit.Phonetic(0,"ふぁ","",""), new PhoneticEdit.Phonetic(2,"ふぃ","フィ","_フィ"), new PhoneticEdit.Phonetic(0,"ふぇ","",""), new PhoneticEdit.Phonetic(0,"ふぉ","",""), new PhoneticEdit.Phonetic(0,"びゃ","",""),
			new PhoneticEdit.Phonetic(0,"びゅ","",""), new PhoneticEdit.Phonetic(0,"びぇ","",""), new PhoneticEdit.Phonetic(0,"びょ","",""), new PhoneticEdit.Phonetic(0,"ぴゃ","",""), new PhoneticEdit.Phonetic(0,"ぴゅ","",""), new PhoneticEdit.Phonetic(0,"ぴぇ","",""), new PhoneticEdit.Phonetic(0,"ぴょ","",""), new PhoneticEdit.Phonetic(2,"すぃ","スィ","_スィ"), new PhoneticEdit.Phonetic(2,"てぃ","ティ","_ティ"), new PhoneticEdit.Phonetic(0,"ずぃ","",""),
			new PhoneticEdit.Phonetic(0,"でぃ","",""), new PhoneticEdit.Phonetic(2,"とぅ","トゥ","_トゥ"), new PhoneticEdit.Phonetic(0,"どぅ","",""), new PhoneticEdit.Phonetic(0,"でゅ","",""), new PhoneticEdit.Phonetic(0,"てゅ","",""), new PhoneticEdit.Phonetic(3,"。","",""), new PhoneticEdit.Phonetic(3,"？","",""), new PhoneticEdit.Phonetic(3,"、","",""), new PhoneticEdit.Phonetic(3,",","",""), new PhoneticEdit.Phonetic(3,";","",""),
			new PhoneticEdit.Phonetic(3,"/","",""), new PhoneticEdit.Phonetic(3,"+","",""), new PhoneticEdit.Phonetic(4,"<N","",""), new PhoneticEdit.Phonetic(4,"<K","",""), new PhoneticEdit.Phonetic(4,">","",""), new PhoneticEdit.Phonetic(5,"0","",""), new PhoneticEdit.Phonetic(5,"1","",""), new PhoneticEdit.Phonetic(5,"2","",""), new PhoneticEdit.Phonetic(5,"3","",""), new PhoneticEdit.Phonetic(5,"4","",""),
			new PhoneticEdit.Phonetic(5,"5","",""), new PhoneticEdit.Phonetic(5,"6","",""), new PhoneticEdit.Phonetic(5,"7","",""), new PhoneticEdit.Phonetic(5,"8","",""), new PhoneticEdit.Phonetic(5,"9","",""), new PhoneticEdit.Phonetic(5,"-","",""), new PhoneticEdit.Phonetic(5,".","","")
		};
		/// <summary>
		/// 発音記号クラスのリスト。発音記号列を順番にこのリスト内に
		/// 保持するようにします。
		/// </summary>
		private List<PhoneticEdit.Tone> toneList = new List<PhoneticEdit.Tone>();

		/// <summary>
		/// 現在位置の要素番地を参照するフィールド
		/// 最終編集位置、となります。
		/// </summary>
		private int currentPositionIndex = -1;

		/// <summary>
		/// 現在位置を参照するフィールド
		/// 最終編集部位、となります。
		/// </summary>
		private int currentPositionKind = -1;

		/// <summary>
		/// 1発音記号列のエディット領域のサイズ（幅）
		/// </summary>
		private const int unitWidth = 32;

		/// <summary>
		/// このコントローラが保持するイメージ情報（黄色丸）
		/// </summary>
		private System.Drawing.Bitmap yellowBitmap;

		/// <summary>
		/// このコントローラが保持するイメージ情報（赤色丸）
		/// </summary>
		private System.Drawing.Bitmap redBitmap;

		/// <summary>
		/// このコントローラが保持するイメージ情報（灰色丸）
		/// </summary>
		private System.Drawing.Bitmap grayBitmap;

		/// <summary>
		/// このコントローラが保持するイメージ情報（空色丸）
		/// </summary>
		private System.Drawing.Bitmap skyBitmap;

		/// <summary>
		/// 文字列の中心配置
		/// </summary>
		private System.Drawing.StringFormat centerMidFormat;

		/// <summary>
		/// 描画文字種別
		/// </summary>
		private System.Drawing.Font pronounceFont;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// editPanel is the drawing surface. RecalcLayout sets its width to the tone count times
		/// unitWidth, and MoveCurrentPosition shifts its Location horizontally to keep the edit
		/// position in view.
		/// </summary>
		private System.Windows.Forms.Panel editPanel;
		/// <summary>
		/// This menu is shown only on a right-click over a text box (kind 3), and it offers edit
		/// and delete for the current position.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem editMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;

		/// <summary>
		/// 必要なリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components holds only what InitializeComponent registered, such as the context menu.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The bitmaps, font and string format are created in the constructor and are not added
			// to components, so they are released here.
			if (disposing)
			{
				this.yellowBitmap.Dispose();
				this.redBitmap.Dispose();
				this.grayBitmap.Dispose();
				this.skyBitmap.Dispose();
				this.pronounceFont.Dispose();
				this.centerMidFormat.Dispose();
			}
			// The base class disposes child controls such as editPanel.
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		///コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.editPanel = new System.Windows.Forms.Panel();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// editPanel
			// 
			this.editPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left))));
			this.editPanel.Location = new System.Drawing.Point(0, 0);
			this.editPanel.Name = "editPanel";
			this.editPanel.Size = new System.Drawing.Size(582, 120);
			this.editPanel.TabIndex = 0;
			this.editPanel.MouseMove += new MouseEventHandler(this.editPanel_MouseMove);
			this.editPanel.MouseDown += new MouseEventHandler(this.editPanel_MouseDown);
			this.editPanel.DoubleClick += new EventHandler(this.editMenuItem_Click);
            this.editPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.editPanel_Paint);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editMenuItem,
            this.deleteMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(153, 70);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Name = "editMenuItem";
			this.editMenuItem.Size = new System.Drawing.Size(152, 22);
			this.editMenuItem.Text = "編集";
			this.editMenuItem.Click += new System.EventHandler(this.editMenuItem_Click);
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Name = "deleteMenuItem";
			this.deleteMenuItem.Size = new System.Drawing.Size(94, 22);
			this.deleteMenuItem.Text = "削除";
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
			// 
			// PhoneticEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.editPanel);
			this.Name = "PhoneticEdit";
			this.Size = new System.Drawing.Size(585, 120);
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PhoneticEdit()
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();

			// 各ビットマップイメージを読み込み
			this.yellowBitmap = new Bitmap(this.GetType(), "yellow.gif");
			// Bitmap(Type, name) loads each gif as a manifest resource embedded next to this type,
			// so these files must be compiled into the assembly.
			this.redBitmap = new Bitmap(this.GetType(), "red.gif");
			this.grayBitmap = new Bitmap(this.GetType(), "gray.gif");
			this.skyBitmap = new Bitmap(this.GetType(), "sky.gif");

			// 文字形式を設定
			this.pronounceFont = new System.Drawing.Font("MS ゴシック", 10);
			// Centering on both axes puts each symbol in the middle of its 30x30 text box.
			this.centerMidFormat = new StringFormat();
			this.centerMidFormat.LineAlignment = StringAlignment.Center;
			this.centerMidFormat.Alignment = StringAlignment.Center;

			// The list is still empty here, so this sets the panel width to 0.
			RecalcLayout();
		}

		// 
		// 描画系メソッド
		//

		/// <summary>
		/// 再描画される際に呼ばれ、内容を再描画する
		/// </summary>
		private void editPanel_Paint(object sender, PaintEventArgs e)
		{
			// 発音列が 0 の場合、呼び出さない。
			if (this.toneList.Count == 0)
			{
				// With no tones there is nothing to draw, not even the text boxes.
				return;
			}

			//
			// 変数定義
			//
			Graphics graphics = e.Graphics;
			// lineStartX/Y keep the center of the previous pitch node so the next one can be
			// joined to it. textNum counts the consecutive entries of Type 2 or lower in the
			// current run, and high is the pitch level carried from one entry to the next.
			int lineStartX = 0;	 
			int lineStartY = 0;
			int textNum = 0;
			bool high = true;	
			//
			// 各発音項目に対する描画処理
			//
			for (int index = 0; index < this.toneList.Count; index++)
			{
				// 発音記号を参照
				Phonetic phonetic = this.phonetics[this.toneList[index].SymbolIndex];
				// Only entries of Type 2 or lower get a pitch node and an accent marker, and any
				// other type ends the current run.
				if (phonetic.Type <= 2)
				{
					// 連続する発音記号の一文字目は、自身のアクセントの有無で高低を決める
					if (textNum == 0)
					{
						// The first character of a run is high only if it carries the accent
						// itself.
						high = toneList[index].Accent;
					}
						
					// 二文字目は、直前の一文字のアクセントの有無と逆の高低になる
					else if (textNum == 1)
					{
						// The second character takes the opposite of the first one's accent: an
						// accented first character gives high then low, and an unaccented one
						// gives low then high.
						high = !toneList[index - 1].Accent;
					}
						
					// 三文字目以降は、直前の文字にアクセントがあれば低くなる
					else if (textNum >= 2 && toneList[index - 1].Accent == true)
					{
						// From the third character on, the level carries over unless the previous
						// character is accented, and once it is low it stays low. For A,B,C,D with
						// the accent on C, the levels are low, high, high, low.
						high = false;
					}
						
					// 項目矩形領域を取得
					Rectangle rect = this.GetRectangle(index, high ? 0 : 1);
					int x, y;
					// Adding 5 to the 10x10 node rectangle gives its center, where lines meet.
					x = rect.Left + 5;
					y = rect.Top + 5;

					// 直前に文字が出されていれば線を引く
					if (textNum > 0)
					{
						// 直前の位置から黒の直線で結び、直前の位置にジョイント（黄色丸）を描く
						graphics.DrawLine(Pens.Black, lineStartX, lineStartY, x, y);
						// The joint for the previous node is drawn after the line, so the circle
						// covers the line's end. The node for this character is drawn later, when
						// the next character comes or the run closes.
						graphics.DrawImage(this.yellowBitmap, lineStartX - 5, lineStartY - 5);
					}

					// 線の始点をセットする
					lineStartX = x;
					lineStartY = y;


					// イメージを描画エリアに書き出す
					rect = this.GetRectangle(index, 2);
					// The accent marker is sky-colored while hovered, red when accented, and gray
					// otherwise.
					if (this.currentPositionIndex == index && this.currentPositionKind == 2)
					{
						graphics.DrawImage(this.skyBitmap, rect.Left, rect.Top);
					}
					else
					{
						if (this.toneList[index].Accent == true)
						{
							graphics.DrawImage(this.redBitmap, rect.Left, rect.Top);
						}
						else
						{
							graphics.DrawImage(this.grayBitmap, rect.Left, rect.Top);
						}
					}

					textNum++;			
				}
				
				// 読み終わったらジョイント（黄色丸） を出力する
				else if (textNum != 0)
				{
					// A non-pitch entry closes the run: its last node gets its joint, and the next
					// pitch character starts a new contour.
					graphics.DrawImage(this.yellowBitmap, lineStartX - 5, lineStartY - 5);
					textNum = 0;
				}


				// 発音記号文字列を表示
				Rectangle textRect = this.GetRectangle(index, 3);
				// The text box always shows the first variant, Symbols[0], whatever Variation the
				// tone holds.
				String text = phonetic.Symbols[0];

				// The hovered text box is drawn inverted, in white on blue.
				if (this.currentPositionIndex == index && this.currentPositionKind == 3)
				{
					// 発音文字列描画エリアの色を変える
					graphics.FillRectangle(Brushes.Blue, textRect);
					graphics.DrawString(text, this.pronounceFont, Brushes.White, textRect, this.centerMidFormat);
				}
				else
				{
					graphics.FillRectangle(Brushes.White, textRect);
					graphics.DrawString(text, this.pronounceFont, Brushes.Black, textRect, this.centerMidFormat);
				}

				// 分割線を描画
				graphics.DrawRectangle(Pens.Black, textRect);
			}
			
			// 発音記号列が発音記号で終わっていれば、その最後にジョイント（黄色丸） を出力する
			if (textNum != 0)
			{					
				// This closes a run that reaches the end of the list, because no non-pitch entry
				// followed to trigger the close.
				graphics.DrawImage(this.yellowBitmap, lineStartX - 5, lineStartY - 5);
			}
		}

		//
		// マウス操作系メソッド
		//

		/// <summary>
		/// コントロール内でマウスが移動した際に呼ばれ、カーソル位置の要素のFocus表示を切り替える
		/// </summary>
		private void editPanel_MouseMove(object sender, MouseEventArgs e)
		{
			// 指定位置の要素の種別番号を指定する。指定位置に要素がない場合は-1が返る。
			int index, kind;
			// Hit-testing covers all four element kinds, so the pitch nodes can also become the
			// current position.
			this.GetMousePositionKind(e.Location, out index, out kind);


			// 選択位置が変わった時だけ再描画を行う。
			if (index != this.currentPositionIndex || kind != this.currentPositionKind)
			{
				// 以前の位置の再描画
				if (this.currentPositionIndex != -1)
				{
					// 指定した要素の表示領域に再描画処理の要求
					Rectangle rect = this.GetRectangle(this.currentPositionIndex, this.currentPositionKind);
					// The old element's area is invalidated so its highlight is removed. Only that
					// small rectangle is repainted.
					this.editPanel.Invalidate(rect);
				}

				// 現在位置情報の更新
				this.currentPositionIndex = index;
				// When the mouse is over no element, both values become -1, and the edit methods
				// then do nothing.
				this.currentPositionKind = kind;

				// 新しい位置の再描画
				if (this.currentPositionIndex != -1)
				{
					// 指定した要素の表示領域に再描画を要求
					Rectangle rect = this.GetRectangle(this.currentPositionIndex, this.currentPositionKind);
					// The new element is repainted with its highlight.
					this.editPanel.Invalidate(rect);
				}
			}

		}

		/// <summary>
		/// コントロール内でマウスがクリックされた際に呼ばれ、抑揚データの更新を行う
		/// </summary>
		private void editPanel_MouseDown(object sender, MouseEventArgs e)
		{
			// 指定位置の要素の種別番号を指定する。指定位置に要素がない場合は-1が返る。
			int index, kind;
			// Any mouse button on an accent marker (kind 2) toggles the accent; the button is not
			// checked.
			this.GetMousePositionKind(e.Location, out index, out kind);


			//
			// 発音記号の上を右クリックした場合は、編集メニューが現れるように調整
			//

			if (index >= 0 && kind == 2)
			{
				// 発音記号にアクセントを指定する。
				bool accent = !this.toneList[index].Accent;
				// The new accent value is taken first. Accents are then cleared backward until the
				// previous Type 3 entry and forward until the next one, so a segment between Type
				// 3 entries keeps at most the one accent set here. Example: with tones A' B C and
				// a click on C, A is cleared and C becomes accented.
				for (int i = index - 1; i >= 0; i--)
				{
					if (this.phonetics[this.toneList[i].SymbolIndex].Type == 3)
					{
						break;
					}
					this.toneList[i].Accent = false;
				}

				for(int i = index + 1; i < this.toneList.Count; i++)
				{
					if (this.phonetics[this.toneList[i].SymbolIndex].Type == 3)
					{
						break;
					}
					this.toneList[i].Accent = false;
				}

				// Clearing never touches index itself, so the toggled value is set last.
				this.toneList[index].Accent = accent; 

				// The whole panel is invalidated because the pitch levels of the entire run can
				// change.
				this.editPanel.Invalidate();
			}
			if (index >= 0 && kind == 3)
			{
				// A left click on a text box does nothing here, but a double-click on the panel
				// reaches editMenuItem_Click through the DoubleClick wiring.
				if (e.Button == MouseButtons.Right)
				{
					this.contextMenuStrip.Show(this.editPanel, e.X, e.Y);
				}
			}
		}

		/// <summary>
		/// This handles both the menu item and a double-click on the panel. It acts only when the
		/// current position is a text box, and the dialog gets this control and the symbol table.
		/// </summary>
		private void editMenuItem_Click(object sender, EventArgs e)
		{
			if (this.currentPositionIndex != -1 && this.currentPositionKind == 3)
			{
				SymbolDialog symbolDialog = new SymbolDialog(this, this.phonetics);
				// The dialog is modal and is disposed after it closes.
				symbolDialog.ShowDialog(this);
				symbolDialog.Dispose();
			}
		}

		/// <summary>
		/// DeleteCurrentPosition applies the same kind-3 check, so the menu action is ignored
		/// elsewhere.
		/// </summary>
		private void deleteMenuItem_Click(object sender, EventArgs e)
		{
			this.DeleteCurrentPosition();
		}

		/// <summary>
		/// Parses phoneticString into toneList, replacing any previous contents. If setAccent is
		/// true, the first tone of each segment is marked accented.
		/// </summary>
		public void SetPhoneticString(string phoneticString, bool setAccent)
		{
			// The NUM and NUMK tag openings become the two-character table entries "<N" and "<K".
			// The counter attribute name is dropped so the counter text follows the digits
			// directly, and GetPhoneticString reverses all three replacements.
			phoneticString = phoneticString.Replace("<NUM VAL=", "<N");
			phoneticString = phoneticString.Replace("<NUMK VAL=", "<K");
			phoneticString = phoneticString.Replace(" COUNTER=", "");

			// The panel is reset to zero width and scrolled back to the left before the list is
			// rebuilt.
			this.editPanel.Width = 0;
			this.editPanel.Location = new Point(0, 0);
			this.toneList.Clear();

			int position = 0;
			while (position < phoneticString.Length)
			{
				// rest is taken again on each pass, so each match is tested against the unread
				// tail.
				string rest = phoneticString.Substring(position);
				PhoneticEdit.Tone tone = new PhoneticEdit.Tone();
				// An apostrophe marks the accent on the tone just added. A leading apostrophe has
				// no tone to mark and is skipped.
				if (rest.StartsWith("'"))
				{
					if (this.toneList.Count > 0)
					{
						this.toneList[this.toneList.Count - 1].Accent = true;
					}
					position++;
				}
				else
				{
					// The table is scanned from its last entry down to 1, and the first entry with
					// any variant that is a prefix of rest wins. Later entries therefore take
					// precedence over earlier ones sharing a prefix, so "きゃ" is matched before
					// "き". Entry 0 is skipped because SymbolIndex 0 doubles as "not found".
					for (int i = this.phonetics.Length - 1; i > 0; i--)
					{
						for (int j = 0; j < 3; j++)
						{
							string symbol = this.phonetics[i].Symbols[j];
							// An empty symbol would be a prefix of every string, so the scan of
							// variants stops at the first empty one. Entries whose first symbol is
							// empty can never match.
							if (symbol == "")
							{
								break;
							}
							// Ordinal comparison matches the symbols character by character,
							// without culture rules.
							if (rest.StartsWith(symbol, StringComparison.Ordinal))
							{
								tone.SymbolIndex = i;
								tone.Variation = j;
								position += symbol.Length;
								break;
							}
						}
						// The outer loop stops once an entry has matched.
						if (tone.SymbolIndex != 0)
						{
							break;
						}
					}
					// A character that matches nothing is skipped silently, one character at a
					// time.
					if (tone.SymbolIndex == 0)
					{
						position++;
					}
					else
					{
						// When setAccent is true, the first tone and each tone right after a Type
						// 3 entry start accented. Explicit apostrophes are applied on top of this.
						if (setAccent && (this.toneList.Count == 0 || this.phonetics[this.toneList[this.toneList.Count - 1].SymbolIndex].Type == 3))
						{
							tone.Accent = true;
						}
						this.toneList.Add(tone);
					}
				}
			}
			this.RecalcLayout();
		}

		/// <summary>
		/// Rebuilds the string from toneList using each tone's chosen variant, and restores the tag
		/// text that SetPhoneticString shortened.
		/// </summary>
		public string GetPhoneticString()
		{
			string result = "";
			// After a "<K" marker, the following Type 5 entries form the value. The first entry of
			// any other type is prefixed with the counter attribute. Example: the tones <K 1 2 ほ ん
			// > give "<NUMK VAL=12 COUNTER=ほん>".
			bool counterPending = false;
			foreach (PhoneticEdit.Tone current in this.toneList)
			{
				// Using Variation keeps the variant that the parser matched, so parsing and
				// rebuilding give back the same symbols.
				string symbol = this.phonetics[current.SymbolIndex].Symbols[current.Variation];
				// The two marker entries never get an apostrophe, because the accent check is only
				// in the last branch.
				if (symbol == "<N")
				{
					result += "<NUM VAL=";
				}
				else if (symbol == "<K")
				{
					result += "<NUMK VAL=";
					counterPending = true;
				}
				else
				{
					if (counterPending && this.phonetics[current.SymbolIndex].Type != 5)
					{
						result += " COUNTER=";
						counterPending = false;
					}
					result += symbol;
					if (current.Accent)
					{
						result += "'";
					}
				}
			}
			return result;
		}


		/// <summary>
		/// 編集位置を、0：先頭、1：前、2：次、3：末尾、に移動し
		/// 正常に移動できれば true、そうでなければ false を返します。
		/// </summary>
		public bool MoveCurrentPosition(int action)
		{
			// Nothing can be moved in an empty list.
			if (this.toneList.Count == 0)
			{
				return false;
			}

			// Moving works only from a text-box position, which means the mouse or an earlier move
			// must have set kind 3.
			if (this.currentPositionIndex == -1 || this.currentPositionKind != 3)
			{
				return false;
			}

			int index = 0;
			Rectangle rect;
			// An action other than 0 to 3 skips every case and keeps index 0, so it moves to the
			// start like action 0.
			switch (action)
			{
				case 0:
					index = 0;
					break;

				case 1:
					if (this.currentPositionIndex <= 0)
					{
						// エラー
						return false;
					}
					index = this.currentPositionIndex - 1;
					break;

				case 2:
					if (this.currentPositionIndex >= this.toneList.Count - 1)
					{
						// エラー
						return false;
					}
					index = this.currentPositionIndex + 1;
					break;

				case 3:
					index = this.toneList.Count - 1;
					break;
			}
			
			// 旧位置の表示を元に戻す
			if (this.currentPositionIndex != -1)
			{
				// The old position is repainted without its highlight.
				rect = this.GetRectangle(this.currentPositionIndex, this.currentPositionKind);
				this.editPanel.Invalidate(rect);
			}

			// 編集位置情報を更新
			this.currentPositionIndex = index;

			// 編集位置を目立つようにする
			if (this.currentPositionIndex != -1)
			{
				// The kind stays 3, so this is the new text box.
				rect = this.GetRectangle(this.currentPositionIndex, this.currentPositionKind);
				this.editPanel.Invalidate(rect);

				// These checks scroll the panel so the box is fully visible. Example: with a
				// client width of 585 and a box at 640 to 670, the panel moves to X = 585 − 670 =
				// −85.
				if (rect.Left + this.editPanel.Location.X < 0)
				{
					this.editPanel.Location = new Point(0 - rect.Left, 0);
				}

				if (rect.Right + this.editPanel.Location.X > this.ClientSize.Width)
				{
					this.editPanel.Location = new Point(this.ClientSize.Width - rect.Right, 0);
				}
			}

			return true;
		}


		/// <summary>
		///  編集位置の発音文字列の発音記号情報を返します。
		/// </summary>
		public Tone GetCurrentTone()
		{
			// Callers get the same Tone instance held in the list, or null when the current
			// position is not a text box.
			if (this.currentPositionIndex != -1 && this.currentPositionKind == 3)
			{
				return this.toneList[this.currentPositionIndex];
			}
			return null;
		}

		/// <summary>
		///  編集位置の発音記号の発音記号情報を入れ替えて表示を更新します。
		/// </summary>
		public void ModifyCurrentPosition(Tone tone)
		{
			if (this.currentPositionIndex != -1 && this.currentPositionKind == 3)
			{
				// The list slot is replaced, and only the text box area is invalidated.
				this.toneList[this.currentPositionIndex] = tone;
				Rectangle rect = this.GetRectangle(this.currentPositionIndex, this.currentPositionKind);
				this.editPanel.Invalidate(rect);
			}
		}

		/// <summary>
		///  編集位置に発音文字列の発音記号情報を挿入して表示を更新します。
		/// </summary>
		public bool InsertCurrentPosition(Tone tone)
		{
			if (this.currentPositionIndex != -1 && this.currentPositionKind == 3)
			{
				// The new tone goes before the current one and now occupies the current index.
				// RecalcLayout then widens the panel by one column.
				this.toneList.Insert(this.currentPositionIndex, tone);
				RecalcLayout();
				return true;
			}
			return false;
		}

		/// <summary>
		///  編集位置の発音記号の情報を削除して表示を更新します。
		/// </summary>
		public bool DeleteCurrentPosition()
		{
			if (this.currentPositionIndex != -1 && this.currentPositionKind == 3)
			{
				// When a Type 3 entry is deleted, the segment after it joins the preceding one, so
				// the accents in that following segment are cleared up to the next Type 3 entry.
				if (this.phonetics[this.toneList[this.currentPositionIndex].SymbolIndex].Type == 3)
				{
					for (int i = this.currentPositionIndex + 1; i < this.toneList.Count; i++)
					{
						if (this.phonetics[this.toneList[i].SymbolIndex].Type == 3)
						{
							break;
						}
						this.toneList[i].Accent = false;
					}
				}
				// The entries after the removed one shift down, so the same index now names the
				// next tone.
				this.toneList.RemoveAt(this.currentPositionIndex);
				// 末尾を削除した場合は、新しい末尾を編集位置とする（空になれば -1）
				if (this.currentPositionIndex >= this.toneList.Count)
				{
					// When the last tone is deleted, the position moves to the new last tone. It
					// becomes -1 when the list is empty.
					this.currentPositionIndex = this.toneList.Count - 1;
				}
				// The panel shrinks by one column and is fully repainted.
				this.RecalcLayout();
				return true;
			}
			return false;
		}

		// 特定の描画エリアを取得するメソッド

		/// <summary>
		/// マウスが要素の上に乗っているか判断し、指定位置の要素の種別番号を指定する。指定位置に要素がない場合は-1が返る。
		/// </summary>
		private void GetMousePositionKind(Point point, out int index, out int kind)
		{
			// どこの発音記号の上に乗っているか
			for (int i = 0; i < this.toneList.Count; i++)
			{
				// 値のセットを行う
				for (int j = 0; j < 4; j++)
				{
					// Each tone's four rectangles are tested in kind order 0 to 3, and the first
					// one that contains the point is returned. The search is linear in the number
					// of tones.
					if (this.GetRectangle(i, j).Contains(point))
					{
						// 特定の矩形領域の上にマウスポインタがあると判断された時、配列番号または
						// 種別番号を、それぞれ要素の持ち主と表示位置のどちらかで指定する。
						index = i;
						kind = j;
						return;
					}
				}
			}

			// -1 for both values means the point is over no element.
			index = -1;
			kind = -1;
		}
		
		/// <summary>
		///  編集位置の表示実領域を返す。
		/// </summary>
		private Rectangle GetRectangle(int index, int kind)
	
		{
			// Each tone owns a 32-pixel column. Nodes and markers are 10x10 rectangles 10 pixels
			// in, and the text box is 30x30 at the bottom, which leaves a 2-pixel gap between
			// boxes. Example: for index 2 on a 120-pixel-high panel, kind 0 is at (74,0), kind 1
			// at (74,58), kind 2 at (74,73) and kind 3 at (64,88).
			int unitLeft = index * unitWidth;
			if (kind == 0)
			{
				return new Rectangle(unitLeft + 16 - 6, 0, 10, 10);
			}
			else if (kind == 1)
			{
				return new Rectangle(unitLeft + 16 - 6, this.editPanel.Height - PhoneticEdit.unitWidth - 30, 10, 10);
			}
			else if (kind == 2)
			{
				return new Rectangle(unitLeft + 16 - 6, this.editPanel.Height - PhoneticEdit.unitWidth - 15, 10, 10);
			}
			else if (kind == 3)
			{
				return new Rectangle(unitLeft, this.editPanel.Height - PhoneticEdit.unitWidth, 30, 30);
			}
			else
			{
				// Any other kind gives an empty rectangle.
				return new Rectangle();
			}
		}

		/// <summary>
		/// 表示設定を再計算する
		/// </summary>
		private void RecalcLayout()
		{
			// 必要な描画領域幅を計算して値をセット
			this.editPanel.Width = this.toneList.Count * PhoneticEdit.unitWidth;

			// 領域を再描画させる
			this.editPanel.Invalidate();
		}

    }
}
