// Stands in for the SyntaxEdit control of the syntax-highlighting editor library (VelneNo.Editor),
// which is not served: Windows Forms' RichTextBox with a gutter (line numbers, bookmark images,
// line-style colours), lexer colouring, line styles, syntax-error marks, its own plain-text undo
// and clipboard, key bindings and a code-completion list. Only what the source editors call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VelneNo.Syntax;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Editor
{
    public delegate void KeyEvent();

    [Flags]
    public enum GutterOptions
    {
        None = 0,
        PaintLineNumbers = 1
    }

    [Flags]
    public enum LineStyleOptions
    {
        None = 0,
        /// <summary>The style's back colour also fills the line's gutter row, so the mark shows on an empty line.</summary>
        BeyondEol = 1
    }

    [Flags]
    public enum HitTest
    {
        None = 0,
        Gutter = 1
    }

    public class HitTestInfo
    {
        public HitTest HitTest { get; set; }
    }

    /// <summary>Keys bound to editor actions.</summary>
    public class KeyList
    {
        private readonly Dictionary<Keys, KeyEvent> actions = new Dictionary<Keys, KeyEvent>();

        public void Add(Keys keys, KeyEvent action)
        {
            actions[keys] = action;
        }

        internal bool Execute(Keys keys)
        {
            if (!actions.TryGetValue(keys, out KeyEvent action))
                return false;
            action();
            return true;
        }
    }

    /// <summary>Line styles defined for the editor; a style's number is what SetLineStyle takes.</summary>
    public class LineStyleList
    {
        internal class LineStyle
        {
            public Color ForeColor;
            public Color BackColor;
            public int ImageIndex;
            public LineStyleOptions Options;
        }

        internal readonly List<LineStyle> Styles = new List<LineStyle>();

        public int AddLineStyle(string name, Color foreColor, Color backColor, Color borderColor, int imageIndex, LineStyleOptions options)
        {
            Styles.Add(new LineStyle { ForeColor = foreColor, BackColor = backColor, ImageIndex = imageIndex, Options = options });
            return Styles.Count - 1;
        }
    }

    /// <summary>The left margin: bookmark images (16 slots, blank until set) and line numbers.</summary>
    public class Gutter
    {
        private readonly Control panel;

        internal Gutter(Control panel)
        {
            this.panel = panel;
            Images = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            for (int i = 0; i < 16; i++)
                Images.Images.Add(new Bitmap(16, 16));
        }

        public ImageList Images { get; }

        public int Width
        {
            get { return panel.Width; }
            set { panel.Width = value; }
        }

        private GutterOptions options;

        public GutterOptions Options
        {
            get { return options; }
            set { options = value; panel.Invalidate(); }
        }
    }

    /// <summary>Clipboard and selection commands on the text; the clipboard carries plain text.</summary>
    public class Selection
    {
        private readonly RichTextBox box;

        internal Selection(RichTextBox box)
        {
            this.box = box;
        }

        public int SelectionStart
        {
            get { return box.SelectionStart; }
            set { box.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return box.SelectionLength; }
            set { box.SelectionLength = value; }
        }

        public void Copy()
        {
            if (box.SelectionLength > 0)
                Clipboard.SetText(box.SelectedText);
        }

        public void Cut()
        {
            Copy();
            box.SelectedText = "";
        }

        public void Paste()
        {
            if (Clipboard.ContainsText())
                box.SelectedText = Clipboard.GetText().Replace("\r\n", "\n");
        }

        public void SelectAll()
        {
            box.SelectAll();
        }

        /// <summary>Deletes the selection, or the character after the caret.</summary>
        public void DeleteRight()
        {
            if (box.SelectionLength == 0 && box.SelectionStart < box.TextLength)
                box.SelectionLength = 1;
            box.SelectedText = "";
        }
    }

    /// <summary>One line of the editor: its text and its colouring (a style number per character).</summary>
    public class StringItem
    {
        private readonly SyntaxEdit owner;
        private readonly int line;

        internal StringItem(SyntaxEdit owner, int line)
        {
            this.owner = owner;
            this.line = line;
        }

        public string String
        {
            get { return owner.LineAt(line).Text; }
            set { owner.ReplaceLine(line, value); }
        }

        public short[] TextData
        {
            get { return owner.LineAt(line).Data; }
            set { owner.LineAt(line).Data = value; owner.PaintLine(line); }
        }
    }

    /// <summary>The editor's lines.</summary>
    public class SyntaxStrings : IStringList
    {
        private readonly SyntaxEdit owner;

        internal SyntaxStrings(SyntaxEdit owner)
        {
            this.owner = owner;
        }

        public int Count => owner.LineCount;

        public string this[int index] => owner.LineAt(index).Text;

        public void Clear()
        {
            owner.Text = "";
        }

        public void LoadStream(System.IO.TextReader reader)
        {
            owner.Text = owner.Text + reader.ReadToEnd();
        }

        public StringItem GetItem(int index)
        {
            owner.LineAt(index);
            return new StringItem(owner, index);
        }
    }

    public class SyntaxEdit : UserControl
    {
        internal class LineInfo
        {
            public string Text;
            public short[] Data;
            public int StartState;
            public int EndState;
        }

        /// <summary>The text box; command keys go to the editor before the box handles them.</summary>
        private class EditBox : RichTextBox
        {
            public SyntaxEdit Owner;

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                return Owner.CommandKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private class GutterPanel : Panel
        {
            public GutterPanel()
            {
                DoubleBuffered = true;
            }
        }

        private static readonly bool monoBox = Type.GetType("Mono.Runtime") != null;

        private readonly EditBox box;
        private readonly GutterPanel gutterPanel;
        private readonly ListBox completionList;
        private readonly TextSource.TextSource source;
        private List<LineInfo> lines = new List<LineInfo> { new LineInfo { Text = "" } };
        private int[] lineStarts = { 0 };
        private bool painting;
        private bool restoring;
        private int caretBeforeEdit;
        private bool textChangedSinceParse = true;
        private string newLine = "\r\n";
        private ILexer lexer;
        private Point completionStart;
        private Point completionEnd;

        public SyntaxEdit(IContainer container)
        {
            container?.Add(this);
            gutterPanel = new GutterPanel { Dock = DockStyle.Left, Width = 16, BackColor = SystemColors.Control };
            box = new EditBox { Owner = this, Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, WordWrap = false, AcceptsTab = true, HideSelection = false, DetectUrls = false };
            completionList = new ListBox { Visible = false, IntegralHeight = true, Height = 120, Width = 220 };
            Controls.Add(completionList);
            Controls.Add(box);
            Controls.Add(gutterPanel);
            source = new TextSource.TextSource(this);
            Gutter = new Gutter(gutterPanel);
            Selection = new Selection(box);
            Lines = new SyntaxStrings(this);

            box.TextChanged += (s, e) => TextEdited();
            // Mono's RichTextBox drops the colours given before it shows: text loaded before the
            // editor shows is painted again once it has.
            box.HandleCreated += (s, e) => box.BeginInvoke(new Action(PaintAll));
            box.SelectionChanged += (s, e) => { if (!painting) { caretBeforeEdit = box.SelectionStart; CheckCompletion(); gutterPanel.Invalidate(); } };
            box.VScroll += (s, e) => gutterPanel.Invalidate();
            box.Resize += (s, e) => gutterPanel.Invalidate();
            box.GotFocus += (s, e) => OnGotFocus(e);
            box.KeyDown += (s, e) => OnKeyDown(e);
            box.KeyPress += BoxKeyPress;
            box.Click += (s, e) => OnClick(e);
            box.MouseDown += (s, e) => { HideCompletion(); OnMouseDown(Translate(e)); };
            box.MouseUp += (s, e) => OnMouseUp(Translate(e));
            gutterPanel.Paint += PaintGutter;
            gutterPanel.MouseDown += (s, e) => { Position = new Point(0, LineAtY(e.Y)); OnMouseDown(e); };
            gutterPanel.MouseUp += (s, e) => OnMouseUp(e);
            completionList.DoubleClick += (s, e) => CommitCompletion();
        }

        public TextSource.TextSource Source => source;

        public SyntaxStrings Lines { get; }

        public Gutter Gutter { get; }

        public Selection Selection { get; }

        public LineStyleList LineStyles { get; } = new LineStyleList();

        public KeyList KeyList { get; } = new KeyList();

        public char[] CodeCompletionChars { get; set; } = new char[0];

        public event CodeCompletionEvent NeedCodeCompletion;

        /// <summary>Colours the text; a lexer that is an ISyntaxParser also supplies errors and completion.</summary>
        public ILexer Lexer
        {
            get { return lexer; }
            set { lexer = value; textChangedSinceParse = true; ColorLines(0, lines.Count, true); }
        }

        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value ?? ""; }
        }

        /// <summary>The caret as X column and Y line, both zero-based.</summary>
        public Point Position
        {
            get
            {
                int caret = box.SelectionStart;
                int line = LineOfChar(caret);
                return new Point(caret - lineStarts[line], line);
            }
            set
            {
                box.Select(CharIndex(value), 0);
                box.ScrollToCaret();
                gutterPanel.Invalidate();
            }
        }

        public void GetHitTest(Point point, HitTestInfo hitTestInfo)
        {
            hitTestInfo.HitTest = gutterPanel.Bounds.Contains(point) ? HitTest.Gutter : HitTest.None;
        }

        /// <summary>Reads the file as plain text; marks stay on their lines as far as the text allows.</summary>
        public void LoadFile(string fileName)
        {
            string text = File.ReadAllText(fileName);
            newLine = text.Contains("\r\n") || !text.Contains("\n") ? "\r\n" : "\n";
            box.Text = text.Replace("\r\n", "\n");
            box.Select(0, 0);
            source.ClearUndo();
        }

        public void SaveFile(string fileName)
        {
            File.WriteAllText(fileName, box.Text.Replace("\n", newLine), new UTF8Encoding(false));
        }

        /// <summary>Asks for a code-completion list at the caret and shows it.</summary>
        public void ListMembers()
        {
            Point position = Position;
            CodeCompletionArgs args = new CodeCompletionArgs { DisplayPosition = position, StartPosition = position, EndPosition = position };
            NeedCodeCompletion?.Invoke(this, args);
            if (args.Provider == null && lexer is ISyntaxParser parser)
            {
                parser.Strings = Lines;
                args.NeedReparse = textChangedSinceParse;
                textChangedSinceParse = false;
                parser.CodeCompletion(lines[position.Y].Text, lines[position.Y].Data, position, args);
            }
            if (args.Provider == null || args.Provider.Count == 0)
                return;
            completionList.Items.Clear();
            for (int i = 0; i < args.Provider.Count; i++)
                completionList.Items.Add(args.Provider.GetName(i));
            completionList.SelectedIndex = 0;
            completionStart = args.StartPosition;
            completionEnd = args.EndPosition;
            Point at = box.GetPositionFromCharIndex(CharIndex(args.DisplayPosition));
            completionList.Location = new Point(box.Left + at.X, box.Top + at.Y + Font.Height + 2);
            completionList.Visible = true;
            completionList.BringToFront();
        }

        // ---- text and colouring ----

        internal int LineCount => lines.Count;

        internal string CurrentText => box.Text;

        internal int Caret => box.SelectionStart;

        internal LineInfo LineAt(int line)
        {
            if (line < 0 || line >= lines.Count)
                throw new ArgumentOutOfRangeException(nameof(line));
            return lines[line];
        }

        internal void ReplaceLine(int line, string text)
        {
            LineAt(line);
            int caret = box.SelectionStart;
            box.Select(lineStarts[line], lines[line].Text.Length);
            box.SelectedText = text;
            box.Select(Math.Min(caret, box.TextLength), 0);
        }

        internal void Restore(string text, int caret)
        {
            restoring = true;
            try
            {
                box.Text = text;
            }
            finally
            {
                restoring = false;
            }
            // Setting the whole text drops every line's colours, also those of the lines it kept.
            PaintAll();
            box.Select(Math.Min(caret, box.TextLength), 0);
            box.ScrollToCaret();
        }

        /// <summary>Finds the lines an edit replaced, moves the marks and colours the new lines.</summary>
        private void TextEdited()
        {
            if (painting)
                return;
            string[] newText = box.Text.Split('\n');
            List<LineInfo> old = lines;
            int first = 0;
            while (first < old.Count && first < newText.Length && old[first].Text == newText[first])
                first++;
            int same = 0;
            while (same < old.Count - first && same < newText.Length - first && old[old.Count - 1 - same].Text == newText[newText.Length - 1 - same])
                same++;
            int oldEnd = old.Count - same;
            int newEnd = newText.Length - same;
            if (!restoring)
                source.Edited(string.Join("\n", old.ConvertAll(l => l.Text)), caretBeforeEdit);
            List<LineInfo> updated = new List<LineInfo>(newText.Length);
            updated.AddRange(old.GetRange(0, first));
            for (int i = first; i < newEnd; i++)
                updated.Add(new LineInfo { Text = newText[i] });
            updated.AddRange(old.GetRange(oldEnd, same));
            lines = updated;
            lineStarts = new int[lines.Count];
            for (int i = 1; i < lines.Count; i++)
                lineStarts[i] = lineStarts[i - 1] + lines[i - 1].Text.Length + 1;
            source.LinesChanged(first, oldEnd, newEnd);
            textChangedSinceParse = true;
            ColorLines(first, newEnd, oldEnd != newEnd);
            gutterPanel.Invalidate();
        }

        /// <summary>
        /// Lexes lines [from, to), then on while a line starts in another lexer state than before;
        /// repaints every line after them too when they moved.
        /// </summary>
        private void ColorLines(int from, int to, bool repaintAfter)
        {
            int state = from > 0 ? lines[from - 1].EndState : 0;
            int i = from;
            for (; i < lines.Count; i++)
            {
                LineInfo line = lines[i];
                if (i >= to && line.Data != null && line.StartState == state)
                    break;
                line.StartState = state;
                short[] data = null;
                state = lexer != null ? lexer.ParseText(state, line.Text, ref data) : 0;
                line.Data = data ?? new short[line.Text.Length];
                line.EndState = state;
                PaintLine(i);
            }
            if (repaintAfter)
            {
                for (; i < lines.Count; i++)
                    PaintLine(i);
            }
        }

        internal void PaintAll()
        {
            for (int i = 0; i < lines.Count; i++)
                PaintLine(i);
        }

        /// <summary>Paints one line: lexer colours, then its line style, then error underlines.</summary>
        internal void PaintLine(int line)
        {
            gutterPanel.Invalidate();
            if (line < 0 || line >= lines.Count || painting)
                return;
            LineInfo info = lines[line];
            int start = lineStarts[line];
            int selStart = box.SelectionStart, selLength = box.SelectionLength;
            painting = true;
            try
            {
                // Mono's RichTextBox draws no text back colour: there a line style shows in the gutter only.
                LineStyleList.LineStyle style = monoBox ? null : LineStyleOf(line);
                box.Select(start, info.Text.Length);
                box.SelectionFont = Font;
                if (!monoBox)
                    box.SelectionBackColor = style != null && !style.BackColor.IsEmpty ? style.BackColor : box.BackColor;
                box.SelectionColor = style != null && !style.ForeColor.IsEmpty ? style.ForeColor : ForeColor;
                if (style == null || style.ForeColor.IsEmpty)
                {
                    short[] data = info.Data ?? new short[0];
                    int run = 0;
                    for (int i = 1; i <= data.Length && i <= info.Text.Length; i++)
                    {
                        if (i == data.Length || data[i] != data[run])
                        {
                            if (data[run] > 0)
                            {
                                box.Select(start + run, i - run);
                                box.SelectionColor = StyleColor(data[run]);
                            }
                            run = i;
                        }
                    }
                }
                foreach (ISyntaxError error in source.Errors)
                {
                    if (error.Position.Y != line || error.Position.X >= info.Text.Length)
                        continue;
                    int length = Math.Max(1, Math.Min(error.String?.Length ?? 0, info.Text.Length - error.Position.X));
                    box.Select(start + error.Position.X, length);
                    box.SelectionColor = Color.Red;
                    box.SelectionFont = new Font(Font, FontStyle.Underline);
                }
                box.Select(selStart, selLength);
            }
            finally
            {
                painting = false;
            }
        }

        private Color StyleColor(short style)
        {
            var styles = lexer?.Scheme?.Styles;
            if (styles == null || style > styles.Count || styles[style - 1].ForeColor.IsEmpty)
                return ForeColor;
            return styles[style - 1].ForeColor;
        }

        private LineStyleList.LineStyle LineStyleOf(int line)
        {
            int style = source.LineStyles.GetLineStyle(line);
            return style >= 0 && style < LineStyles.Styles.Count ? LineStyles.Styles[style] : null;
        }

        private int LineOfChar(int index)
        {
            int line = Array.BinarySearch(lineStarts, index);
            return line >= 0 ? line : ~line - 1;
        }

        private int CharIndex(Point position)
        {
            int line = Math.Max(0, Math.Min(position.Y, lines.Count - 1));
            return lineStarts[line] + Math.Max(0, Math.Min(position.X, lines[line].Text.Length));
        }

        // ---- gutter ----

        private int LineAtY(int y)
        {
            return LineOfChar(box.GetCharIndexFromPosition(new Point(1, Math.Max(0, y))));
        }

        private void PaintGutter(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int height = Font.Height;
            for (int line = LineAtY(0); line < lines.Count; line++)
            {
                int y = line == 0 && lines.Count == 1 ? 0 : box.GetPositionFromCharIndex(lineStarts[line]).Y;
                if (y > gutterPanel.Height)
                    break;
                LineStyleList.LineStyle style = LineStyleOf(line);
                if (style != null && (style.Options & LineStyleOptions.BeyondEol) != 0 && !style.BackColor.IsEmpty)
                {
                    using (Brush brush = new SolidBrush(style.BackColor))
                        g.FillRectangle(brush, 0, y, gutterPanel.Width, height);
                }
                int image = source.BookMarks.ImageIndex(line);
                if (image < 0 && style != null)
                    image = style.ImageIndex == int.MaxValue ? 10 : style.ImageIndex;
                if (image >= 0 && image < Gutter.Images.Images.Count)
                    g.DrawImage(Gutter.Images.Images[image], 0, y, 16, Math.Min(16, height));
                if ((Gutter.Options & GutterOptions.PaintLineNumbers) != 0)
                {
                    TextRenderer.DrawText(g, (line + 1).ToString(), Font, new Rectangle(0, y, gutterPanel.Width - 2, height), SystemColors.GrayText, TextFormatFlags.Right);
                }
            }
        }

        private MouseEventArgs Translate(MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + box.Left, e.Y + box.Top, e.Delta);
        }

        // ---- keys and completion ----

        /// <summary>Editor keys: the completion list, bound keys, and plain-text undo and clipboard.</summary>
        private bool CommandKey(Keys keys)
        {
            if (completionList.Visible)
            {
                switch (keys)
                {
                    case Keys.Down:
                        completionList.SelectedIndex = Math.Min(completionList.SelectedIndex + 1, completionList.Items.Count - 1);
                        return true;
                    case Keys.Up:
                        completionList.SelectedIndex = Math.Max(completionList.SelectedIndex - 1, 0);
                        return true;
                    case Keys.Enter:
                    case Keys.Tab:
                        CommitCompletion();
                        return true;
                    case Keys.Escape:
                        HideCompletion();
                        return true;
                }
            }
            if (KeyList.Execute(keys))
                return true;
            switch (keys)
            {
                case Keys.Control | Keys.Z:
                    source.Undo();
                    return true;
                case Keys.Control | Keys.Y:
                    source.Redo();
                    return true;
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.Insert:
                    Selection.Copy();
                    return true;
                case Keys.Control | Keys.X:
                case Keys.Shift | Keys.Delete:
                    Selection.Cut();
                    return true;
                case Keys.Control | Keys.V:
                case Keys.Shift | Keys.Insert:
                    Selection.Paste();
                    return true;
            }
            return false;
        }

        private void BoxKeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
            if (!e.Handled && Array.IndexOf(CodeCompletionChars, e.KeyChar) >= 0 && IsHandleCreated)
                BeginInvoke(new Action(ListMembers));
        }

        private void CommitCompletion()
        {
            if (completionList.SelectedItem == null)
                return;
            int start = CharIndex(completionStart);
            int end = Math.Max(CharIndex(completionEnd), box.SelectionStart);
            string name = (string)completionList.SelectedItem;
            HideCompletion();
            box.Select(start, Math.Max(0, end - start));
            box.SelectedText = name;
            box.Focus();
        }

        private void HideCompletion()
        {
            completionList.Visible = false;
        }

        private void CheckCompletion()
        {
            if (completionList.Visible && (Position.Y != completionStart.Y || box.SelectionStart < CharIndex(completionStart)))
                HideCompletion();
        }
    }
}
