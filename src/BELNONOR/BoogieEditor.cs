/*
 * Edits source in a language whose methods begin with "def", and provides code completion by way
 * of Java. For each request it records the cursor line and its enclosing method, and reads a
 * compiled binary while the cursor line is cut back to its tabs. It then turns that binary into a
 * Java stub and runs jsparser's completion over the stub, mapping results back to the cursor.
 * TabCompleteInfo carries state between these steps, and the last success is cached per method.
 * The editor also turns space indentation into tabs before saving, maps compiler errors into the
 * lex error list, and pastes component snippets.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VelneNo.Syntax;
using com.solvaria.interfaces;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using static BELNONOR.BELNONORCore;
using AppEngine;

namespace BELNONOR
{
    public class BoogieEditor : SourceEditor, ILanguageProvider
    {
        /// <summary>
        /// Holds the syntax scheme loaded from the resource; lex is given the same Scheme object.
        /// </summary>
        private VelneNo.Syntax.Parser p;
        /// <summary>
        /// Installed as the editor's Lexer and used as the error store that HighlightSyntaxErrors
        /// refills.
        /// </summary>
        private AlriTorLanguageParser lex;
        /// <summary>
        /// Created once and reused; GenerateSuggestions replaces its Strings on every request.
        /// </summary>
        private VelneNo.Syntax.Parsers.JsParser jsparser;
        private AppEngine.JavaCompilerService jc;
        /// <summary>
        /// Last request that produced suggestions inside a named method; NeedCodeCompletion reuses
        /// its binary while the cursor stays in that method.
        /// </summary>
        private TabCompleteInfo infoCache;
        private bool isLoaded;
        private System.Reflection.Assembly boogieLib;
        private System.Reflection.Assembly boojayAsm;

        public BoogieEditor(SourceProjectSheet project, Uri @base, string className)
            : base(project, @base, className)
        {
            // language
            this.isLoaded = false;
            this.p = new VelneNo.Syntax.Parser();

            var schemeText = BELNONORCore.BELNONORApp.PlatformToolkit.GetStringResource("Boogie-Lang-Blue.xml");

            lex = new AlriTorLanguageParser();
            // The scheme must be loaded into p before lex.Scheme is pointed at it, so that both
            // share the loaded object.
            p.Scheme.LoadStream(new StringReader(schemeText));
            lex.Scheme = p.Scheme;
            VelneNo.Editor.SyntaxEdit edit = this.textEdit.Editor;
            this.textEdit.Language = this;
            // Typing '.' or '(' raises NeedCodeCompletion, which is hooked below; Ctrl+J lists
            // members on demand.
            edit.CodeCompletionChars = new char[] { '.', '(' };
            edit.KeyList.Add(Keys.J | Keys.Control, new VelneNo.Editor.KeyEvent(edit.ListMembers));

            edit.Lexer = lex;

            edit.NeedCodeCompletion += this.NeedCodeCompletion;
            this.jsparser = new VelneNo.Syntax.Parsers.JsParser();
        }



        /// <summary>
        /// For every line, removes spaces from the leading whitespace while keeping its tabs, and
        /// trims TextData the same way so attributes stay aligned with characters. The rebuild runs
        /// only on reaching the first character that is neither tab nor space. Lines with no
        /// leading space, and lines made only of whitespace, are therefore left as they are.
        /// Example: "\t  x" reaches i = 3 with indexToTabs = 2, so the copy has length 2 and
        /// becomes "\tx".
        /// </summary>
        public override void CleanBeforeSave()
        {
            // go through the text and strip any spaces that were used for indenting. Keep only tabs
            int lineCount = TextEditor.Editor.Lines.Count;
            int l = 0;
            for (l = 0; l < lineCount; l++)
            {
                string line = this.textEdit.Editor.Lines.GetItem(l).String;
                int linelength = line.Length - 1;
                int i = 0;
                int indexToTabs = 0;
                for (i = indexToTabs; i <= linelength; i++)
                {
                    char c = line[i];
                    if (Conversions.ToString(c) != "\t")
                    {
                        if (c == ' ')
                        {
                            indexToTabs += 1;
                        }
                        else
                        {
                            if (indexToTabs > 0)
                            {
                                // The size equals the line length minus the counted spaces,
                                // because every character before i is either a tab or a counted
                                // space.
                                char[] copy = new char[(line.Length - indexToTabs - 1 + 1)];
                                short[] copyAttr = new short[(line.Length - indexToTabs - 1 + 1)];
                                int x = 0;
                                short[] attrs = this.textEdit.Editor.Lines.GetItem(l).TextData;
                                int n = 0;
                                for (n = 0; n <= linelength; n++)
                                {
                                    // Keeps everything from the first non-blank character onward;
                                    // before that it keeps only non-spaces, which are the tabs.
                                    if (n >= i | line[n] != ' ')
                                    {
                                        copy[x] = line[n];
                                        copyAttr[x] = attrs[n];
                                        x += 1;
                                    }
                                }
                                this.textEdit.Editor.Lines.GetItem(l).String = new string(copy);
                                this.textEdit.Editor.Lines.GetItem(l).TextData = copyAttr;
                            }
                            // Only the leading run is examined; spaces later in the line stay.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks upward from lineNo to the first line whose trimmed text starts with "def", and
        /// returns the trimmed text between "def" and the first "(". Example: "\tdef Loop():" gives
        /// start 1 and end 9, so Substring(4, 5) is " Loop", which is trimmed to "Loop". Returns
        /// null if no such line is found, or if the header has no "(", because the negative length
        /// throws and the catch falls through to null.
        /// </summary>
        private string GetEditMethod(int lineNo)
        {
            string retVal;
            try
            {
                string description;
                int start;
                int end;
                string methodName;
                while (lineNo >= 0)
                {
                    description = this.textEdit.Editor.Lines.GetItem(lineNo).String;
                    if (description.Trim().StartsWith("def"))
                    {
                        start = description.IndexOf("def");
                        end = description.IndexOf("(");
                        methodName = description.Substring(start + 3, end - start - 3).Trim();

                        return methodName;
                    }
                    lineNo -= 1;
                }
            }
            catch (Exception e)
            {
                ProjectData.SetProjectError(e);
                Exception ex = e;
                ProjectData.ClearProjectError();
            }

            retVal = null;


            return retVal;
        }

        /// <summary>
        /// Returns the leading run of tabs, so "\t\tx = 1" gives "\t\t". A string made only of
        /// tabs, or an empty one, comes back unchanged.
        /// </summary>
        private string stripNonTabs(string s)
        {
            int p = s.Length;
            int i = 0;
            for (i = 0; i < p; i++)
            {
                if (Conversions.ToString(s[i]) != "\t")
                {
                    return s.Substring(0, i);
                }
            }
            return s;
        }

        /// <summary>
        /// Captures what later steps need at request time: the cursor, the current line's text and
        /// attributes, and the enclosing method. Setting EditingLine also fills EditingJavaLine.
        /// </summary>
        private void CalculateEditingMethod(TabCompleteInfo info)
        {

            info.OriginalCursor = this.textEdit.Editor.Position;

            int currentLineNo = info.OriginalCursor.Y;

            info.EditingLine = this.textEdit.Editor.Lines.GetItem(currentLineNo).String;
            info.EditingLineData = this.textEdit.Editor.Lines.GetItem(currentLineNo).TextData;
            info.editingMethod = GetEditMethod(currentLineNo);
        }

        /// <summary>
        /// Returns true only when a compiled binary was obtained. Any exception while reading it is
        /// ignored and leaves ClassFileCompiledBinary null.
        /// </summary>
        private bool generateBoojayClassFile(TabCompleteInfo info)
        {
            // a copy of the line with just TABs left in (so the error position won't be out of sync)
            this.textEdit.Editor.Lines.GetItem(info.OriginalCursor.Y).String = stripNonTabs(info.EditingLine);

            try
            {
                info.ClassFileCompiledBinary = jc.Binary;
            }
            catch (Exception ex)
            {
                // don't care about any errors at this stage
                ProjectData.SetProjectError(ex);

                ProjectData.ClearProjectError();
            }

            // Puts the user's full line back. This must run whether or not the read above
            // succeeded, or the text after the indent would be lost from the editor.
            this.textEdit.Editor.Lines.GetItem(info.OriginalCursor.Y).String = info.EditingLine;

            try
            {
                // Starts HighlightErrorsThread without waiting for it; a failure to start is
                // ignored and does not change the return value.
                Thread thrd = new Thread(new ThreadStart(HighlightErrorsThread));

                thrd.Start();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
            return (info.ClassFileCompiledBinary != null);
        }

        /// <summary>
        /// Runs on the worker thread started by generateBoojayClassFile and only waits half a
        /// second.
        /// </summary>
        public void HighlightErrorsThread()
        {
            Thread.Sleep(500);
        }
        /// <summary>
        /// Replaces the errors in lex with those whose FileName matches this editor's local path,
        /// then asks the editor source to highlight them. Compiler lines are 1-based and become
        /// 0-based editor lines. If any step throws, for example on a line past the end, the
        /// remaining errors are skipped and no highlighting is requested. Errors already added stay
        /// in lex.
        /// </summary>
        public void HighlightSyntaxErrors(System.CodeDom.Compiler.CompilerErrorCollection errors)
        {
            try
            {

                string sourceFile = this.SourceURI.LocalPath;
                this.lex.ClearErrors();
                foreach (System.CodeDom.Compiler.CompilerError err in errors)
                {
                    if (err.FileName == sourceFile)
                    {
                        string errorLine = textEdit.Editor.Lines.GetItem(err.Line - 1).String;
                        // Converts the compiler column into a character index. It starts from
                        // Column minus 4, then walks the line with a tab taking 4 from the count
                        // and any other character taking 1. Example: Column 9 on "\tfoo bar" gives
                        // target 5; the tab leaves 1 and 'f' leaves 0, so the walk stops at index
                        // 2.
                        int target = err.Column - 4;
                        int startPosition = 0;

                        while (target > 0 & startPosition < errorLine.Length)
                        {
                            if (Conversions.ToString(errorLine[startPosition]) == "\t")
                            {
                                target -= 4;
                            }
                            else
                            {
                                target -= 1;
                            }
                            startPosition += 1;
                        }

                        // The bad word runs from startPosition to the first space after it, or to
                        // the last index when no space follows.
                        int endPosition = errorLine.Length - 1;
                        int l1 = startPosition;
                        int lastIndex = errorLine.Length - 1;
                        int x = l1;
                        for (x = l1; x <= lastIndex; x++)
                        {
                            if (errorLine[x] == ' ')
                            {
                                endPosition = x;
                                break;
                            }
                        }

                        // Math.Max keeps the length at zero when the walk ended at the line end,
                        // where endPosition is below startPosition.
                        string badWord = errorLine.Substring(startPosition, Math.Max(0, endPosition - startPosition));
                        SyntaxError se = new SyntaxError(new Point(startPosition, err.Line - 1), badWord, err.ErrorText);

                        lex.AddError(se);
                    }
                }

                this.textEdit.Editor.Source.HighlightSyntaxErrors();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }

        }
        /// <summary>
        /// Builds the Java stub from the compiled binary, the method name and the Java form of the
        /// line, and records its source and the stub line holding the edited code. Returns false
        /// for null info, on an exception, or when that line number is -1.
        /// </summary>
        private bool generateJavaStub(TabCompleteInfo info)
        {
            try
            {
                if (info != null)
                {

                    v.JavaSourceDef jsd = v.AlriTorConverter.CreateJavaSourceStub(info.ClassFileCompiledBinary, "Completion", info.editingMethod, info.EditingJavaLine);
                    info.SourceLinePos = jsd.EditLineNo;
                    info.JavaSourceTranslated = jsd.Source();
                    return (info.SourceLinePos != -1);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();

            }
            return false;
        }
        /// <summary>
        /// Carries one completion request from CalculateEditingMethod through the binary and the
        /// stub to GenerateSuggestions; a successful one is kept as infoCache.
        /// </summary>
        private class TabCompleteInfo
        {

            public string BoiSource;
            public byte[] ClassFileCompiledBinary;
            public string JavaSourceTranslated = null;
            public Point cursorPos;
            public short[] _editingData;
            public string _editingLine;
            public string _editingJavaLine;

            public string editingMethod;

            public short[] EditingLineData
            {
                get
                {
                    return this._editingData;
                }
                set
                {
                    this._editingData = value;
                }
            }
            public string EditingLine
            {
                get
                {
                    return this._editingLine;
                }
                set
                {
                    this._editingLine = value;
                    this.EditingJavaLine = value;
                }
            }

            public string EditingJavaLine
            {
                get { return _editingJavaLine; }
                // "self" and "this" have the same length, so columns in the Java line match the
                // original. Every occurrence is replaced, including occurrences inside longer
                // words.
                set { _editingJavaLine = value.Replace("self", "this"); }

            }

            private Point _originalCursor;
            private int _SourceLinePos;


            public string BuildDirectory()
            {
                return BELNONORApp.TempDirectory.LocalPath + "build";
            }

            public int SourceLinePos
            {
                get
                {
                    return _SourceLinePos;
                }
                set
                {
                    _SourceLinePos = value;
                }

            }
            public Point OriginalCursor
            {
                get
                {
                    return _originalCursor;
                }
                set
                {
                    _originalCursor = value;
                }
            }

            // The position in java for code completion
            public Point JavaSourcePosition
            {
                // The column comes from the editor cursor and the line from the stub. Example:
                // cursor (12, 40) with SourceLinePos 7 gives (12, 7).
                get
                {
                    return new Point(_originalCursor.X, _SourceLinePos);
                }
            }


        }
        /// <summary>
        /// First tries the cached binary when the cursor is in the same method as the cached
        /// request. infoCache only ever holds a non-null method name, so a request outside any
        /// method never hits the cache. If that path yields no Provider, the request falls through
        /// to reading a fresh binary. A result with a Provider and a method name then replaces the
        /// cache.
        /// </summary>
        private void NeedCodeCompletion(object sender, CodeCompletionArgs e)
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

            TabCompleteInfo info = new TabCompleteInfo();
            CalculateEditingMethod(info);
            if (infoCache != null)
                if (infoCache.editingMethod == info.editingMethod)
                {
                    info.ClassFileCompiledBinary = infoCache.ClassFileCompiledBinary;
                    if (generateJavaStub(info))
                    {
                        GenerateSuggestions(info, e);
                        if (e.Provider != null) return;
                    }
                }

            if (generateBoojayClassFile(info))
            {

                // Timestamps mark when the binary was obtained, when the stub was built, and the
                // end. Their differences are printed. Example: 120, 150 and 200 ms print Stub = 30
                // and Parse = 50.
                long cacheTime = sw.ElapsedMilliseconds;

                if (generateJavaStub(info))
                {

                    long parseStub = sw.ElapsedMilliseconds;


                    GenerateSuggestions(info, e);
                    if (e.Provider != null)
                        if (info.editingMethod != null)
                        {
                            infoCache = info;
                        }
                    long totalTime = sw.ElapsedMilliseconds;
                    totalTime -= parseStub;
                    parseStub -= cacheTime;
                    Console.WriteLine("Stub = " + parseStub);
                    Console.WriteLine("Parse = " + totalTime);
                }

            }

        }
        /// <summary>
        /// Reloads jsparser with a fresh string list holding only the Java stub, reparses it, and
        /// asks for completion at the Java-side position. NeedCodeCompletion treats a non-null
        /// e.Provider afterwards as success.
        /// </summary>
        private void GenerateSuggestions(TabCompleteInfo info, CodeCompletionArgs e)
        {
            this.jsparser.Strings = new VelneNo.Editor.TextSource.TextStrings();
            this.jsparser.Strings.Clear();
            this.jsparser.Strings.LoadStream(new StringReader(info.JavaSourceTranslated));
            this.jsparser.ReparseText();
            Point originalPosition = e.DisplayPosition;
            e.NeedReparse = true;
            this.jsparser.CodeCompletion(info.EditingJavaLine, info.EditingLineData, info.JavaSourcePosition, e);
            // The completion call works in stub coordinates. Resetting display, start and end to
            // the saved display position keeps the list at the cursor in this editor.
            e.DisplayPosition = originalPosition;
            e.EndPosition = originalPosition;
            e.StartPosition = originalPosition;
        }

        public override string Language
        {
            get
            {
                return "BELNONOR";
            }

        }
        public Object Lexer
        {
            get
            {
                return this.lex;
            }
        }
        public string Build(string lornedex, string[] files, bool targetEmbedded)
        {
            return default;
        }
        /// <summary>
        /// Inserts text for a known component name by putting it on the clipboard and pasting, so
        /// the clipboard keeps the snippet afterwards. Other names do nothing, and clipboard or
        /// paste failures are swallowed.
        /// </summary>
        public override void AddComponent(string className)
        {
            try
            {
                switch (className)
                {
                    case "SerialPort":
                        {
                            Clipboard.SetText("_sp as SerialPort");
                            this.TextEditor.Paste();
                            break;
                        }

                    case "RN2483":
                        {
                            Clipboard.SetText("_rn as RN2483");
                            this.TextEditor.Paste();
                            break;
                        }

                    case "New AlriTor Template":
                        {
                            // The template is indented with tabs and ends its lines with CRLF,
                            // which matches the tab-only indentation that CleanBeforeSave
                            // enforces.
                            Clipboard.SetText(string.Concat(new string[] {
								"" ,
								"def Init(): # runs once, when the AlriTor starts  \r\n",
								"\tpass  \r\n\r\n",
								"def Loop(): # runs over and over again, as long as the AlriTor device has power  \r\n",
								"\tpass  \r\n\r\n"
							}));
                            this.TextEditor.Paste();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }
    }
}
