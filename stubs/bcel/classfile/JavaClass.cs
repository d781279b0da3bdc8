// Outside code: stands in for Apache BCEL's classfile.ClassParser and JavaClass (no C# port is
// served). Written from the JVM class-file specification (chapter 4) and the callers in src/v
// and src/BELNONOR: it reads a class file into its names, fields and methods with their code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace c
{
    /// <summary>Reads one class file from a stream or byte array; parse() gives the JavaClass.</summary>
    [ComVisible(true)]
    public sealed class ClassParser
    {
        private readonly Stream stream;
        private readonly string fileName;

        public ClassParser(Stream stream, string fileName)
        {
            this.stream = stream;
            this.fileName = fileName;
        }

        public JavaClass parse()
        {
            BinaryReaderBE input = new BinaryReaderBE(stream);
            if (input.ReadS4() != unchecked((int)0xCAFEBABE))
            {
                throw new ClassFormatException(fileName + " is not a Java class file");
            }
            int minor = input.ReadU2();
            int major = input.ReadU2();
            ConstantPool cp = new ConstantPool(input);
            int access = input.ReadU2();
            int thisClass = input.ReadU2();
            int superClass = input.ReadU2();
            int[] interfaces = new int[input.ReadU2()];
            for (int i = 0; i < interfaces.Length; i++)
            {
                interfaces[i] = input.ReadU2();
            }
            Field[] fields = new Field[input.ReadU2()];
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = new Field(input, cp);
            }
            Method[] methods = new Method[input.ReadU2()];
            for (int i = 0; i < methods.Length; i++)
            {
                methods[i] = new Method(input, cp);
            }
            // A class without a SourceFile attribute leaves SourceFileName null in this stub,
            // unlike BCEL, which gives "<Unknown>".
            string sourceFile = null;
            int attributes = input.ReadU2();
            for (int i = 0; i < attributes; i++)
            {
                string name = cp.getUtf8(input.ReadU2());
                int length = input.ReadS4();
                if (name == "SourceFile")
                {
                    sourceFile = cp.getUtf8(input.ReadU2());
                }
                else
                {
                    // Every class attribute except SourceFile is skipped here, whereas BCEL keeps
                    // them all on the JavaClass.
                    input.ReadBytes(length);
                }
            }
            return new JavaClass(fileName, major, minor, cp, access, thisClass, superClass, interfaces, fields, methods, sourceFile);
        }
    }

    [ComVisible(true)]
    public sealed class JavaClass
    {
        private readonly string fileName;
        private readonly ConstantPool constantPool;
        private readonly string className;
        private readonly string superclassName;
        private readonly string[] interfaceNames;
        private readonly Field[] fields;
        private readonly Method[] methods;
        private readonly string sourceFileName;

        internal JavaClass(string fileName, int major, int minor, ConstantPool cp, int access, int thisClass, int superClass, int[] interfaces, Field[] fields, Method[] methods, string sourceFileName)
        {
            this.fileName = fileName;
            Major = major;
            Minor = minor;
            constantPool = cp;
            AccessFlags = access;
            className = cp.getConstantString(thisClass, 7).Replace('/', '.');
            // Only java.lang.Object has no superclass.
            superclassName = superClass == 0 ? "java.lang.Object" : cp.getConstantString(superClass, 7).Replace('/', '.');
            interfaceNames = new string[interfaces.Length];
            for (int i = 0; i < interfaces.Length; i++)
            {
                interfaceNames[i] = cp.getConstantString(interfaces[i], 7).Replace('/', '.');
            }
            this.fields = fields;
            this.methods = methods;
            this.sourceFileName = sourceFileName;
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int AccessFlags { get; private set; }

        /// <summary>Fully qualified, with dots.</summary>
        public string ClassName
        {
            get { return className; }
        }

        public string SuperclassName
        {
            get { return superclassName; }
        }

        public string[] InterfaceNames
        {
            get { return interfaceNames; }
        }

        public Field[] Fields
        {
            get { return fields; }
        }

        public Method[] Methods
        {
            get { return methods; }
        }

        public ConstantPool ConstantPool
        {
            get { return constantPool; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string SourceFileName
        {
            get { return sourceFileName; }
        }

        public override string ToString()
        {
            return "class " + className + " extends " + superclassName;
        }
    }
}
