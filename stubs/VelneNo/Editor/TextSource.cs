// Stands in for the text source of the syntax-highlighting editor library (VelneNo.Editor.TextSource),
// which is not served: the bookmarks, line styles, undo and syntax errors behind a SyntaxEdit,
// and TextStrings, a plain list of lines for a parser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using VelneNo.Syntax;

namespace VelneNo.Editor.TextSource
{
    public interface IUndo
    {
        void Undo();
    }

    public interface IBookMark
    {
        int Line { get; }

        int Index { get; }
    }

    /// <summary>Why the caret moved.</summary>
    public enum UpdateReason
    {
        Navigate,
        Edit
    }

    /// <summary>
    /// Marks and undo history of one SyntaxEdit. Lines are zero-based; marks follow their lines
    /// as text is inserted or deleted above them, and go with a deleted line.
    /// </summary>
    public class TextSource : IUndo
    {
        private struct Snapshot
        {
            public string Text;
            public int Caret;
        }

        private const int UndoLimit = 200;

        private readonly SyntaxEdit owner;

        private readonly List<Snapshot> undoList = new List<Snapshot>();

        private readonly Stack<Snapshot> redoList = new Stack<Snapshot>();

        internal readonly List<ISyntaxError> Errors = new List<ISyntaxError>();

        internal TextSource(SyntaxEdit owner)
        {
            this.owner = owner;
            BookMarks = new BookMarks(owner);
            LineStyles = new LineStyles(owner);
        }

        public BookMarks BookMarks { get; }

        public LineStyles LineStyles { get; }

        public void Undo()
        {
            if (undoList.Count == 0)
                return;
            Snapshot snapshot = undoList[undoList.Count - 1];
            undoList.RemoveAt(undoList.Count - 1);
            redoList.Push(new Snapshot { Text = owner.CurrentText, Caret = owner.Caret });
            owner.Restore(snapshot.Text, snapshot.Caret);
        }

        public void Redo()
        {
            if (redoList.Count == 0)
                return;
            Snapshot snapshot = redoList.Pop();
            undoList.Add(new Snapshot { Text = owner.CurrentText, Caret = owner.Caret });
            owner.Restore(snapshot.Text, snapshot.Caret);
        }

        /// <summary>Marks the errors the lexer's parser reports now, in place of the ones marked before.</summary>
        public void HighlightSyntaxErrors()
        {
            if (owner.InvokeRequired)
            {
                owner.Invoke(new Action(HighlightSyntaxErrors));
                return;
            }
            List<int> lines = new List<int>();
            foreach (ISyntaxError error in Errors)
                lines.Add(error.Position.Y);
            Errors.Clear();
            if (owner.Lexer is ISyntaxParser parser)
                parser.GetSyntaxErrors(Errors);
            foreach (ISyntaxError error in Errors)
                lines.Add(error.Position.Y);
            foreach (int line in lines)
                owner.PaintLine(line);
        }

        /// <summary>Records the text as it was before an edit.</summary>
        internal void Edited(string previousText, int previousCaret)
        {
            undoList.Add(new Snapshot { Text = previousText, Caret = previousCaret });
            if (undoList.Count > UndoLimit)
                undoList.RemoveAt(0);
            redoList.Clear();
        }

        internal void ClearUndo()
        {
            undoList.Clear();
            redoList.Clear();
        }

        /// <summary>
        /// Moves the marks after an edit that replaced old lines [first, oldEnd) by new lines
        /// [first, newEnd).
        /// </summary>
        internal void LinesChanged(int first, int oldEnd, int newEnd)
        {
            BookMarks.LinesChanged(first, oldEnd, newEnd);
            LineStyles.LinesChanged(first, oldEnd, newEnd);
            Errors.RemoveAll(e => e.Position.Y >= first && e.Position.Y < oldEnd);
            for (int i = 0; i < Errors.Count; i++)
            {
                if (Errors[i].Position.Y >= oldEnd)
                    Errors[i] = new SyntaxError(new System.Drawing.Point(Errors[i].Position.X, Errors[i].Position.Y + newEnd - oldEnd), Errors[i].String, Errors[i].Description);
            }
        }

        /// <summary>Where a mark on line goes after such an edit; -1 when its line was deleted.</summary>
        internal static int MovedLine(int line, int first, int oldEnd, int newEnd)
        {
            if (line < first)
                return line;
            if (line >= oldEnd)
                return line + newEnd - oldEnd;
            return line < newEnd ? line : -1;
        }
    }

