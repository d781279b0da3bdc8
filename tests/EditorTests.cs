using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BELNONOR.Languages.AnyEditor;
using BELNONOR.Languages.MPASM;
using VelneNo.Syntax;
using Xunit;

namespace BELNONOR.Tests
{
    public class EditorTests
    {
        const int Breakpoint = int.MaxValue, CurrentMark = 9, CurrentOnBreakpoint = 8;

        // As the source sheet shows it: created (its Load sets "no current line"), then given a language.
        static BELNONOREditor Editor(string text)
        {
            var editor = new BELNONOREditor();
            editor.CreateControl();
            editor.Language = new MPASM("");
            editor.SourceText = text;
            return editor;
        }

        [Fact]
        public void LoadFileShowsTheSourceAndSaveFileWritesTheEdit()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "\tmovlw 5\r\n\tgoto start\r\n");
            var editor = new BELNONOREditor();
            BELNONOREditor loaded = null;
            editor.EditorLoaded += e => loaded = e;

            editor.LoadFile(path);
            Assert.Same(editor, loaded);
            Assert.Equal("\tgoto start", editor.LineText(2));
            Assert.Equal(3, editor.LineCount);

            editor.SourceText = editor.SourceText.Replace("5", "7");
            editor.SaveFile();
            Assert.Equal("\tmovlw 7\r\n\tgoto start\r\n", File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void CurrentLineMarksOneLineAndMovesItsMark()
        {
            var editor = Editor("a\nb\nc\nd");

            editor.CurrentLine = 3;
            Assert.Equal(3, editor.CurrentLine);
            Assert.Equal(CurrentMark, editor.Editor.Source.BookMarks.GetBookMark(2));

            editor.CurrentLine = 1;
            Assert.Equal(-1, editor.Editor.Source.BookMarks.GetBookMark(2));
            Assert.Equal(CurrentMark, editor.Editor.Source.BookMarks.GetBookMark(0));

            editor.CurrentLine = -1;
            Assert.Equal(-1, editor.Editor.Source.BookMarks.GetBookMark(0));
            Assert.Empty(editor.GetBreakpoints(""));
        }

        [Fact]
        public void ACurrentLineOnABreakpointKeepsTheBreakpoint()
        {
            var editor = Editor("a\nb\nc\nd");
            editor.Editor.Source.BookMarks.ToggleBookMark(2, Breakpoint);

            editor.CurrentLine = 3;
            Assert.Equal(CurrentOnBreakpoint, editor.Editor.Source.BookMarks.GetBookMark(2));

            Assert.Equal(new[] { 3 }, editor.GetBreakpoints(""));
            Assert.Equal(Breakpoint, editor.Editor.Source.BookMarks.GetBookMark(2));

            editor.ClearBreakpoints();
            Assert.Empty(editor.GetBreakpoints(""));
        }

        [Fact]
        public void TheAlriTorParserHandsOnItsCompileErrorsWithoutClearingTheList()
        {
            var parser = new AlriTorLanguageParser();
            parser.AddError(new SyntaxError(new Point(4, 1), "foo", "unknown name"));
            parser.AddError(new SyntaxError(new Point(0, 3), "x", "bad"));
            var errors = new List<ISyntaxError> { new SyntaxError(Point.Empty, "", "earlier") };

            Assert.Equal(2, parser.GetSyntaxErrors(errors));
            Assert.Equal(3, errors.Count);
            Assert.Equal(new Point(4, 1), errors[1].Position);

            parser.ClearErrors();
            Assert.Equal(0, parser.GetSyntaxErrors(errors));
        }
    }
}
