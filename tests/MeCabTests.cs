/*
 * Tests MeCab.SeparateMorphemes on a short sentence, checking each morpheme's fields, and on empty
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace VoiceEditor.Tests
{
	public class MeCabTests
	{
		[Fact]
		public void SeparatesSentenceIgnoringLineBreaks()
		{
			// The line break inside the text is expected to add no morpheme of its own.
			List<MeCab.Morpheme> morphemes = MeCab.SeparateMorphemes("今日は良い\n天気です。");

			Assert.Equal(new[] { "今日", "は", "良い", "天気", "です", "。" }, morphemes.Select(m => m.Hyosokei));
			Assert.Equal(new[] { "名詞", "助詞", "形容詞", "名詞", "助動詞", "記号" }, morphemes.Select(m => m.Hinsi));
			Assert.Equal("係助詞", morphemes[1].Saibunrui1);
			Assert.Equal("基本形", morphemes[2].Katuyogata);
			Assert.Equal("良い", morphemes[2].Genkei);
			// Yomi and Hatuon are expected to differ: キョウ against キョー, and ハ against ワ for the
			// particle.
			Assert.Equal("キョウ", morphemes[0].Yomi);
			Assert.Equal("キョー", morphemes[0].Hatuon);
			Assert.Equal("ハ", morphemes[1].Yomi);
			Assert.Equal("ワ", morphemes[1].Hatuon);
		}

		[Fact]
		public void EmptyTextGivesEmptyList()
		{
			Assert.Empty(MeCab.SeparateMorphemes(""));
		}
	}
}
