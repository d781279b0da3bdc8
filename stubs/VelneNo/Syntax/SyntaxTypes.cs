// Stands in for the syntax-tree, parser and code-completion types of the syntax-highlighting
// editor library (VelneNo.Syntax, VelneNo.Common), which is not served. Only what the source
// editors (AlriTorLanguageParser, BoogieEditor, JavaEditor, XMLDesignSheet) and the library
// pieces in src/VelneNo (NetEvaluator) use is here.
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax.CodeCompletion;

namespace VelneNo.Common
{
    public interface IRange
    {
    }

    public interface ITextUndoList
    {
    }
}

namespace VelneNo.Syntax
{
    /// <summary>Lines of text handed to a parser (the editor's lines or a TextStrings).</summary>
    public interface IStringList
    {
        int Count { get; }

        string this[int index] { get; }

        void Clear();

        void LoadStream(System.IO.TextReader reader);
    }

    /// <summary>
    /// A parser the editor asks for syntax errors and code completion; Strings is the text it
    /// works on and ReparseText rereads it.
    /// </summary>
    public interface ISyntaxParser
    {
        IStringList Strings { get; set; }

        void ReparseText();

        void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e);

        int GetSyntaxErrors(IList<ISyntaxError> errors);
    }

    /// <summary>A syntax error: the bad word String at Position (X column, Y line, zero-based).</summary>
    public interface ISyntaxError
    {
        Point Position { get; }

        string String { get; }

        string Description { get; }
    }

    public class SyntaxError : ISyntaxError
    {
        public SyntaxError(Point position, string str, string description)
        {
            Position = position;
            String = str;
            Description = description;
        }

        public Point Position { get; }

        public string String { get; }

        public string Description { get; }
    }

    public interface ISyntaxNode
    {
        string Name { get; }

        int NodeType { get; }

        ISyntaxNode Parent { get; }

        ISyntaxNodes ChildList { get; }

        int ChildCount { get; }

        bool HasChildren { get; }
    }

    public interface ISyntaxNodes : IList<ISyntaxNode>
    {
    }

    public class SyntaxNodes : List<ISyntaxNode>, ISyntaxNodes
    {
    }

    /// <summary>Node types of the preprocessor expression trees that NetEvaluator walks.</summary>
    public static class NodeTypes
    {
        public const int Node = 1;
        public const int ExpressionN = 2;
        public const int Or = 3;
        public const int LogicalOr = 4;
        public const int And = 5;
        public const int LogicalAnd = 6;
        public const int Xor = 7;
        public const int Equality = 8;
        public const int EqualityExpression = 9;
        public const int Relation = 10;
        public const int Shift = 11;
        public const int Additive = 12;
        public const int Multiplicative = 13;
        public const int Unary = 14;
        public const int IdentifierOrValue = 15;
        public const int Primary = 16;
        public const int Parenthesized = 17;
        public const int PostInc = 18;
        public const int PostDec = 19;
    }

    public interface ISyntaxTree
    {
    }

    /// <summary>Evaluates preprocessor conditions against the defines a parser has met.</summary>
    public interface IExpressionEvaluator
    {
        void AddDefine(ISyntaxNode node);

        void RemoveDefine(string name);

        bool EvaluateExpression(ISyntaxNode node);

        void Clear();
    }

    [Flags]
    public enum SyntaxOptions
    {
        None = 0
    }

    public enum CodeCompletionType
    {
        None
    }

    public delegate void CodeCompletionEvent(object sender, CodeCompletionArgs e);

    /// <summary>
    /// One code-completion request. Positions are text positions (X column, Y line); the chosen
    /// item replaces the text from StartPosition to EndPosition, and the list shows at
    /// DisplayPosition. NeedReparse asks the parser to reread its text first.
    /// </summary>
    public class CodeCompletionArgs : EventArgs
    {
        public ICodeCompletionProvider Provider { get; set; }

        public Point DisplayPosition { get; set; }

        public Point StartPosition { get; set; }

        public Point EndPosition { get; set; }

        public bool NeedReparse { get; set; }
    }
}

namespace VelneNo.Syntax.CodeCompletion
{
    /// <summary>The items a completion list offers.</summary>
    public interface ICodeCompletionProvider
    {
        int Count { get; }

        string GetName(int index);
    }

    public class CodeCompletionProvider : ICodeCompletionProvider
    {
        private readonly List<string> names;

        public CodeCompletionProvider(IEnumerable<string> names)
        {
            this.names = new List<string>(names);
        }

        public int Count => names.Count;

        public string GetName(int index)
        {
            return names[index];
        }
    }

    public interface ICodeSnippetsProvider
    {
    }

    public interface ICodeCompletionRepository
    {
    }
}

namespace VelneNo.Syntax.Parsers
{
    public static class SyntaxParserConsts
    {
        public const string DefaultNetCodeCompletionChars = ".";
        public const string DefaultNetCodeCompletionStopChars = " \t;,(){}[]=+-*/<>!&|";
    }
}
