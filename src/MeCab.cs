/*
 * Calls three native libmecab functions to split text into morphemes. SeparateMorphemes creates a
 * tagger, parses the input in one call, copies the result, destroys the tagger and turns each
 * output line into a Morpheme. No native state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VoiceEditor
{
    /// <summary>
    /// MeCabメソッド
    /// </summary>
    public class MeCab
    {
        /// <summary>
        /// MeCabメソッド
        /// </summary>
        /// <param name="arg">処理形態オプション</param>
        /// <returns>ハンドラ</returns>
        [DllImport("libmecab.dll", EntryPoint = "mecab_new2")]
        public static extern IntPtr mecab_new2(string arg);

        /// <summary>
        /// MeCabメソッド
        /// </summary>
        /// <param name="mecab">ハンドラ</param>
        /// <param name="str">文字列</param>
        /// <returns>ハンドラ</returns>
        [DllImport("libmecab.dll", EntryPoint = "mecab_sparse_tostr")]
        public static extern IntPtr mecab_sparse_tostr(IntPtr mecab, string str);

        /// <summary>
        /// MeCabメソッド
        /// </summary>
        /// <param name="mecab">ハンドラ</param>
        [DllImport("libmecab.dll", EntryPoint = "mecab_destroy")]
        public static extern void mecab_destroy(IntPtr mecab);

        /// <summary>
        /// 形態素の一覧を取得します。
        /// </summary>
        /// <param name="source">解析対象の文字列</param>
        /// <returns>形態素の一覧</returns>
        public static List<MeCab.Morpheme> SeparateMorphemes(String source)
        {
            IntPtr mecab = mecab_new2("");

            // A zero handle means no tagger could be created. In that case the method shows a
            // message and returns null rather than a list, so callers must check for null.
            if (mecab == IntPtr.Zero)
            {
                MessageBox.Show("MeCabがありません");
                return null;
            }

            // Line breaks are removed first, so the later split on '\n' sees only MeCab's own
            // output lines.
            IntPtr result = mecab_sparse_tostr(mecab, source.Replace("\n", ""));
            String str = Marshal.PtrToStringAnsi(result);

            // PtrToStringAnsi has already copied the output into a managed string, which must
            // happen before the tagger is destroyed.
            mecab_destroy(mecab);

            List<MeCab.Morpheme> wordList = new List<MeCab.Morpheme>();
            String[] lines = str.Split(new char[] { '\n' });
            foreach (String line in lines)
            {
                if (line == "EOS")
                {
                    break;
                }
                String[] splittedTab = line.Split(new char[] { '\t' });
                // Only lines with exactly one tab and at least seven comma fields become
                // morphemes; other lines are skipped.
                if (splittedTab.Length == 2)
                {
                    String[] splittedComma = splittedTab[1].Split(new char[] { ',' });
                    if (splittedComma.Length >= 7)
                    {
                        MeCab.Morpheme morpheme = new MeCab.Morpheme();
                        morpheme.Hyosokei = splittedTab[0];
                        morpheme.Hinsi = splittedComma[0];
                        morpheme.Saibunrui1 = splittedComma[1];
                        morpheme.Saibunrui2 = splittedComma[2];
                        morpheme.Saibunrui3 = splittedComma[3];
                        morpheme.Katuyokei = splittedComma[4];
                        morpheme.Katuyogata = splittedComma[5];
                        morpheme.Genkei = splittedComma[6];
                        // With exactly seven fields, Yomi and Hatuon both fall back to the surface
                        // text; with eight, only Hatuon does.
                        morpheme.Yomi = splittedComma.Length >= 8 ? splittedComma[7] : splittedTab[0];
                        morpheme.Hatuon = splittedComma.Length >= 9 ? splittedComma[8] : splittedTab[0];

                        wordList.Add(morpheme);
                    }
                }                
            }

            return wordList;
        }

        /// <summary>
        /// 形態素
        /// </summary>
        public class Morpheme
        {
            /// <summary>
            /// Hyosokei comes from the text before the tab; the other fields take comma fields 0 to
            /// 8 in order.
            /// </summary>
            public String Hyosokei;
            public String Hinsi;
            public String Saibunrui1;
            public String Saibunrui2;
            public String Saibunrui3;
            public String Katuyokei;
            public String Katuyogata;
            public String Genkei;
            public String Yomi;
            public String Hatuon;
        }
    }
}
