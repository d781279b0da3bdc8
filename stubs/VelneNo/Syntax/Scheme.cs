// Stands in for the lexer schemes of the syntax-highlighting editor library (VelneNo.Syntax.Schemes,
// VelneNo.Syntax.Lexer, VelneNo.Syntax.Parser), which is not served. A scheme is read from a plain
// XML form:
//   <Scheme>
//     <Style Name="Keyword" ForeColor="Blue" />
//     <Rule Style="Keyword" Words="if else while" CaseSensitive="true" />   word list
//     <Rule Style="Comment" Pattern="//.*" />                               one-line regex
//     <Rule Style="Comment" Start="/\*" End="\*/" />                        block over lines
//   </Scheme>
// and colours each line: one style number per character (0 = plain, n = Style n-1).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace VelneNo.Syntax.Schemes
{
    public class Scheme
    {
        internal class LexStyle
        {
            public string Name;
            public Color ForeColor;
        }

        private class Rule
        {
            public short Style;
            public Regex Start;
            public Regex End;
        }

        internal readonly List<LexStyle> Styles = new List<LexStyle>();

        private readonly List<Rule> rules = new List<Rule>();

        public void LoadStream(TextReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            Styles.Clear();
            rules.Clear();
            foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                if (e.Name == "Style")
                {
                    string fore = e.GetAttribute("ForeColor");
                    Styles.Add(new LexStyle { Name = e.GetAttribute("Name"), ForeColor = fore == "" ? Color.Empty : ColorTranslator.FromHtml(fore) });
                }
                else if (e.Name == "Rule")
                {
                    RegexOptions options = e.GetAttribute("CaseSensitive") == "false" ? RegexOptions.IgnoreCase : RegexOptions.None;
                    string start = e.GetAttribute("Pattern");
                    if (e.HasAttribute("Words"))
                    {
                        string[] words = e.GetAttribute("Words").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        start = @"(?<!\w)(?:" + string.Join("|", words.Select(Regex.Escape)) + @")(?!\w)";
                    }
                    else if (e.HasAttribute("Start"))
                    {
                        start = e.GetAttribute("Start");
                    }
                    int style = Styles.FindIndex(s => s.Name == e.GetAttribute("Style"));
                    rules.Add(new Rule
                    {
                        Style = (short)(style + 1),
                        Start = new Regex(@"\G(?:" + start + ")", options),
                        End = e.HasAttribute("End") ? new Regex(e.GetAttribute("End"), options) : null
                    });
                }
            }
        }

        /// <summary>
        /// Colours one line. state is the block rule still open from the line before (0 = none);
        /// the result is the block rule left open at the end of this line.
        /// </summary>
        internal int ParseText(int state, string text, ref short[] textData)
        {
            textData = new short[text.Length];
            int pos = 0;
            if (state > 0 && state <= rules.Count)
            {
                if (!CloseBlock(rules[state - 1], text, ref pos, textData))
                    return state;
            }
            while (pos < text.Length)
            {
                int found = -1;
                for (int i = 0; i < rules.Count && found < 0; i++)
                {
                    Match m = rules[i].Start.Match(text, pos);
                    if (m.Success && m.Length > 0)
                    {
                        Fill(textData, pos, m.Length, rules[i].Style);
                        pos += m.Length;
                        found = i;
                    }
                }
                if (found >= 0)
                {
                    if (rules[found].End != null && !CloseBlock(rules[found], text, ref pos, textData))
                        return found + 1;
                }
                else if (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')
                {
                    // no rule starts inside a word
                    while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                        pos++;
                }
                else
                {
                    pos++;
                }
            }
            return 0;
        }

        private static bool CloseBlock(Rule rule, string text, ref int pos, short[] textData)
        {
            Match m = rule.End.Match(text, pos);
            int end = m.Success ? m.Index + m.Length : text.Length;
            Fill(textData, pos, end - pos, rule.Style);
            pos = end;
            return m.Success;
        }

        private static void Fill(short[] data, int start, int length, short style)
        {
            for (int i = start; i < start + length && i < data.Length; i++)
                data[i] = style;
        }

        /// <summary>Loads a scheme that ships embedded in this assembly.</summary>
        internal static Scheme FromResource(string name)
        {
            Scheme scheme = new Scheme();
            using (Stream stream = typeof(Scheme).Assembly.GetManifestResourceStream(name))
            using (StreamReader reader = new StreamReader(stream))
                scheme.LoadStream(reader);
            return scheme;
        }
    }
}

namespace VelneNo.Syntax.Lexer
{
    using VelneNo.Syntax.Schemes;

    /// <summary>What the editor asks of its lexer: a style number per character of a line.</summary>
    public interface ILexer
    {
        Scheme Scheme { get; }

        int ParseText(int state, string text, ref short[] textData);
    }
}

namespace VelneNo.Syntax
{
    using VelneNo.Syntax.Lexer;
    using VelneNo.Syntax.Schemes;

    /// <summary>A lexer driven by its Scheme.</summary>
    public class Parser : ILexer
    {
        public Scheme Scheme { get; set; } = new Scheme();

        public virtual int ParseText(int state, string text, ref short[] textData)
        {
            return Scheme.ParseText(state, text, ref textData);
        }
    }

    /// <summary>Base of the language parsers.</summary>
    public class LanguageParser : Parser
    {
    }
}
