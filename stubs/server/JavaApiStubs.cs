// Part of the stand-in stubs/server (see Program.cs): writes Java declarations of the sketch API,
// the .NET types of BELNONOR.exe in the namespaces that Java sketches import (lornedex.*,
// solvaria.alriTor.*, com.lornedex.*, AlriTor.Boojay.Lang, welvinex.*), so that Janino can compile
// sketches against them. Only declarations: every body is "throw null;".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BELNONORServices
{
    public static class JavaApiStubs
    {
        static readonly string[] Namespaces = { "lornedex", "solvaria.alriTor", "com.lornedex", "AlriTor.Boojay.Lang", "welvinex" };

        static readonly HashSet<string> Keywords = new HashSet<string>(("abstract assert boolean break byte case catch char class const continue default do double else enum extends final finally float for goto if implements import instanceof int interface long native new package private protected public return short static strictfp super switch synchronized this throw throws transient try void volatile while true false null var").Split(' '));

        static HashSet<Type> _stubbed;

        public static void Write(string assemblyPath, string outDir)
        {
            // Stubs of types no longer in the assembly would otherwise stay in the tree beside the
            // new ones.
            if (Directory.Exists(outDir))
                Directory.Delete(outDir, true);
            Directory.CreateDirectory(outDir);
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(assemblyPath).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that fail to load come back as null entries, and the rest are still
                // stubbed.
                types = e.Types.Where(t => t != null).ToArray();
            }
            // This set must be filled before any Declare runs, because JavaType names only the
            // types in it and turns every other class into java.lang.Object.
            _stubbed = new HashSet<Type>(types.Where(IsApiType));
            foreach (Type t in _stubbed)
            {
                // Java finds a public class by package folders and a file named after the class,
                // so namespace a.b with type C goes to outDir/a/b/C.java.
                string dir = Path.Combine(new[] { outDir }.Concat(t.Namespace.Split('.')).ToArray());
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, t.Name + ".java"), Declare(t));
            }
        }

        static bool IsApiType(Type t)
        {
            // Generic types are left out, because their .NET names carry a backtick that no Java
            // name can hold.
            if (!t.IsPublic || t.IsGenericType || t.Namespace == null || !IsName(t.Name))
                return false;
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (!t.Namespace.Split('.').All(IsName))
                return false;
            // A prefix counts only up to a dot, so a namespace "lornedexx" is not taken for
            // "lornedex".
            return Namespaces.Any(n => t.Namespace == n || t.Namespace.StartsWith(n + "."));
        }

        static bool IsName(string name)
        {
            // Keywords and names with characters other than letters, digits and underscores cannot
            // be Java identifiers, so such types and members are skipped.
            return name.Length > 0 && !Keywords.Contains(name)
                && (char.IsLetter(name[0]) || name[0] == '_') && name.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        // The Java type for a .NET type, or null when a member using it is left out.
        static string JavaType(Type t)
        {
            // By-ref, pointer and generic-parameter types have no Java form, and null makes the
            // caller drop the whole member.
            if (t.IsByRef || t.IsPointer || t.IsGenericParameter)
                return null;
            if (t.IsArray)
            {
                string element = JavaType(t.GetElementType());
                // Only rank-1 arrays map. A jagged array works because each level has rank 1,
                // while a [,] array is dropped.
                return element == null || t.GetArrayRank() != 1 ? null : element + "[]";
            }
            if (t == typeof(void)) return "void";
            if (t == typeof(bool)) return "boolean";
            // Each unsigned type shares the Java type of the signed type of the same width.
            if (t == typeof(byte) || t == typeof(sbyte)) return "byte";
            if (t == typeof(char)) return "char";
            if (t == typeof(short) || t == typeof(ushort)) return "short";
            if (t == typeof(int) || t == typeof(uint)) return "int";
            if (t == typeof(long) || t == typeof(ulong)) return "long";
            if (t == typeof(float)) return "float";
            if (t == typeof(double)) return "double";
            if (t == typeof(string)) return "java.lang.String";
            // An enum outside the stubbed set becomes int. A stubbed enum keeps its own class,
            // whose constants are ints.
            if (t.IsEnum && !_stubbed.Contains(t)) return "int";
            if (_stubbed.Contains(t)) return t.Namespace + "." + t.Name;
            // Every type that is not stubbed and not listed above is typed as Object.
            return "java.lang.Object";
        }

        static string Signature(MethodBase m, out string parameters)
        {
            List<string> list = new List<string>();
            parameters = null;
            foreach (ParameterInfo p in m.GetParameters())
            {
                string type = JavaType(p.ParameterType);
                if (type == null)
                    return null;
                list.Add(type);
            }
            // Parameters are named by position: p0, p1 and so on.
            parameters = string.Join(", ", list.Select((type, i) => type + " p" + i));
            // The key holds Java types, so .NET overloads that map alike, such as f(int) and
            // f(uint), share one key and only the first is declared.
            return m.Name + "(" + string.Join(",", list) + ")";
        }

        // Java signatures of the stubbed base classes: signature -> return type and static-ness.
        static Dictionary<string, string> Inherited(Type t)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // The walk stops at the first base that is not stubbed. Because a key is kept only
            // once, the nearest base wins for a signature.
            for (Type b = t.BaseType; b != null && _stubbed.Contains(b); b = b.BaseType)
                foreach (MethodInfo m in Methods(b))
                {
                    string parameters;
                    string sig = Signature(m, out parameters);
                    string ret = JavaType(m.ReturnType);
                    if (sig != null && ret != null && !result.ContainsKey(sig))
                        result[sig] = (m.IsStatic ? "static " : "") + ret;
                }
            return result;
        }

        static IEnumerable<MethodInfo> Methods(Type t)
        {
            return t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Where(m => !m.IsGenericMethod && IsName(m.Name));
        }

        static string Declare(Type t)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("package ").Append(t.Namespace).Append(";\n\n");
            bool isInterface = t.IsInterface;
            sb.Append("public ").Append(isInterface ? "interface " : "class ").Append(t.Name);
            if (isInterface)
            {
                // Interfaces that are not stubbed are dropped from extends, as base classes are
                // below.
                List<string> bases = t.GetInterfaces().Where(i => _stubbed.Contains(i)).Select(JavaType).ToList();
                if (bases.Count > 0)
                    sb.Append(" extends ").Append(string.Join(", ", bases));
            }
            else if (t.BaseType != null && _stubbed.Contains(t.BaseType))
                sb.Append(" extends ").Append(JavaType(t.BaseType));
            sb.Append(" {\n");

            if (t.IsEnum)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => IsName(f.Name)))
                    sb.Append("    public static final int ").Append(f.Name).Append(" = ").Append(Convert.ToInt64(f.GetRawConstantValue()) & 0xFFFFFFFF).Append(";\n");
                // Without this constructor Java would give the class a public default constructor.
                sb.Append("    protected ").Append(t.Name).Append("() { throw null; }\n");
                sb.Append("}\n");
                return sb.ToString();
            }

            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
            {
                string type = JavaType(f.FieldType);
                // Java interface fields are implicitly static final and need a value, so only
                // literal constants are kept there.
                if (type == null || !IsName(f.Name) || isInterface && !f.IsLiteral)
                    continue;
                // Literal fields of other types, such as enum-typed constants, come out as plain
                // public static fields with no value.
                if (f.IsLiteral && (f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
                    sb.Append("    public static final ").Append(type).Append(' ').Append(f.Name).Append(" = ").Append(Literal(f.GetRawConstantValue(), type)).Append(";\n");
                else
                    sb.Append("    public ").Append(f.IsStatic ? "static " : "").Append(type).Append(' ').Append(f.Name).Append(";\n");
            }

            // Constructors and methods share this set. A constructor key starts with .ctor, which
            // no method passing IsName can have, so the two never collide.
            HashSet<string> declared = new HashSet<string>();
            if (!isInterface)
            {
                bool publicDefault = false;
                foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Public | BindingFlags.Instance))
                {
                    string parameters;
                    string sig = Signature(c, out parameters);
                    if (sig == null || !declared.Add(sig))
                        continue;
                    publicDefault |= parameters.Length == 0;
                    sb.Append("    public ").Append(t.Name).Append('(').Append(parameters).Append(") { throw null; }\n");
                }
                // Constructors of subclass stubs call super() implicitly, so a base without a
                // public no-argument constructor gets a protected one. Without it Java would
                // reject those subclasses.
                if (!publicDefault)
                    sb.Append("    protected ").Append(t.Name).Append("() { throw null; }\n");
            }

            // Interfaces need no check here, because Inherited follows base classes only.
            Dictionary<string, string> inherited = isInterface ? new Dictionary<string, string>() : Inherited(t);
            foreach (MethodInfo m in Methods(t))
            {
                string parameters;
                string sig = Signature(m, out parameters);
                string ret = JavaType(m.ReturnType);
                if (sig == null || ret == null || !declared.Add(sig))
                    continue;
                string kind = (m.IsStatic ? "static " : "") + ret;
                string before;
                // Java rejects most such mismatches, such as a static method hiding an instance
                // one or an unrelated return type. So any method whose key matches a base method
                // of a different kind is left out, and the base one stays visible.
                if (inherited.TryGetValue(sig, out before) && before != kind)
                    continue;
                if (isInterface)
                    sb.Append("    ").Append(ret).Append(' ').Append(m.Name).Append('(').Append(parameters).Append(");\n");
                else
                    sb.Append("    public ").Append(kind).Append(' ').Append(m.Name).Append('(').Append(parameters).Append(") { throw null; }\n");
            }
            sb.Append("}\n");
            return sb.ToString();
        }

        static string Literal(object value, string type)
        {
            switch (type)
            {
                case "java.lang.String":
                    // Backslashes are escaped first; otherwise the backslashes added by the later
                    // steps would be doubled.
                    return "\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
                case "boolean": return (bool)value ? "true" : "false";
                // The character is written as a cast code, for example 'A' as (char)65, so no
                // character needs escaping.
                case "char": return "(char)" + (int)(char)value;
                // The "R" format with the invariant culture round-trips the value and always uses
                // a dot as the decimal separator.
                case "float": return "(float)" + ((float)value).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                case "double": return ((double)value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "d";
                case "long": return Convert.ToUInt64(value is long l ? (ulong)l : Convert.ToUInt64(value)).ToString() + "L";
                // The cast narrows the int literal, so a .NET byte 200 comes out as (byte)200,
                // which Java reads as -56.
                default: return "(" + type + ")" + Convert.ToInt64(value);
            }
        }
    }
}
