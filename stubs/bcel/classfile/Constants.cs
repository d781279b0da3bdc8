// Outside code: stands in for the constant-pool entries of Apache BCEL's classfile package,
// of which no C# port is served. Written from the JVM class-file specification (4.4) and the
// callers in src/v; only what they read.
using System;
using System.Runtime.InteropServices;

namespace c
{
    /// <summary>One constant-pool entry; Tag is the class-file tag byte (1 Utf8 ... 20 Package).</summary>
    [ComVisible(true)]
    public abstract class Constant
    {
        private readonly byte tag;

        protected Constant(byte tag)
        {
            this.tag = tag;
        }

        public byte Tag
        {
            get { return tag; }
        }
    }

    [ComVisible(true)]
    public sealed class ConstantUtf8 : Constant
    {
        public ConstantUtf8(string bytes) : base(1) { Bytes = bytes; }
        public string Bytes { get; private set; }
    }

    [ComVisible(true)]
    public sealed class ConstantInteger : Constant
    {
        public ConstantInteger(int bytes) : base(3) { Bytes = bytes; }
        public int Bytes { get; private set; }
    }

    [ComVisible(true)]
    public sealed class ConstantFloat : Constant
    {
        public ConstantFloat(float bytes) : base(4) { Bytes = bytes; }
        public float Bytes { get; private set; }
    }

    [ComVisible(true)]
    public sealed class ConstantLong : Constant
    {
        public ConstantLong(long bytes) : base(5) { Bytes = bytes; }
        public long Bytes { get; private set; }
    }

    [ComVisible(true)]
    public sealed class ConstantDouble : Constant
    {
        public ConstantDouble(double bytes) : base(6) { Bytes = bytes; }
        public double Bytes { get; private set; }
    }

    /// <summary>CONSTANT_Class: NameIndex points at the internal name (slashes, or an array descriptor).</summary>
    [ComVisible(true)]
    public sealed class ConstantClass : Constant
    {
        public ConstantClass(int nameIndex) : base(7) { NameIndex = nameIndex; }
        public int NameIndex { get; private set; }
    }

    [ComVisible(true)]
    public sealed class ConstantString : Constant
    {
        public ConstantString(int stringIndex) : base(8) { StringIndex = stringIndex; }
        public int StringIndex { get; private set; }
    }

    /// <summary>Fieldref (9), Methodref (10) and InterfaceMethodref (11).</summary>
    [ComVisible(true)]
    public sealed class ConstantCP : Constant
    {
        public ConstantCP(byte tag, int classIndex, int nameAndTypeIndex) : base(tag)
        {
            ClassIndex = classIndex;
            NameAndTypeIndex = nameAndTypeIndex;
        }
        public int ClassIndex { get; private set; }
        public int NameAndTypeIndex { get; private set; }
    }

    [ComVisible(true)]
    public sealed class ConstantNameAndType : Constant
    {
        public ConstantNameAndType(int nameIndex, int signatureIndex) : base(12)
        {
            NameIndex = nameIndex;
            SignatureIndex = signatureIndex;
        }
        public int NameIndex { get; private set; }
        public int SignatureIndex { get; private set; }
    }

    /// <summary>MethodHandle, MethodType, Dynamic, InvokeDynamic, Module, Package: kept, not interpreted.</summary>
    [ComVisible(true)]
    public sealed class ConstantOther : Constant
    {
        public ConstantOther(byte tag) : base(tag) { }
    }
}
