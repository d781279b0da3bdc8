/*
 * Tests for the source editor and for the parts around it. The first class drives an editor
 * control directly: it loads and saves files and checks text colouring after undo and redo. It
 * checks the current, caller and breakpoint marks, which are kept as bookmark values on 0-based
 * line indexes, and the undo history after a build and a focus change. It ends with a preprocessor
 * evaluator fed hand-built trees and a parser's error list. The second class works in the running
 * application through `Shell` helpers: it saves and reopens a Java source sheet, then builds it
 * and checks the listed errors and the marked lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BELNONOR.Core;
using BELNONOR.Languages.AnyEditor;
using BELNONOR.Languages.MPASM;
using VelneNo.Syntax;
using VelneNo.Syntax.Parsers;
using Xunit;

namespace BELNONOR.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Bookmark values as `GetBookMark` reports them. `Breakpoint` is set with
        /// `ToggleBookMark`. `CurrentMark` is what a current line shows, and `CurrentOnBreakpoint`
        /// is what a current line that also holds a breakpoint shows. A line with no mark reads -1.
        /// </summary>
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
            // The trailing line break leaves an empty third line, so `LineCount` is 3; `LineText`
            // is 1-based and returns a line without its break.
            File.WriteAllText(path, "\tmovlw 5\r\n\tgoto start\r\n");
            var editor = new BELNONOREditor();
            BELNONOREditor loaded = null;
            // The handler keeps the editor the event hands over, so the test can check that
            // `LoadFile` raises `EditorLoaded` with the loading editor itself.
            editor.EditorLoaded += e => loaded = e;

            editor.LoadFile(path);
            Assert.Same(editor, loaded);
            Assert.Equal("\tgoto start", editor.LineText(2));
            Assert.Equal(3, editor.LineCount);

            editor.SourceText = editor.SourceText.Replace("5", "7");
            editor.SaveFile();
            // The exact text is compared, so `SaveFile` must write back to the loaded path with
            // the CRLF endings intact.
            Assert.Equal("\tmovlw 7\r\n\tgoto start\r\n", File.ReadAllText(path));
            File.Delete(path);
        }

        // The colour the editor's text box shows at the start of a line's text.
        static Color ColourAt(BELNONOREditor editor, int line, int column)
        {
            RichTextBox box = null;
            // `??` keeps the first `RichTextBox` found among the children; if there is none, `box`
            // stays null and the `Select` below throws.
            foreach (Control c in editor.Editor.Controls)
                box = box ?? c as RichTextBox;
            box.Select(box.GetFirstCharIndexFromLine(line) + column, 1);
            return box.SelectionColor;
        }

        [Fact]
        public void TextLoadedBeforeTheEditorShowsAndTextUndoneOrRedoneIsColoured()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "; blink\r\n\tmovlw 5\r\n");
            var editor = new BELNONOREditor();
            editor.Language = new MPASM("");
            editor.LoadFile(path);
            var form = new Form();
            editor.Dock = DockStyle.Fill;
            form.Controls.Add(editor);
            // The text was loaded before the control had a window; showing the form and pumping
            // messages lets that text be coloured.
            form.Show();
            Application.DoEvents();
            // Colours are compared by ARGB because `Color` equality also compares whether a colour
            // is named, and a colour read back from the text box is not.
            Assert.Equal(Color.Green.ToArgb(), ColourAt(editor, 0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), ColourAt(editor, 1, 1).ToArgb());

            // Replacing the whole text gives undo one step to take back; colouring is checked
            // after the undo and again after the redo.
            editor.SourceText = "; blink\n\tgoto 5\n";
            editor.Editor.Source.Undo();
            Assert.Equal(Color.Green.ToArgb(), ColourAt(editor, 0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), ColourAt(editor, 1, 1).ToArgb());
            editor.Editor.Source.Redo();
            Assert.Equal(Color.Green.ToArgb(), ColourAt(editor, 0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), ColourAt(editor, 1, 1).ToArgb());
            form.Close();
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
            // Moving the current line removes the mark from the old index.
            Assert.Equal(-1, editor.Editor.Source.BookMarks.GetBookMark(2));
            Assert.Equal(CurrentMark, editor.Editor.Source.BookMarks.GetBookMark(0));

            editor.CurrentLine = -1;
            Assert.Equal(-1, editor.Editor.Source.BookMarks.GetBookMark(0));
            // -1 clears the mark, and a current-line mark alone is never reported as a breakpoint.
            Assert.Empty(editor.GetBreakpoints(""));
        }

        [Fact]
        public void ACurrentLineOnABreakpointKeepsTheBreakpoint()
        {
            var editor = Editor("a\nb\nc\nd");
            editor.Editor.Source.BookMarks.ToggleBookMark(2, Breakpoint);

            editor.CurrentLine = 3;
            // A breakpoint and the current line on one line combine into the single value 8.
            Assert.Equal(CurrentOnBreakpoint, editor.Editor.Source.BookMarks.GetBookMark(2));

            // `GetBreakpoints` reports 1-based lines: index 2 comes back as 3. After the call,
            // that line's mark reads `Breakpoint` again rather than 8.
            Assert.Equal(new[] { 3 }, editor.GetBreakpoints(""));
            Assert.Equal(Breakpoint, editor.Editor.Source.BookMarks.GetBookMark(2));

            editor.ClearBreakpoints();
            Assert.Empty(editor.GetBreakpoints(""));
        }

        [Fact]
        public void TheCallerLineIsNotHandedToTheDebuggerAsABreakpoint()
        {
            var editor = Editor("a\nb\nc\nd");
            editor.Editor.Source.BookMarks.ToggleBookMark(1, Breakpoint);

            editor.CurrentCaller = 4;
            Assert.Equal(new[] { 2 }, editor.GetBreakpoints(""));
        }

        [Fact]
        public void BuildingThenFocusingTheEditorKeepsItsUndoHistory()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "\tmovlw 5\r\n");
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-1));
            var editor = new BELNONOREditor();
            editor.Language = new MPASM("");
            editor.LoadFile(path);
            var form = new Form();
            form.Controls.Add(editor);
            form.Show();
            Application.DoEvents();

            editor.SourceText = "\tmovlw 7\n";
            // The build is followed by a focus change and a message pump; undo must still reach
            // the loaded text.
            editor.build("", false);
            editor.Editor.Focus();
            Application.DoEvents();
            editor.Undo();
            // The expected text ends in `\n` although the file held `\r\n`.
            Assert.Equal("\tmovlw 5\n", editor.SourceText);
            form.Close();
            File.Delete(path);
        }

        // A node of the preprocessor expression trees a parser hands to NetEvaluator.
        class Node : ISyntaxNode
        {
            /// <summary>
            /// Each child gets this node as its `Parent` and is appended to `ChildList` in argument
            /// order.
            /// </summary>
            public Node(int type, string name, params Node[] children)
            {
                NodeType = type;
                Name = name;
                foreach (Node child in children)
                {
                    child.Parent = this;
                    ChildList.Add(child);
                }
            }

            public string Name { get; }
            public int NodeType { get; }
            public ISyntaxNode Parent { get; private set; }
            public ISyntaxNodes ChildList { get; } = new SyntaxNodes();
            public int ChildCount => ChildList.Count;
            public bool HasChildren => ChildList.Count > 0;
        }

        [Fact]
        public void DefinedIsTrueForASymbolDefinedAsZero()
        {
            var evaluator = new NetEvaluator();
            // `DEBUG` is defined with the expression value 0.
            evaluator.AddDefine(new Node(NodeTypes.Node, "DEBUG", new Node(NodeTypes.ExpressionN, "0")));
            // The tree has a root with two children: the word `defined`, and a `(` node that wraps
            // the symbol `DEBUG` one level down.
            Node defined = new Node(NodeTypes.Node, "", new Node(NodeTypes.Node, "defined"),
                new Node(NodeTypes.Node, "(", new Node(NodeTypes.Node, "", new Node(NodeTypes.ExpressionN, "DEBUG"))));

            // The result is true although `DEBUG`'s value is 0, so `defined` tests whether the
            // symbol exists, not its value.
            Assert.True(evaluator.EvaluateExpression(defined));
        }

        [Fact]
        public void TheAlriTorParserHandsOnItsCompileErrorsWithoutClearingTheList()
        {
            var parser = new AlriTorLanguageParser();
            // Positions are (x, y) points; the two errors are kept in the order they were added.
            parser.AddError(new SyntaxError(new Point(4, 1), "foo", "unknown name"));
            parser.AddError(new SyntaxError(new Point(0, 3), "x", "bad"));
            var errors = new List<ISyntaxError> { new SyntaxError(Point.Empty, "", "earlier") };

            // The return value counts only the errors handed over. They are appended after the
            // existing entry, so index 1 holds the first one added.
            Assert.Equal(2, parser.GetSyntaxErrors(errors));
            Assert.Equal(3, errors.Count);
            Assert.Equal(new Point(4, 1), errors[1].Position);

            parser.ClearErrors();
            // After `ClearErrors`, nothing is handed over.
            Assert.Equal(0, parser.GetSyntaxErrors(errors));
        }
    }

    /// <summary>
    /// A Java source project in the running application, as Add Java Source Project and Add New
    /// Java Source File leave it once their dialogs are confirmed; it compiles through the services
    /// stand-in (stubs/server).
    /// </summary>
    [Collection("Application")]
    public class SourceSheetTests
    {
        const string Sketch =
            "import solvaria.alriTor.boards.*;\n" +
            "public class Blink extends Belnonor4DUO {\n" +
            "public void setup() {\n" +
            "pinMode(13, OUTPUT)\n" +
            "}\n" +
            "public void loop() { digitalWrite(13, HIGH); }\n" +
            "}\n";


        [Fact]
        public void TheCloudCompilersErrorsAreListed()
        {
            BELNONORApplication app = Shell.Start();
            SourceProjectSheet sheet = Shell.NewSourceSheet(app, "Cloudy", "Java", "Blink.java");
            Shell.Find<BELNONOREditor>(sheet.getEditor()).SourceText = Sketch;
            app.SaveAll();
            // The Java file is saved in the solution directory beside the sheet's own file.
            string file = new Uri(app.CurrentSolution.SolutionDirectory, "Blink.java").LocalPath;

            // The stand-in's cloud compiler answers "compiler errors".
            Assert.False(sheet.programDevice(null, new List<string> { file }, new BuildInfo(app, BuildChoices.STANDARD)));
            SourceGrid.Grid list = Shell.Find<SourceGrid.Grid>((Control)sheet.DebugMessages.createTab());
            // Row 1, column 1 of the message grid holds the first message.
            Assert.Contains("Error messages", list[1, 1].Value.ToString());
            app.CloseSolution();
        }


        [Fact]
        public void AJavaSheetIsSavedReopenedAndItsCompileErrorMarksTheLine()
        {
            BELNONORApplication app = Shell.Start();
            SourceProjectSheet sheet = Shell.NewSourceSheet(app, "Blinky", "Java", "Blink.java");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            // The sheet's file, `Source0.SRC`, is what the sheet is reopened from.
            Uri file = new Uri(app.CurrentSolution.SolutionDirectory, "Source0.SRC");
            Shell.Find<BELNONOREditor>(sheet.getEditor()).SourceText = Sketch;
            app.SaveAll();

            string saved = File.ReadAllText(new Uri(app.CurrentSolution.SolutionDirectory, "Blink.java").LocalPath);
            // Line endings are normalised before comparing, so the save may write either form.
            Assert.Equal(Sketch, saved.Replace("\r\n", "\n"));
            SourceProjectSheet reopened = new SourceProjectSheet(prj, file, "Java");
            BELNONOREditor editor = Shell.Find<BELNONOREditor>(reopened.getEditor());
            Assert.Equal("pinMode(13, OUTPUT)", editor.LineText(4));

            // Verify: the stand-in's compile error is listed; a click on it marks its line.
            reopened.handleBuild(null);
            SourceGrid.Grid list = Shell.Find<SourceGrid.Grid>((Control)reopened.DebugMessages.createTab());
            Assert.Contains("Blink.java(4,", list[2, 1].Value.ToString());
            MethodInfo click = typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            // The grid row's pixel position is not known, so the loop clicks at x 100 and y 0, 4,
            // 8 and so on, stopping once the editor's current line is 4. That is at most 50
            // clicks.
            for (int y = 0; y < 200 && editor.CurrentLine != 4; y += 4)
                click.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, y, 0) });
            Assert.Equal(4, editor.CurrentLine);
            app.CloseSolution();
        }


        [Fact]
        public void TheCallingLineTheDebuggerReportsIsMarkedInItsJavaSource()
        {
            BELNONORApplication app = Shell.Start();
            SourceProjectSheet sheet = Shell.NewSourceSheet(app, "Caller", "Java", "Blink.java");
            BELNONOREditor editor = Shell.Find<BELNONOREditor>(sheet.getEditor());
            editor.SourceText = Sketch.Replace("Belnonor4DUO", "BelnonorDUO").Replace("OUTPUT)", "OUTPUT);");
            app.SaveAll();
            sheet.handleBuild(null);
            // A successful build leaves the sheet with something to run, which the caller lookup
            // below needs.
            Assert.NotNull(sheet.getRunnable());

            // As the Call Stack view does for a frame below the top one.
            sheet.showCallingLine(sheet.DebugProvider.SourceFileFromPC(0), 4);
            // The reported calling line becomes the editor's caller mark, not its current line.
            Assert.Equal(4, editor.CurrentCaller);
            app.CloseSolution();
        }

        [Fact]
        public void AClassPathWithAnAmpersandIsSavedAndTheSourcesReopen()
        {
            BELNONORApplication app = Shell.Start();
            SourceProjectSheet sheet = Shell.NewSourceSheet(app, "Amp", "Java", "Blink.java");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            // The class path holds an ampersand and a trailing semicolon; both must come back
            // unchanged after the save and reopen.
            sheet.SheetProperties.getNamedProperty("ClassPath").Value = @"C:\Tom & Jerry\lib.jar;";
            Shell.Find<BELNONOREditor>(sheet.getEditor()).SourceText = Sketch;
            app.SaveAll();

            SourceProjectSheet reopened = new SourceProjectSheet(prj, new Uri(app.CurrentSolution.SolutionDirectory, "Source0.SRC"), "Java");
            Assert.Equal(@"C:\Tom & Jerry\lib.jar;", reopened.ClassPath);
            // The sources reopen alongside the class path, so the saved sheet file stays readable.
            Assert.Equal("pinMode(13, OUTPUT)", Shell.Find<BELNONOREditor>(reopened.getEditor()).LineText(4));
            app.CloseSolution();
        }
    }
}
