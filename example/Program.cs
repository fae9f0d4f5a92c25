/*
 * Loads the document named by the first argument, prints each morpheme of its source text as
 * tab-separated surface form, part of speech and pronunciation, and opens its symbol string in a
 * PhoneticEdit on a form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VoiceEditor.Example
{
	/// <summary>
	/// 文書を開き、原文の形態素を表示し、発音記号列を PhoneticEdit で編集して保存する例
	/// </summary>
	static class Program
	{
		/// <summary>
		/// 引数で指定した文書を編集します。ファイルがなければ新しい文書になります。
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			string path = args[0];
			DataFile document = new DataFile();
			document.LoadFile(path);

			// MeCab を起動できない場合は null が返り、何も表示しない
			List<MeCab.Morpheme> morphemes = MeCab.SeparateMorphemes(document.SourceText);
			if (morphemes != null)
			{
				foreach (MeCab.Morpheme morpheme in morphemes)
				{
					Console.WriteLine("{0}\t{1}\t{2}", morpheme.Hyosokei, morpheme.Hinsi, morpheme.Hatuon);
				}
			}

			// 保存されたアクセントをそのまま使う
			PhoneticEdit phoneticEdit = new PhoneticEdit();
			phoneticEdit.SetPhoneticString(document.SymbolString, false);

			Form form = new Form();
			form.Text = path;
			form.ClientSize = phoneticEdit.Size;
			form.Controls.Add(phoneticEdit);
			// Saving runs when the window closes, before Application.Run returns, so the string
			// read from the control is its final edited state.
			form.FormClosed += delegate
			{
				document.SymbolString = phoneticEdit.GetPhoneticString();
				document.SaveFile(path);
			};
			Application.Run(form);
		}
	}
}
