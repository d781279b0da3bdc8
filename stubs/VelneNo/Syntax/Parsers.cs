// Stands in for the Java/JavaScript and XML parsers of the syntax-highlighting editor library
// (VelneNo.Syntax.Parsers), which is not served. JsParser colours Java source and completes the
// members of the types registered with it; XmlCommentParser colours XML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Schemes;

namespace VelneNo.Syntax.Parsers
{
    public class JsParser : LanguageParser, ISyntaxParser
    {
        // "Type name" followed by = ; , or ) declares a variable (fields, locals and parameters).
        private static readonly Regex declaration = new Regex(@"\b([A-Za-z_]\w*)(?:\s*\[\s*\])?\s+([A-Za-z_]\w*)\s*(?=[=;,)])");

        private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private readonly Dictionary<string, List<string>> assemblyTypes = new Dictionary<string, List<string>>();

        private readonly Dictionary<string, string> variables = new Dictionary<string, string>();

        public JsParser()
        {
            Scheme = Scheme.FromResource("VelneNo.Syntax.Schemes.Java.xml");
        }

        public IStringList Strings { get; set; }

        /// <summary>Offers the members of type under name.</summary>
        public void RegisterType(string name, Type type)
        {
            types[name] = type;
        }

        /// <summary>Offers every public type of the assembly file under its simple name.</summary>
        public void RegisterAssembly(string fileName)
        {
            List<string> names = new List<string>();
            foreach (Type type in Assembly.LoadFrom(fileName).GetExportedTypes())
            {
                types[type.Name] = type;
                names.Add(type.Name);
            }
            assemblyTypes[fileName] = names;
        }

        public void UnregisterAssembly(string fileName, bool unregisterTypes)
        {
            if (assemblyTypes.TryGetValue(fileName, out List<string> names))
            {
                if (unregisterTypes)
                {
                    foreach (string name in names)
                        types.Remove(name);
                }
                assemblyTypes.Remove(fileName);
            }
        }

        /// <summary>Rereads Strings for the variables it declares.</summary>
        public void ReparseText()
        {
            variables.Clear();
            if (Strings == null)
                return;
            for (int i = 0; i < Strings.Count; i++)
            {
                foreach (Match m in declaration.Matches(Strings[i]))
                    variables[m.Groups[2].Value] = m.Groups[1].Value;
            }
        }

        /// <summary>
        /// After "name." lists the members of the registered type that name is, or that the
        /// variable name is declared as; elsewhere lists the registered types and the variables.
        /// Only those starting with the word being typed are offered.
        /// </summary>
        public void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e)
        {
            if (e.NeedReparse)
                ReparseText();
            int col = Math.Max(0, Math.Min(position.X, text.Length));
            int start = WordStart(text, col);
            string prefix = text.Substring(start, col - start);
            SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
            if (start > 0 && text[start - 1] == '.')
            {
                int qualifierStart = WordStart(text, start - 1);
                Type type = ResolveType(text.Substring(qualifierStart, start - 1 - qualifierStart));
                if (type == null)
                    return;
                foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    bool accessor = member is MethodInfo method && method.IsSpecialName;
                    if (!accessor && member.MemberType != MemberTypes.Constructor && member.DeclaringType != typeof(object) && member.Name.StartsWith(prefix))
                        names.Add(member.Name);
                }
            }
            else
            {
                foreach (string name in types.Keys)
                    if (name.StartsWith(prefix)) names.Add(name);
                foreach (string name in variables.Keys)
                    if (name.StartsWith(prefix)) names.Add(name);
            }
            if (names.Count == 0)
                return;
            e.Provider = new CodeCompletionProvider(names);
            e.StartPosition = new Point(start, position.Y);
            e.EndPosition = new Point(col, position.Y);
        }

        /// <summary>This parser does not check syntax, so it has no errors to add.</summary>
        public int GetSyntaxErrors(IList<ISyntaxError> errors)
        {
            return 0;
        }

        private Type ResolveType(string name)
        {
            if (variables.TryGetValue(name, out string typeName) && types.TryGetValue(typeName, out Type declared))
                return declared;
            return types.TryGetValue(name, out Type type) ? type : null;
        }

        private static int WordStart(string text, int end)
        {
            int start = end;
            while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
                start--;
            return start;
        }
    }

    /// <summary>Colours XML: comments, tags, attribute names and values.</summary>
    public class XmlCommentParser : LanguageParser
    {
        public XmlCommentParser()
        {
            Scheme = Scheme.FromResource("VelneNo.Syntax.Schemes.Xml.xml");
        }
    }
}
