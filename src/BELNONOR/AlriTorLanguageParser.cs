/*
 * Holds a list of syntax errors that editor code fills and reads, and offers a TextReparsed event
 * whose handler list is changed without locks. Errors go in through AddError, usually after
 * ClearErrors has emptied the list, and come out through GetSyntaxErrors, which copies them into a
 * caller's list. BoogieEditor.HighlightSyntaxErrors uses exactly that clear-then-add order before
 * asking the editor to draw the errors. Apart from the error list, the event field and the two
 * completion-character getters, the members keep no state: property setters store nothing, and the
 * other methods and getters return the default value of their return type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.CompilerServices;
using VelneNo.Common;
using VelneNo.Syntax;
using VelneNo.Syntax.Schemes;

namespace BELNONOR
{
    public class AlriTorLanguageParser : LanguageParser, ISyntaxParser
    {

        /// <summary>
        /// Errors in the order they were added, duplicates included. The list is created once in
        /// the constructor and afterwards only cleared, never replaced, so it lives as long as the
        /// parser.
        /// </summary>
        private IList<ISyntaxError> _errors;

        public AlriTorLanguageParser()
            : base()
        {
            // Created here so AddError, ClearErrors and GetSyntaxErrors never meet a null list.
            _errors = new List<ISyntaxError>();
        }

        /// <summary>
        /// Appends without checking for null or for an equal error already stored, so adding the
        /// same error twice reports it twice.
        /// </summary>
        public void AddError(ISyntaxError e)
        {
            _errors.Add(e);
        }
        /// <summary>
        /// Callers run this before adding a fresh set, so errors from an earlier pass are not shown
        /// again.
        /// </summary>
        public void ClearErrors()
        {
            _errors.Clear();
        }

        /// <summary>
        /// Appends every stored error to errors in stored order, without clearing what the caller's
        /// list already holds. It returns the number of errors this parser holds, not the size of
        /// errors afterwards. Example: with two stored errors and a caller list already holding
        /// one, the caller ends with three entries and 2 is returned. When nothing is stored,
        /// errors is never touched.
        /// </summary>
        public int GetSyntaxErrors(IList<VelneNo.Syntax.ISyntaxError> errors)
        {
            // An explicit enumerator with Dispose in finally, which is the same sequence of steps
            // a foreach loop performs.
            var enumerator = _errors.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ISyntaxError parserError = enumerator.Current;
                    errors.Add(parserError);
                }
            }
            finally
            {
                if (enumerator != null)
                    enumerator.Dispose();
            }
            return _errors.Count;
        }

        /// <summary>
        /// Combined handler list behind TextReparsed; it is null while nobody is subscribed.
        /// </summary>
        private EventHandler TextReparsedEvent;
        public event EventHandler TextReparsed
        {
            // Compare-and-swap retry loop. It builds the combined delegate from the value it read,
            // then stores it only if the field still holds that same value. If another thread
            // changed the field in between, CompareExchange returns the newer list, which becomes
            // the base for the next attempt, so no concurrent subscription is lost.
            add
            {
                var newRef = TextReparsedEvent;
                EventHandler oldRef;
                do
                {
                    oldRef = newRef;
                    // Combining with a null oldRef yields value alone, which covers the first
                    // subscriber.
                    var newValue = (EventHandler)Delegate.Combine(oldRef, value);
                    newRef = System.Threading.Interlocked.CompareExchange(ref TextReparsedEvent, newValue, oldRef);
                } while (newRef != oldRef);
            }
            // Same retry loop as add, so a concurrent add or remove is never overwritten.
            remove
            {
                var newRef = TextReparsedEvent;
                EventHandler oldRef;
                do
                {
                    oldRef = newRef;
                    // Delegate.Remove drops the last occurrence of value. Removing a handler that
                    // is not subscribed leaves the list as it was, and removing the only handler
                    // leaves null.
                    var newValue = (EventHandler)Delegate.Remove(oldRef, value);
                    newRef = System.Threading.Interlocked.CompareExchange(ref TextReparsedEvent, newValue, oldRef);
                } while (newRef != oldRef);
            }
        }
        #region Default Parser Action Functions

        public bool LoadFile(string fileName)
        {
            return default;
        }

        public bool LoadFile(string fileName, Encoding encoding)
        {
            return default;
        }

        public bool LoadStream(Stream stream)
        {
            return default;
        }

        public bool LoadStream(Stream stream, Encoding encoding)
        {
            return default;
        }

        public bool LoadStream(TextReader reader)
        {
            return default;
        }


        #endregion
        #region ISyntaxParser Members

        public Point CurrentPosition => default;

        public bool Eof => default;

        public string[] Lines { get => default; set { } }

        public int NextToken()
        {
            return default;
        }

        public int NextToken(ref string str)
        {
            return default;
        }

        public int NextValidToken()
        {
            return default;
        }

        public int NextValidToken(ref string str)
        {
            return default;
        }

        public int PeekToken()
        {
            return default;
        }

        public int PeekToken(ref string str)
        {
            return default;
        }

        public int PeekValidToken()
        {
            return default;
        }

        public int PeekValidToken(ref string str)
        {
            return default;
        }

        public void Reset()
        {
        }

        public void Reset(int line, int pos, int state)
        {
        }

        public void RestoreState()
        {
        }

        public void RestoreState(bool restore)
        {
        }

        public void SaveState()
        {
        }

        public int State => default;

        public IStringList Strings { get => default; set { } }

        public int Token => default;

        public Point TokenPosition => default;

        public string TokenString => default;

        #endregion
        #region IParser Members

        public void Abort()
        {
        }

        public bool Aborted { get => default; set { } }

        public char[] AutoIndentChars { get => default; set { } }

        public bool CaseSensitive => default;

        public void CodeCompletion(string text, short[] textData, Point position, bool useThread, CodeCompletionArgs e)
        {
        }

        public void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e)
        {
        }

        /// <summary>
        /// Each read builds a new array from the shared default constant, so changing an element of
        /// the returned array does not affect later reads; assigned values are not kept.
        /// </summary>
        public char[] CodeCompletionChars { get => Conversions.ToCharArrayRankOne(VelneNo.Syntax.Parsers.SyntaxParserConsts.DefaultNetCodeCompletionChars); set { } }

        /// <summary>
        /// Built the same way as CodeCompletionChars, but from the stop-character constant.
        /// </summary>
        public char[] CodeCompletionStopChars { get => Conversions.ToCharArrayRankOne(VelneNo.Syntax.Parsers.SyntaxParserConsts.DefaultNetCodeCompletionStopChars); set { } }

        public VelneNo.Syntax.CodeCompletion.ICodeSnippetsProvider CodeSnippets => default;

        public VelneNo.Syntax.CodeCompletion.ICodeCompletionRepository CompletionRepository { get => default; set { } }

        public IExpressionEvaluator ExpressionEvaluator { get => default; set { } }

        public object FindDeclaration(string text, Point position)
        {
            return default;
        }

        public int FindReferences(ISyntaxNode node, ISyntaxNodes references)
        {
            return default;
        }

        public void FinishParsing()
        {
        }

        public ISyntaxNode GetAutoFormatNode(Point position, bool extended, ref Point startPt)
        {
            return default;
        }

        public bool GetMultiLineComment(ref string start, ref string end)
        {
            return default;
        }

        public ISyntaxNode GetNodeAt(Point position)
        {
            return default;
        }

        public string GetSingleLineComment()
        {
            return default;
        }

        public int GetSmartIndent(int index, bool autoIndent)
        {
            return default;
        }

        public int GetSmartIndent(int index, bool autoIndent, ref bool actualPosition)
        {
            return default;
        }

        public bool IsCodeCompletionChar(char ch, byte style, ref int interval)
        {
            return default;
        }

        public bool IsContentDivider(int index)
        {
            return default;
        }

        public bool IsDeclaration(ISyntaxNode node)
        {
            return default;
        }

        public void OnTextParsed()
        {
        }

        public SyntaxOptions Options { get => default; set { } }

        public int Outline(IList<IRange> ranges)
        {
            return default;
        }

        public void Prepare(IStringList lines, ISyntaxTree syntaxTree, bool useThread)
        {
        }

        public bool ProcessAutoComplete(string text, Point position, ref string code)
        {
            return default;
        }

        public bool ReparseBlock(Point position)
        {
            return default;
        }

        public bool ReparseBlock(Point position, string text, ref ISyntaxNode node, CodeCompletionType completionType)
        {
            return default;
        }

        public void ReparseText()
        {
        }

        public void ReparseText(bool useThread)
        {
        }

        public void ResetAutoIndentChars()
        {
        }

        public void ResetCodeCompletionChars()
        {
        }

        public void ResetCodeCompletionStopChars()
        {
        }

        public void ResetOptions()
        {
        }

        public void ResetSmartFormatChars()
        {
        }

        public char[] SmartFormatChars { get => default; set { } }

        public int SmartFormatLine(int index, string text, short[] textData, ITextUndoList operations)
        {
            return default;
        }

        public int SmartFormatLine(int index, string text, short[] textData, ITextUndoList operations, ref bool actualPosition)
        {
            return default;
        }

        public void StopParsing()
        {
        }

        public bool SupportsCodeCompletionFiltering(CodeCompletionType completionType)
        {
            return default;
        }

        public bool SupportsThread => default;

        public ISyntaxTree SyntaxTree { get => default; set { } }

        public bool UseScheme { get => default; set { } }



        #endregion
    }
}
