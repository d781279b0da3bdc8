// Outside code: stands in for Apache BCEL's classfile.FieldOrMethod, Field and Method (no C#
// port is served). Written from the JVM class-file specification (4.5, 4.6) and the callers in
// src/v: access flags, name, descriptor and, for methods, the Code attribute.
using System;
using System.Runtime.InteropServices;

namespace c
{
    [ComVisible(true)]
    public abstract class FieldOrMethod
    {
        private readonly int accessFlags;
        private readonly string name;
        private readonly string signature;
        private readonly ConstantPool constantPool;

        internal FieldOrMethod(BinaryReaderBE input, ConstantPool cp)
        {
            constantPool = cp;
            accessFlags = input.ReadU2();
            name = cp.getUtf8(input.ReadU2());
            signature = cp.getUtf8(input.ReadU2());
            int attributes = input.ReadU2();
            for (int i = 0; i < attributes; i++)
            {
                string attribute = cp.getUtf8(input.ReadU2());
                int length = input.ReadS4();
                readAttribute(attribute, length, input);
            }
        }

        /// <summary>Reads an attribute it knows; the default skips it.</summary>
        internal virtual void readAttribute(string attribute, int length, BinaryReaderBE input)
        {
            input.ReadBytes(length);
        }

        public int AccessFlags
        {
            get { return accessFlags; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The descriptor, e.g. "(II)V" or "Ljava/lang/String;".</summary>
        public string Signature
        {
            get { return signature; }
        }

        public ConstantPool ConstantPool
        {
            get { return constantPool; }
        }

        public bool isPublic() { return (accessFlags & 0x0001) != 0; }
        public bool isPrivate() { return (accessFlags & 0x0002) != 0; }
        public bool isProtected() { return (accessFlags & 0x0004) != 0; }
        public bool isStatic() { return (accessFlags & 0x0008) != 0; }
        public bool isFinal() { return (accessFlags & 0x0010) != 0; }
        public bool isAbstract() { return (accessFlags & 0x0400) != 0; }

        /// <summary>"public static final " style words for the access flags.</summary>
        protected string accessText()
        {
            string text = "";
            if (isPublic()) text += "public ";
            if (isPrivate()) text += "private ";
            if (isProtected()) text += "protected ";
            if (isStatic()) text += "static ";
            if (isFinal()) text += "final ";
            return text;
        }

        /// <summary>Java source form of a field descriptor: "I" is int, "[Ljava/lang/String;" is java.lang.String[].</summary>
        internal static string typeName(string descriptor)
        {
            int dims = 0;
            while (descriptor[dims] == '[')
            {
                dims++;
            }
            string name;
            switch (descriptor[dims])
            {
                case 'B': name = "byte"; break;
                case 'C': name = "char"; break;
                case 'D': name = "double"; break;
                case 'F': name = "float"; break;
                case 'I': name = "int"; break;
                case 'J': name = "long"; break;
                case 'S': name = "short"; break;
                case 'Z': name = "boolean"; break;
                case 'V': name = "void"; break;
                default: name = descriptor.Substring(dims + 1, descriptor.IndexOf(';', dims) - dims - 1).Replace('/', '.'); break;
            }
            for (int i = 0; i < dims; i++)
            {
                name += "[]";
            }
            return name;
        }
    }

    [ComVisible(true)]
    public sealed class Field : FieldOrMethod
    {
        internal Field(BinaryReaderBE input, ConstantPool cp) : base(input, cp)
        {
        }

        /// <summary>The declaration: access words, Java type and name, e.g. "private int count".</summary>
        public override string ToString()
        {
            return accessText() + typeName(Signature) + " " + Name;
        }
    }

    [ComVisible(true)]
    public sealed class Method : FieldOrMethod
    {
        private Code code;

        internal Method(BinaryReaderBE input, ConstantPool cp) : base(input, cp)
        {
        }

        internal override void readAttribute(string attribute, int length, BinaryReaderBE input)
        {
            if (attribute == "Code")
            {
                code = new Code(input, ConstantPool);
            }
            else
            {
                base.readAttribute(attribute, length, input);
            }
        }

        /// <summary>The Code attribute; null for abstract and native methods.</summary>
        public Code Code
        {
            get { return code; }
        }

        public override string ToString()
        {
            return accessText() + Name + Signature;
        }
    }
}