    /// <summary>
    /// Bookmarks by line and index. int.MaxValue marks any number of lines; each other index
    /// stands on one line only. The gutter shows image index (image 10 for int.MaxValue).
    /// </summary>
    public class BookMarks : IEnumerable<IBookMark>
    {
        private class BookMark : IBookMark
        {
            public int Line { get; set; }

            public int Index { get; set; }
        }

        private readonly SyntaxEdit owner;

        private readonly List<BookMark> marks = new List<BookMark>();

        internal BookMarks(SyntaxEdit owner)
        {
            this.owner = owner;
        }

        public void SetBookMark(int line, int index)
        {
            if (index != int.MaxValue)
            {
                BookMark old = marks.Find(m => m.Index == index);
                if (old != null)
                    ClearBookMark(old.Line, index);
            }
            if (marks.Exists(m => m.Line == line && m.Index == index))
                return;
            marks.Add(new BookMark { Line = line, Index = index });
            owner.PaintLine(line);
        }

        public void ClearBookMark(int line, int index)
        {
            if (marks.RemoveAll(m => m.Line == line && m.Index == index) > 0)
                owner.PaintLine(line);
        }

        public void ToggleBookMark(int line, int index)
        {
            if (marks.Exists(m => m.Line == line && m.Index == index))
                ClearBookMark(line, index);
            else
                SetBookMark(line, index);
        }

        /// <summary>The index of the (latest) bookmark on line, or -1.</summary>
        public int GetBookMark(int line)
        {
            BookMark mark = marks.FindLast(m => m.Line == line);
            return mark == null ? -1 : mark.Index;
        }

        /// <summary>Moves the caret to the line of bookmark index and shows it.</summary>
        public void GotoBookMark(int index)
        {
            BookMark mark = marks.Find(m => m.Index == index);
            if (mark != null)
                owner.Position = new System.Drawing.Point(0, mark.Line);
        }

        public void ClearAllBookMarks()
        {
            marks.Clear();
            owner.PaintAll();
        }

        internal int ImageIndex(int line)
        {
            int index = GetBookMark(line);
            return index == int.MaxValue ? 10 : index;
        }

        internal void LinesChanged(int first, int oldEnd, int newEnd)
        {
            foreach (BookMark mark in marks)
                mark.Line = TextSource.MovedLine(mark.Line, first, oldEnd, newEnd);
            marks.RemoveAll(m => m.Line < 0);
        }

        public IEnumerator<IBookMark> GetEnumerator()
        {
            return new List<IBookMark>(marks).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The line styles (made by SyntaxEdit.LineStyles.AddLineStyle) set on lines; the latest shows.</summary>
    public class LineStyles
    {
        private readonly SyntaxEdit owner;

        private readonly List<KeyValuePair<int, int>> styles = new List<KeyValuePair<int, int>>();

        internal LineStyles(SyntaxEdit owner)
        {
            this.owner = owner;
        }

        public void SetLineStyle(int line, int style)
        {
            styles.Add(new KeyValuePair<int, int>(line, style));
            owner.PaintLine(line);
        }

        public void RemoveLineStyle(int line)
        {
            if (styles.RemoveAll(s => s.Key == line) > 0)
                owner.PaintLine(line);
        }

        public void ToggleLineStyle(int line, int style)
        {
            if (styles.RemoveAll(s => s.Key == line && s.Value == style) == 0)
                styles.Add(new KeyValuePair<int, int>(line, style));
            owner.PaintLine(line);
        }

        /// <summary>The style shown on line, or -1.</summary>
        internal int GetLineStyle(int line)
        {
            int i = styles.FindLastIndex(s => s.Key == line);
            return i < 0 ? -1 : styles[i].Value;
        }

        internal void LinesChanged(int first, int oldEnd, int newEnd)
        {
            for (int i = styles.Count - 1; i >= 0; i--)
            {
                int line = TextSource.MovedLine(styles[i].Key, first, oldEnd, newEnd);
                if (line < 0)
                    styles.RemoveAt(i);
                else
                    styles[i] = new KeyValuePair<int, int>(line, styles[i].Value);
            }
        }
    }

    /// <summary>A plain list of lines for a parser.</summary>
    public class TextStrings : IStringList
    {
        private readonly List<string> lines = new List<string>();

        public int Count => lines.Count;

        public string this[int index] => lines[index];

        public void Clear()
        {
            lines.Clear();
        }

        public void LoadStream(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
                lines.Add(line);
        }
    }
}
