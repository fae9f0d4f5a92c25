/*
 * Drives a PhoneticEdit through the Ui helpers and checks the string it returns and the colours it
 * draws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace VoiceEditor.Tests
{
	public class PhoneticEditTests
	{
		[Fact]
		public void ReadingComesBackUnchanged()
		{
			string reading = "か'_キシカ゜、びょ'うにぇ<NUM VAL=12>ちゅ。<NUMK VAL=3 COUNTER=こ>ー";
			PhoneticEdit edit = Ui.Show(reading, false);
			Assert.Equal(reading, edit.GetPhoneticString());
		}

		[Fact]
		public void SetAccentMarksFirstToneOfEachPhraseAndSkipsUnknown()
		{
			// With setAccent true, the expected result adds an accent after the first mora of each
			// phrase, drops the unknown x and keeps the tag.
			PhoneticEdit edit = Ui.Show("こんにちわ'、きょうxわ<NUM VAL=12>にちです。", true);
			Assert.Equal("こ'んにちわ'、きょ'うわ<NUM VAL=12>にちです。", edit.GetPhoneticString());
		}

		[Fact]
		public void PitchLineFollowsAccents()
		{
			PhoneticEdit edit = Ui.Show("かき'くけ、こ", false);
			string line = "";
			// The six positions are か, き, く, け, the pause and こ: き carries the accent and is high,
			// while the pause is neither high nor low.
			for (int index = 0; index < 6; index++)
			{
				bool high = Ui.Pixel(edit, index, 0).ToArgb() == Color.Yellow.ToArgb();
				bool low = Ui.Pixel(edit, index, 1).ToArgb() == Color.Yellow.ToArgb();
				line += high ? "高" : low ? "低" : "・";
			}
			Assert.Equal("低高低低・低", line);
			Assert.Equal(Color.Red.ToArgb(), Ui.Pixel(edit, 1, 2).ToArgb());
			Assert.NotEqual(Color.Red.ToArgb(), Ui.Pixel(edit, 2, 2).ToArgb());
		}

		[Fact]
		public void AccentMarkerKeepsOneAccentPerPhrase()
		{
			PhoneticEdit edit = Ui.Show("か'きく、け'こ", false);

			Ui.Press(edit, 2, 2, MouseButtons.Left);
			Assert.Equal("かきく'、け'こ", edit.GetPhoneticString());

			Ui.Press(edit, 2, 2, MouseButtons.Left);
			Assert.Equal("かきく、け'こ", edit.GetPhoneticString());
		}

		[Fact]
		public void MenuDeletesSymbolAndBreakJoinsPhrases()
		{
			PhoneticEdit edit = Ui.Show("か'き、く'け", false);

			Ui.Menu(edit, 1, "削除");
			Assert.Equal("か'、く'け", edit.GetPhoneticString());

			// After the first deletion index 1 is the pause, so deleting it joins the phrases and
			// only the first accent is kept.
			Ui.Menu(edit, 1, "削除");
			Assert.Equal("か'くけ", edit.GetPhoneticString());
		}
	}
}
