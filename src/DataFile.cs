/*
 * Holds a source text, a symbol string and a speed, and stores them as a small Shift_JIS XML file.
 * SaveFile wraps both strings in CDATA. LoadFile reads each element back by plain substring
 * search, then strips the CDATA wrapper. LoadFile always calls Clear first, so a missing file
 * leaves the default values in place.
 */
using System;
using System.Text;
using System.IO;

namespace VoiceEditor
{
    public class DataFile
    {
        String sourceText = "";
        public String SourceText
        {
            get { return sourceText; }
            set { sourceText = value; }
        }

        String symbolString = "";
        public String SymbolString
        {
            get { return symbolString; }
            set { symbolString = value; }
        }

        Int32 speed = 100;
        public Int32 Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        /// <summary>
        /// データをクリアします。
        /// </summary>
        public void Clear()
        {
            sourceText = "";
            symbolString = "";
            speed = 100;
        }

        /// <summary>
        /// 指定したファイルを読み込みます。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Boolean LoadFile(String fileName)
        {
            Clear();

            // A missing file is reported only by returning false, after Clear has already reset
            // the values.
            if (File.Exists(fileName) == false)
            {
                return false;
            }

            String xmlText = File.ReadAllText(fileName, Encoding.GetEncoding("Shift_JIS"));

            sourceText = GetCDATA(GetTextBetweenTag(xmlText, "SourceText"));
            symbolString = GetCDATA(GetTextBetweenTag(xmlText, "SymbolString"));
            // The Speed text is parsed as it stands, so the element must exist and hold an
            // integer. Otherwise Int32.Parse throws after both strings have already been set.
            speed = Int32.Parse(GetTextBetweenTag(xmlText, "Speed"));

            return true;
        }

        /// <summary>
        /// 指定したファイルに保存します。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Boolean SaveFile(String fileName)
        {
            String xml =
                "<?xml version=\"1.0\" encoding=\"shift_jis\" standalone=\"yes\" ?>\r\n" +
                "<ApplyTool>\r\n" +
                MakeElementString("<![CDATA[" + sourceText + "]]>", "SourceText") + "\r\n" +
                MakeElementString("<![CDATA[" + symbolString + "]]>", "SymbolString") + "\r\n" +
                MakeElementString(speed.ToString(), "Speed") + "\r\n" +
                "</ApplyTool>\r\n";

            File.WriteAllText(fileName, xml, Encoding.GetEncoding("Shift_JIS"));

            return true;
        }

        String GetTextBetweenTag(String text, String tagName)
        {
            Int32 start = text.IndexOf(String.Format("<{0}>", tagName));
            Int32 end = text.IndexOf(String.Format("</{0}>", tagName));

            if (start < 0 || end < start)
            {
                return "";
            }

            // Uses the first opening tag and the first closing tag. The offset skips "<", the name
            // and ">": for "Speed" found at index 10, the content starts at 10 + 5 + 2 = 17.
            return text.Substring(start + tagName.Length + 2, end - (start + tagName.Length + 2));
        }

        String MakeElementString(String text, String tagName)
        {
            return String.Format("<{0}>{1}</{2}>", tagName, text, tagName);
        }

        String GetCDATA(String text)
        {
            if (text.StartsWith("<![CDATA[") && text.EndsWith("]]>"))
            {
                // 9 and 3 are the lengths of "<![CDATA[" and "]]>". For example, "<![CDATA[abc]]>"
                // (15 chars) gives Substring(9, 3) = "abc". Text without both markers is returned
                // unchanged.
                return text.Substring(9, text.Length - 9 - 3);
            }
            return text;
        }
    }
}
