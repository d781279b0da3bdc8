// Outside code: stands in for Apache BCEL's classfile.Code, CodeException, LineNumberTable,
// LocalVariableTable and LocalVariable (no C# port is served). Written from the JVM class-file
// specification (4.7.3, 4.7.12, 4.7.13) and the callers in src/v.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace c
{
    [ComVisible(true)]
    public sealed class Code
    {
        private readonly byte[] code;
        private readonly CodeException[] exceptionTable;
        private LineNumberTable lineNumberTable;
        private LocalVariableTable localVariableTable;

        internal Code(BinaryReaderBE input, ConstantPool cp)
        {
            MaxStack = input.ReadU2();
            MaxLocals = input.ReadU2();
            code = input.ReadBytes(input.ReadS4());
            exceptionTable = new CodeException[input.ReadU2()];
            for (int i = 0; i < exceptionTable.Length; i++)
            {
                exceptionTable[i] = new CodeException(input.ReadU2(), input.ReadU2(), input.ReadU2(), input.ReadU2());
            }
            int attributes = input.ReadU2();
            for (int i = 0; i < attributes; i++)
            {
                string name = cp.getUtf8(input.ReadU2());
                int length = input.ReadS4();
                if (name == "LineNumberTable")
                {
                    lineNumberTable = new LineNumberTable(input);
                }
                else if (name == "LocalVariableTable")
                {
                    localVariableTable = new LocalVariableTable(input, cp);
                }
                else
                {
                    input.ReadBytes(length);
                }
            }
        }

        public int MaxStack { get; private set; }
        public int MaxLocals { get; private set; }

        /// <summary>The method's bytecode.</summary>
        public byte[] getCode()
        {
            return code;
        }

        public CodeException[] ExceptionTable
        {
            get { return exceptionTable; }
        }

        /// <summary>Null when the class was compiled without line numbers (javac -g:none).</summary>
        public LineNumberTable LineNumberTable
        {
            get { return lineNumberTable; }
        }

        /// <summary>Null when the class was compiled without local variable names (no javac -g).</summary>
        public LocalVariableTable LocalVariableTable
        {
            get { return localVariableTable; }
        }
    }

    /// <summary>An exception_table entry. The range is StartPC (inclusive) to EndPC (exclusive) in bytecode offsets.</summary>
    [ComVisible(true)]
    public sealed class CodeException
    {
        internal CodeException(int startPC, int endPC, int handlerPC, int catchType)
        {
            StartPC = startPC;
            EndPC = endPC;
            HandlerPC = handlerPC;
            CatchType = catchType;
        }

        public int StartPC { get; private set; }
        public int EndPC { get; private set; }
        public int HandlerPC { get; private set; }
        /// <summary>Constant-pool index of the caught class; 0 catches everything (finally).</summary>
        public int CatchType { get; private set; }
    }

    [ComVisible(true)]
    public sealed class LineNumber
    {
        internal LineNumber(int startPC, int lineNumber)
        {
            StartPC = startPC;
            SourceLine = lineNumber;
        }

        public int StartPC { get; private set; }
        public int SourceLine { get; private set; }
    }

    [ComVisible(true)]
    public sealed class LineNumberTable
    {
        private readonly LineNumber[] lines;

        internal LineNumberTable(BinaryReaderBE input)
        {
            lines = new LineNumber[input.ReadU2()];
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = new LineNumber(input.ReadU2(), input.ReadU2());
            }
        }

        public LineNumber[] getLineNumberTable()
        {
            return lines;
        }

        /// <summary>
        /// The source line of the instruction at bytecode offset pos: the line of the entry with
        /// the greatest start offset not after pos. -1 when no entry starts at or before pos.
        /// </summary>
        public int getSourceLine(int pos)
        {
            int best = -1;
            int bestPC = -1;
            foreach (LineNumber line in lines)
            {
                if (line.StartPC <= pos && line.StartPC > bestPC)
                {
                    bestPC = line.StartPC;
                    best = line.SourceLine;
                }
            }
            return best;
        }

        public int getMaxLineNumber()
        {
            int max = 0;
            foreach (LineNumber line in lines)
            {
                max = Math.Max(max, line.SourceLine);
            }
            return max;
        }
    }

    [ComVisible(true)]
    public sealed class LocalVariable
    {
        internal LocalVariable(int startPC, int length, string name, string signature, int index)
        {
            StartPC = startPC;
            Length = length;
            Name = name;
            Signature = signature;
            Index = index;
        }

        public int StartPC { get; private set; }
        public int Length { get; private set; }
        public string Name { get; private set; }
        public string Signature { get; private set; }
        /// <summary>The local variable slot.</summary>
        public int Index { get; private set; }
    }

    [ComVisible(true)]
    public sealed class LocalVariableTable
    {
        private readonly LocalVariable[] variables;

        internal LocalVariableTable(BinaryReaderBE input, ConstantPool cp)
        {
            variables = new LocalVariable[input.ReadU2()];
            for (int i = 0; i < variables.Length; i++)
            {
                int start = input.ReadU2();
                int length = input.ReadU2();
                string name = cp.getUtf8(input.ReadU2());
                string signature = cp.getUtf8(input.ReadU2());
                variables[i] = new LocalVariable(start, length, name, signature, input.ReadU2());
            }
        }

        public LocalVariable[] getLocalVariableTable()
        {
            return variables;
        }
    }
}
