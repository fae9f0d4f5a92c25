/*
 * Opens the symbol table on one symbol of a PhoneticEdit, clicks cells, options and buttons, and
 * checks the string after each step; the table closes through the Ui helper.
 */
using System;
using Xunit;

namespace VoiceEditor.Tests
{
	public class SymbolDialogTests
	{
		[Fact]
		public void TableOverwritesInsertsDeletesAndMoves()
		{
			PhoneticEdit edit = Ui.Show("あいうえお", false);
			Ui.SymbolTable(edit, 1, dialog =>
			{
				Ui.Cell(dialog, 0, 1, 0);
				Ui.Button("上書き", dialog);
				Assert.Equal("あかうえお", edit.GetPhoneticString());

				// After an overwrite the selection has moved to the next symbol, so this
				// overwrites う, and the insert below lands before え.
				Ui.Cell(dialog, 0, 1, 2);
				Ui.Choose("無声", dialog);
				Ui.Button("上書き", dialog);
				Assert.Equal("あか_クえお", edit.GetPhoneticString());

				Ui.Cell(dialog, 0, 10, 0);
				Ui.Button("挿入", dialog);
				Assert.Equal("あか_クんえお", edit.GetPhoneticString());

				Ui.Button("削除", dialog);
				Assert.Equal("あか_クんお", edit.GetPhoneticString());

				Ui.Button("最初に移動", dialog);
				Ui.Button("次に移動", dialog);
				Ui.Button("削除", dialog);
				Assert.Equal("あ_クんお", edit.GetPhoneticString());

				// Moving next from the last symbol stays there, so moving back selects ん and that
				// is what gets deleted.
				Ui.Button("最後に移動", dialog);
				Ui.Button("次に移動", dialog);
				Ui.Button("前に戻る", dialog);
				Ui.Button("削除", dialog);
				Assert.Equal("あ_クお", edit.GetPhoneticString());
			});
		}

		[Fact]
		public void VoicelessChuIsOfferedOnChu()
		{
			PhoneticEdit edit = Ui.Show("あい", false);
			Ui.SymbolTable(edit, 0, dialog =>
			{
				Ui.Cell(dialog, 1, 2, 1);
				Ui.Choose("無声", dialog);
				Ui.Button("上書き", dialog);
			});
			Assert.Equal("_チュい", edit.GetPhoneticString());
		}

		[Fact]
		public void DeletingLastSymbolsKeepsTableOpen()
		{
			PhoneticEdit edit = Ui.Show("あいう", false);
			Ui.SymbolTable(edit, 0, dialog =>
			{
				Ui.Button("最後に移動", dialog);
				Ui.Button("削除", dialog);
				Assert.Equal("あい", edit.GetPhoneticString());
				Ui.Button("削除", dialog);
				Assert.Equal("あ", edit.GetPhoneticString());
				Ui.Button("削除", dialog);
				Assert.Equal("", edit.GetPhoneticString());
				// A delete on the empty string must still leave 閉じる to press, or the helper
				// reports a failure.
				Ui.Button("削除", dialog);
			});
			Assert.Equal("", edit.GetPhoneticString());
		}
	}
}
