/*
 * Tests a save and load round trip through a temporary file, and what a failed load returns and
 * leaves in the fields.
 */
using System;
using System.IO;
using Xunit;

namespace VoiceEditor.Tests
{
	public class DataFileTests
	{
		[Fact]
		public void SavedDocumentLoadsBack()
		{
			// GetTempFileName creates the file, so the finally block removes it even when an
			// assertion fails.
			string path = Path.GetTempFileName();
			try
			{
				DataFile saved = new DataFile();
				saved.SourceText = "今日は良い天気です。\r\n明日も晴れるでしょう。";
				saved.SymbolString = "きょ'うわ、よ'い<NUM VAL=12>";
				saved.Speed = 120;
				Assert.True(saved.SaveFile(path));

				DataFile loaded = new DataFile();
				Assert.True(loaded.LoadFile(path));
				Assert.Equal(saved.SourceText, loaded.SourceText);
				Assert.Equal(saved.SymbolString, loaded.SymbolString);
				Assert.Equal(120, loaded.Speed);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void MissingFileLeavesDefaults()
		{
			string path = Path.GetTempFileName();
			try
			{
				DataFile document = new DataFile();
				document.SourceText = "前の文書";
				document.SymbolString = "ま'え";
				document.Speed = 80;
				// Loading real values first lets the failed load below show that it resets the
				// fields to empty text and speed 100.
				document.SaveFile(path);
				Assert.True(document.LoadFile(path));

				Assert.False(document.LoadFile(path + ".missing"));
				Assert.Equal("", document.SourceText);
				Assert.Equal("", document.SymbolString);
				Assert.Equal(100, document.Speed);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
