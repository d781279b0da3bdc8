/*
 * Runs the bytecode of one JVM method at a time on an object-array operand stack and a locals
 * array. Calls go out through .NET reflection, through pin operations on runner.Target, or into a
 * fresh Frame for a method the runner interprets. Each Frame is one activation: Invoke marks it as
 * its thread's topmost frame, invoke_ copies the arguments into locals, then loops. On each pass
 * it polls interrupts and the debugger, checks breakpoints and stepping, then dispatches on the
 * instruction tag. Frames of one thread link through caller and share the first frame of the chain
 * as threadFrame, plus one debugger; nameMap and timerCounter are static and shared by every
 * frame. Java exceptions travel as LornedexException, and each frame matches them against its
 * method's exception table; any other exception is wrapped before it leaves a frame.
 */
namespace v {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using v.exceptions;
    using System.Runtime.CompilerServices;
    using com.solvaria.interfaces;
    /// <summary>
    /// One Frame per method activation; the fields below hold that activation's operand stack,
    /// locals and call-chain links, and the same object is handed to the debugger for thread
    /// control and to nested calls as their caller.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class Frame {
        /// <summary>
        /// Gives access to Target (pins and registers), Time (simulated clock), static fields,
        /// class definitions and thread start; every frame of a chain receives the same runner
        /// through createFrame.
        /// </summary>
        internal JVMRunner runner;
        /// <summary>
        /// Shared by all frames of a chain; invoke_ reports the current frame, breakpoints and
        /// steps to it, and the call paths bracket nested calls with callingInto and returningFrom.
        /// </summary>
        internal MicroJVMDebugger debugger;
        /// <summary>
        /// Returned as-is for any virtual call whose signature is
        /// "()Lcom/lornedex/apt/PeripheralFactory;" and whose name is getPeripheralFactory.
        /// </summary>
        internal com.lornedex.apt.PeripheralFactory apt;
        private IopenBELNONORExec stdOut;
        /// <summary>
        /// Rebuilt from method.ConstantPool at the start of each invoke_, so name, class and
        /// signature lookups on instructions only work once this frame has started running a
        /// method.
        /// </summary>
        internal g.ConstantPoolGen cgen;
        /// <summary>
        /// Java class name of the running method, set by invoke_ and written into the debug XML.
        /// </summary>
        internal String jClassName;
        /// <summary>
        /// Index of the next free stack slot: pushes write at stackPointer and then increment it,
        /// pops decrement it first, so the live entries are stack[0] up to stack[stackPointer - 1].
        /// </summary>
        internal int stackPointer = 0;
        /// <summary>
        /// Fixed at 100 entries with no growth; a long or double takes one entry here, not two,
        /// which is why pop2 and the dup forms below treat wide values as a single entry.
        /// </summary>
        internal Object[] stack = new Object[100];
        /// <summary>
        /// Indexed by JVM local slot number; a long or double argument takes two slot numbers when
        /// invoke_ fills it, so the next argument lands two slots later.
        /// </summary>
        internal Object[] locals = new Object[100];
        /// <summary>
        /// First frame of this frame's call chain; the constructor copies it from the caller, so
        /// every frame of one thread shares it, and the debugger receives it in ThreadControl.
        /// </summary>
        private Frame threadFrame;
        /// <summary>
        /// Only read and written on the thread frame: Invoke and invoke_ set it there to the frame
        /// currently running so getTopmostFrame on the thread frame reports the innermost
        /// activation.
        /// </summary>
        private Frame topMostFrame;
        /// <summary>
        /// Frame that created this one through createFrame, or null for a root; updateObject and
        /// getFrameDebugXmlDoc walk outward along this link.
        /// </summary>
        internal Frame caller;
        /// <summary>
        /// Null until invoke_ runs; getFrameDebugXmlDoc returns an empty string while it is null.
        /// </summary>
        internal c.Method method = null;
        /// <summary>
        /// Global debugger position (gpcPC plus an instruction index) of the last breakpoint, step
        /// or call made from this frame; the debug XML turns it into a source line.
        /// </summary>
        internal int invokePC = 0;
        /// <summary>
        /// Static and shared by all frames; filled once by the first five-argument constructor, and
        /// read by MapName to rename Java static methods to their .NET counterparts.
        /// </summary>
        internal static Dictionary<string, string> nameMap;
        /// <summary>
        /// Static instruction counter shared by every frame and thread; invoke_ resets it at 100
        /// and may then wait on runner.Time.
        /// </summary>
        private static int timerCounter = 0;
        private static int instructionsCount = 0;
        private static Stopwatch sw;
        private static System.Diagnostics.Stopwatch waitFor;
        public virtual JVMRunner JVM {
            get {
                return runner;
            }
        }
        /// <summary>
        /// The new frame shares this frame's runner, apt, debugger and stdOut and takes this frame
        /// as caller, so it also inherits this frame's threadFrame.
        /// </summary>
        public virtual Frame createFrame() {
            return new Frame(runner, apt, debugger, stdOut, this);
        }
        /// <summary>
        /// A root frame has no caller, is its own topmost frame and thread frame, and registers
        /// itself as a thread with a new debugger.
        /// </summary>
        public Frame(JVMRunner runner) {
            this.runner = runner;
            // Each root frame gets its own debugger, which every frame created below it through
            // createFrame then shares; apt and stdOut stay null in a root frame, and createFrame
            // passes those nulls on.
            debugger = new MicroJVMDebugger();
            this.caller = null;
            this.topMostFrame = this;
            this.threadFrame = this;
            debugger.AddThread(this, null);
        }
        /// <summary>
        /// Used for every frame below a root; topMostFrame is left unset because only the thread
        /// frame's copy is read.
        /// </summary>
        public Frame(JVMRunner runner, com.lornedex.apt.PeripheralFactory apt, MicroJVMDebugger debugger, IopenBELNONORExec stdOut, Frame caller) {
            this.runner = runner;
            this.debugger = debugger;
            this.apt = apt;
            this.stdOut = stdOut;
            this.caller = caller;
            // A frame with no caller starts its own chain and acts as its own thread frame.
            if (caller == null) {
                threadFrame = this;
            } else {
                threadFrame = caller.getThreadFrame();
            }
            // The map is built once for the process by whichever frame of this kind is constructed
            // first; later frames reuse it.
            if (nameMap == null) {
                nameMap = new Dictionary<string, string>();
                nameMap.Add("java.lang.Integer.parseInt", "Parse");
                nameMap.Add("java.lang.Long.parseLong", "Parse");
                nameMap.Add("lornedex.boogie.Array.toString", "ToString");
            }
        }
        public ClassInstance CogInstance {
            set;
            get;
        }
        /// <summary>
        /// Read on the thread frame by invoke_: when true, the wait every 100 instructions is
        /// skipped for every frame of that thread.
        /// </summary>
        public bool IsHardwareThread {
            set;
            get;
        }
        public Frame getThreadFrame() {
            return threadFrame;
        }
        /// <summary>
        /// Builds the key "class.method" and returns the mapped .NET name if present, otherwise the
        /// Java name unchanged; for example ("java.lang.Long", "parseLong") gives "Parse", while
        /// ("java.lang.Math", "abs") stays "abs".
        /// </summary>
        public String MapName(String javaClassName, String methodName) {
            String key = javaClassName + "." + methodName;
            if (nameMap.ContainsKey(key)) {
                return nameMap[key];
            } else {
                return methodName;
            }
        }
        /// <summary>
        /// Replaces every reference to old (compared with ==, so by reference for objects) in all
        /// 100 locals and in the live stack slots, asks any other ClassInstance found there to
        /// update its own fields, then repeats in each caller up to the root.
        /// </summary>
        public virtual void updateObject(Object old, Object replaceWith) {
            for ( int i = 0 ; i < locals.Length ; i++ ) {
                // An entry equal to old is swapped and not searched further; only entries that
                // differ are searched as ClassInstances.
                if (locals[i] == old) {
                    locals[i] = replaceWith;
                } else if (locals[i] is ClassInstance) {
                    ((ClassInstance)locals[i]).updateFields(old, replaceWith);
                }
            }
            // Only slots below stackPointer are scanned, since higher ones hold stale values from
            // earlier pushes.
            for ( int i = 0 ; i < this.stackPointer ; i++ ) {
                if (stack[i] == old) {
                    stack[i] = replaceWith;
                } else if (stack[i] is ClassInstance) {
                    ((ClassInstance)stack[i]).updateFields(old, replaceWith);
                }
            }
            if (caller != null) {
                caller.updateObject(old, replaceWith);
            }
        }
        /** Parses nested array types */
        static private  void parseDoubleArray(ref int i, ref int size, Type[] sig, String signature) {
            switch (signature[i]) {
                case 'B': {
                        sig[size++] = (new byte[0][]).GetType();
                        break;
                    }
                case 'C': {
                        sig[size++] = (new char[0][]).GetType();
                        break;
                    }
                case 'D': {
                        sig[size++] = (new double[0][]).GetType();
                        break;
                    }
                case 'F': {
                        sig[size++] = (new float[0][]).GetType();
                        break;
                    }
                case 'I': {
                        sig[size++] = (new int[0][]).GetType();
                        break;
                    }
                case 'J': {
                        sig[size++] = (new long[0][]).GetType();
                        break;
                    }
                // An object element type is skipped by moving i to the closing ';' without adding
                // a type.
                case 'L': {
                        for (; ( signature[i] != ';' ); i++ ) {
                        }
                        break;
                    }
                // A third '[' only moves i past it; the character it lands on is left for the
                // caller's loop to read.
                case '[': {
                        i++;
                        break;
                    }
            }
        }
        /**
            Utility function. Returns the types for a java type signature */
        public static Type[] getParamTypes(String signature) {
            // Room for at most ten parameters; the array is trimmed to its filled length only when
            // the default case returns.
            Type[] sig = new Type[10];
            int size = 0;
            for (int i = 0; ( i < signature.Length ); i++ ) {
                // The opening parenthesis is skipped unless it is followed by ')', so "()V"
                // reaches the default case at once and yields an empty array.
                if (signature[i] == '(' && signature[i + 1] != ')') {
                    continue;
                }
                switch (signature[i]) {
                    case 'S': {
                            sig[size++] = typeof(System.Int16);
                            break;
                        }
                    case 'B': {
                            sig[size++] = typeof(System.SByte);
                            break;
                        }
                    case 'C': {
                            sig[size++] = typeof(System.Char);
                            break;
                        }
                    case 'I': {
                            sig[size++] = typeof(System.Int32);
                            break;
                        }
                    case 'J': {
                            sig[size++] = typeof(System.Int64);
                            break;
                        }
                    case 'F': {
                            sig[size++] = typeof(System.Single);
                            break;
                        }
                    case 'D': {
                            sig[size++] = typeof(System.Double);
                            break;
                        }
                    case 'Z': {
                            sig[size++] = typeof(System.Boolean);
                            break;
                        }
                    // Reads the class name between 'L' and ';', converts slashes to dots and
                    // resolves it with getObjectType, leaving i on the ';' for the loop to step
                    // past.
                    case 'L': {
                            int begin = i + 1;
                            for (; ( signature[i] != ';' ); i++ ) {
                            }
                            int end = i;
                            String type = signature.Substring(begin, ( end - begin ));
                            try {
                                // By C# evaluation order the index size++ is taken before
                                // getObjectType runs, so if the lookup throws, the parameter still
                                // keeps its position as a null entry, which later makes a
                                // reflection lookup with these types fail.
                                sig[size++] = getObjectType(type.Replace('/', '.'));
                            } catch (Exception) {
                            }
                            break;
                        }
                    // One-dimensional primitive arrays map to the AlriTorTypeSystem array types;
                    // for object arrays the loop only moves i to the closing ';', and "[[" hands
                    // over to parseDoubleArray.
                    case '[': {
                            i++;
                            switch (signature[i]) {
                                case 'B': {
                                        sig[size++] = AlriTorTypeSystem.TypeByteArray;
                                        break;
                                    }
                                case 'C': {
                                        sig[size++] = AlriTorTypeSystem.TypeCharArray;
                                        break;
                                    }
                                case 'D': {
                                        sig[size++] = AlriTorTypeSystem.TypeDoubleArray;
                                        break;
                                    }
                                case 'F': {
                                        sig[size++] = AlriTorTypeSystem.TypeFloatArray;
                                        break;
                                    }
                                case 'I': {
                                        sig[size++] = AlriTorTypeSystem.TypeIntArray;
                                        break;
                                    }
                                case 'J': {
                                        sig[size++] = AlriTorTypeSystem.TypeLongArray;
                                        break;
                                    }
                                case 'Z': {
                                        sig[size++] = AlriTorTypeSystem.TypeBoolArray;
                                        break;
                                    }
                                case 'L': {
                                        for (; ( signature[i] != ';' ); i++ ) {
                                        }
                                        break;
                                    }
                                case '[': {
                                        i++;
                                        parseDoubleArray(ref i, ref size, sig, signature);
                                        break;
                                    }
                            }
                            break;
                        }
                    // Any character with no case, normally the closing ')', ends parsing and
                    // returns a copy holding just the types found so far.
                    default: {
                            Type[] typs = new Type[size];
                            System.Array.Copy(sig, 0, typs, 0, size);
                            return typs;
                        }
                }
            }
            // Reached only when the string contains no unhandled character, such as a bare field
            // signature "I"; that returns the whole ten-slot array with nulls after the parsed
            // types.
            return sig;
        }
        /// <summary>
        /// Turns a bytecode offset into an instruction index by linear search; exception handler
        /// offsets use it. An offset that does not start an instruction throws.
        /// </summary>
        private int getMappedPC(g.InstructionHandle[] instructs, int pc) {
            for ( int i = 0 ; i < instructs.Length ; i++ ) {
                if (instructs[i].getPosition() == pc) {
                    return i;
                }
            }
            throw new System.Exception("Unkown Mapping");
        }
        /// <summary>
        /// Finds a handle's position by reference in the handle array; a handle not found yields
        /// index 0, the first instruction of the method.
        /// </summary>
        private int getInstructionIndex(g.InstructionHandle instruct, g.InstructionHandle[] instructs) {
            for ( int i = 0 ; i < instructs.Length ; i++ ) {
                if (instruct == instructs[i]) {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the instruction index a branch jumps to, which the interpreter loop then assigns
        /// to i.
        /// </summary>
        private int takeBranch(g.BranchInstruction branch, g.InstructionHandle[] instructs) {
            g.InstructionHandle target = branch.getTarget();
            // The index is cached on the target handle, -1 meaning not yet looked up, so each
            // target is searched for only once per handle array.
            if (target.cache_index == ( -1 )) {
                target.cache_index = getInstructionIndex(target, instructs);
            }
            return target.cache_index;
        }
        /// <summary>
        /// Builds an array parallel to the handle array, so one index i addresses both the
        /// instruction and its handle in invoke_.
        /// </summary>
        private g.Instruction[] getInstructions(g.InstructionHandle[] instructs) {
            g.Instruction[] instrs = new g.Instruction[instructs.Length];
            for (int i = instrs.Length - 1; ( i >= 0 ); i -- ) {
                instrs[i] = instructs[i].getInstruction();
            }
            return instrs;
        }
        private Object popObject() {
            return stack[--stackPointer];
        }
        /// <summary>
        /// Pops one entry and converts it to int: a TargetIO yields its Value, a bool yields 1 or
        /// 0, a char its code ('A' gives 65), a Task type yields 0, and anything else goes through
        /// Convert.ToInt32, so a boxed short or an Int64 also works and a string such as "12"
        /// parses to 12.
        /// </summary>
        private int popInteger() {
            Object obj = stack[--stackPointer];
            if (obj is TargetIO) {
                return System.Convert.ToInt32(( (TargetIO)obj ).Value);
            } else if (obj is System.Int32) {
                return (System.Int32)obj;
            } else if (obj is System.Boolean) {
                bool b = (System.Boolean)obj;
                if (b) {
                    return 1;
                } else {
                    return 0;
                }
            } else if (obj is Char) {
                return (Char)obj;
            } else {
                String str = obj.GetType().FullName;
                if (str.StartsWith("System.Threading.Tasks.Task")) {
                    return 0;
                }
                return System.Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// Accepts a boxed float or a boxed double, which is narrowed to float; any other entry
        /// throws, after the stack pointer has already moved down.
        /// </summary>
        private float popFloatValue() {
            --stackPointer;
            if (stack[stackPointer] is float) {
                return (float)stack[stackPointer];
            } else if (stack[stackPointer] is double) {
                double val = (double)stack[stackPointer];
                return (float)val;
            } else {
                throw new System.Exception("Invalid popFloatValue Type");
            }
        }
        /// <summary>
        /// An unboxing cast, so the entry must be a boxed double exactly; a boxed float or int here
        /// throws InvalidCastException.
        /// </summary>
        private double popDoubleValue() {
            return (double)stack[--stackPointer];
        }
        /// <summary>
        /// Convert.ToChar turns a boxed int code into its character, for example 65 into 'A'.
        /// </summary>
        private char popChar() {
            Object obj = stack[--stackPointer];
            return System.Convert.ToChar(obj);
        }
        /// <summary>
        /// The int is cast to char, so 66 is pushed as 'B'.
        /// </summary>
        private void pushCharacter(int v) {
            Char val = (char)v;
            stack[stackPointer++] = val;
        }
        private void pushCharacter(char v) {
            stack[stackPointer++] = v;
        }
        private void pushBoolean(bool v) {
            stack[stackPointer++] = v;
        }
        private void pushShort(short v) {
            stack[stackPointer++] = v;
        }
        private void pushDouble(double d) {
            stack[stackPointer++] = d;
        }
        private void pushFloat(float f) {
            stack[stackPointer++] = f;
        }
        private void pushCharacter(ref int v) {
            Char val = (char)v;
            stack[stackPointer++] = val;
        }
        /// <summary>
        /// A boxed int is true when nonzero and a boxed bool is taken as is; null or any other type
        /// reads as false.
        /// </summary>
        private bool popBoolean() {
            Object obj = stack[--stackPointer];
            if (obj is System.Int32) {
                int i = (System.Int32)obj;
                return i != 0;
            } else if (obj is System.Boolean) {
                return (System.Boolean)obj;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Public so callers outside the interpreter loop, and op_InvokeSpecial, can put a value on
        /// this frame's stack.
        /// </summary>
        public void PushObject(Object val) {
            stack[stackPointer++] = val;
        }
        private void pushInteger(int val) {
            stack[stackPointer++] = (Int32)( (Int16)val );
        }
        private void pushLong(long val) {
            stack[stackPointer++] = (Int64)( (Int32)val );
        }
        /// <summary>
        /// A boxed Int64 or Int32 converts directly; any other value goes through its string form,
        /// so a boxed short 5 becomes "5" and then 5, and a null entry throws.
        /// </summary>
        private Int64 popLongValue() {
            Object val = stack[--stackPointer];
            if (val is Int64) {
                return (Int64)val;
            } else if (val is Int32) {
                return (Int32)val;
            } else {
                return Int64.Parse(val.ToString());
            }
        }
        /// <summary>
        /// An unboxing cast: the entry must be a boxed Int16 exactly.
        /// </summary>
        private Int16 popShortValue() {
            return (Int16)stack[--stackPointer];
        }
        /// <summary>
        /// A boxed int is narrowed to a signed byte (200 becomes -56 in an unchecked context), a
        /// boxed SByte is returned as is, and any other entry, including null, reads as 0.
        /// </summary>
        private SByte popByteValue() {
            Object obj = stack[--stackPointer];
            if (obj is System.Int32) {
                int i = (System.Int32)obj;
                return (SByte)i;
            } else if (obj is System.SByte) {
                return (SByte)obj;
            } else {
                return (SByte)0;
            }
        }
        private void pushByte(SByte v) {
            stack[stackPointer++] = v;
        }
        /// <summary>
        /// Long and double are the JVM's two-word values; dup_x2 uses this to choose its form,
        /// since here such a value sits in a single stack entry.
        /// </summary>
        private bool isCategory2(Object obj) {
            return obj is long || obj is double;
        }
        /**
            Creates a Type instance from a Java class name */
        public static System.Type createDynamicType(String name, String libName) {
            // Names starting with "Boojay.Lang" are looked up under the "AlriTor." namespace
            // prefix.
            if (name.StartsWith("Boojay.Lang")) {
                name = "AlriTor." + name;
            }
            Type t = Type.GetType(name);
            if (t == null) {
                t = Type.GetType(name + ", " + libName);
            }
            if (t == null) {
                t = Type.GetType(name + ", BELNONOR");
            }
            if (t == null) {
                MessageBox.Show("Unknown Error: Cannot find type " + libName + " " + name);
            }
            return t;
        }
        /// <summary>
        /// Maps the nested ArduRPC type names to .NET types: uint8_t to byte, uint16_t and the two
        /// ReadLen names to int, uint32_t to long, and the WriteTo...Array names to the matching
        /// one-dimensional array types; unknown names give null.
        /// </summary>
        private static Type RPCType(String name) {
            switch (name) {
                case "lornedex.compatibility.arduino.ArduRPC$uint8_t": {
                        byte b = 1;
                        return b.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$uint16_t":
                case "lornedex.compatibility.arduino.ArduRPC$ReadLenTip":
                case "lornedex.compatibility.arduino.ArduRPC$ReadLenParam_int": {
                        int i = 0;
                        return i.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$uint32_t": {
                        long l = 0;
                        return l.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$WriteToByteArray": {
                        byte[] b = new byte[0];
                        return b.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$WriteToIntArray": {
                        int[] b = new int[0];
                        return b.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$WriteToLongArray": {
                        long[] b = new long[0];
                        return b.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$WriteToFloatArray": {
                        float[] b = new float[0];
                        return b.GetType();
                    }
                case "lornedex.compatibility.arduino.ArduRPC$WriteToDoubleArray": {
                        double[] b = new double[0];
                        return b.GetType();
                    }
                default:
                    return null;
            }
        }
        /**
            Creates a type from a java name. Handles primitive wrapper types */
        private static Type getObjectType(String name) {
            // This prefix must be tested before the broader "lornedex.compatibility" branch below,
            // which would otherwise send the ArduRPC nested names to the library lookup.
            if (name.StartsWith("lornedex.compatibility.arduino.ArduRPC$")) {
                return RPCType(name);
            } else if (name.StartsWith("lornedex.compatibility") || name.StartsWith("lornedex.processing") || name.StartsWith("lornedex.droidino") || name.StartsWith("welvinex.WelviNexActivity")) {
                return createDynamicType(name, "ArduinoLIB");
            } else if (name.StartsWith("solvaria.alriTor")) {
                return createDynamicType(name, "BoogieLib");
            } else if (name.StartsWith("lornedex.target.") || name.StartsWith("com.lornedex.") || name.StartsWith("lornedex.LornedexRunnable")) {
                return createDynamicType(name, "LornedexLib");
            } else if (name.StartsWith("Boojay.Lang") || (name.StartsWith("lornedex.") && !name.StartsWith("lornedex.android"))) {
                // lornedex.boogie.Array maps to the .NET ArrayImpl type rather than a BELNONOR library
                // type.
                if (name.Equals("lornedex.boogie.Array")) {
                    return Type.GetType("Conversion.ArrayImpl");
                }
                return createDynamicType(name, "BoogieLib");
            } else if (name.StartsWith("lornedex.android")) {
                // For a nested name the part after the first '$' is looked up by simple name among
                // the interfaces TypeMaker implements, so
                // "lornedex.android.RemoteObject$OnClickListener" resolves to that listener
                // interface and any other nested name gives null.
                if (name.Contains("$")) {
                    String[] parts = name.Split(new Char[] { '$' });
                    TypeMaker type = new TypeMaker();
                    return type.GetType().GetInterface(parts[1]);
                } else {
                    return createDynamicType(name, "ArduinoLIB");
                }
            } else if (name == "java.lang.String" || name == "java.lang.CharSequence") {
                return name.GetType();
            } else if (name == "java.lang.Long") {
                long a = 1;
                return a.GetType();
            } else if (name == "java.lang.Integer") {
                return AlriTorTypeSystem.TypeInt;
            } else if (name == "java.lang.Character") {
                return AlriTorTypeSystem.TypeChar;
            } else if (name == "java.lang.Byte") {
                return AlriTorTypeSystem.TypeByte;
            } else {
                Type t = Type.GetType(name);
                if (t != null) {
                    return t;
                }
                Object obj = new Object();
                return obj.GetType();
            }
        }
        /**
            Gets the XML debug document represent this debug frame */
        public virtual String getFrameDebugXmlDoc(HeapBuilder heap) {


            if (this.method == null) {
                return "";
            }


            c.LocalVariableTable varTable = this.method.Code.LocalVariableTable;
            // This local array of variable descriptions hides the locals field; the values are
            // read through this.locals by each description's slot index.
            c.LocalVariable[] locals = varTable.getLocalVariableTable();
            int sourceLine = debugger.SourceLineFromPC(this.invokePC);
            String xml = "<FRAME class=\"" + this.jClassName + "\" method=\"" + method.Name + "\" signature=\"" + method.Signature + "\" sourceLine=\"" + System.Convert.ToString(sourceLine) + "\" sourcePC=\"" + System.Convert.ToString(this.invokePC) + "\"  >";

            for ( int i = 0 ; i < locals.Length ; i++ ) {
                c.LocalVariable local = locals[i];

                Object val = this.locals[local.Index];

                String sig = local.Signature;
                // Object-typed locals other than String are registered in the heap, and the value
                // written is what addObject returns for them; strings and primitives are written
                // directly.
                if (sig.StartsWith("L")) {
                    if (!sig.Equals("Ljava/lang/String;")) {
                        val = heap.addObject(val);
                    }
                }

                xml += MicroJVMDebugger.getDebugXmlValue(local.Name, sig, val, heap);
            }
            xml += "</FRAME>";

            if (caller != null) {
                xml += caller.getFrameDebugXmlDoc(heap);
            }

            return xml;
        }
        /**
            Casts supplied parameters to the correct type. Dereferences ClassInstances and
            unpacks primitive types */
        private void castParameters(Type[] paramTypes, Object[] paramValues) {
            for ( int i = 0 ; i < paramTypes.Length ; i++ ) {
                if (paramValues[i] is ClassInstance) {
                    paramValues[i] = ( (ClassInstance)paramValues[i] ).base_Renamed;
                } else if (paramValues[i] != null && paramValues[i].GetType() != paramTypes[i]) {
                    if (paramTypes[i] == typeof(System.Char)) {
                        if (paramValues[i].GetType() == typeof(System.Int32)) {
                            int val = (int)paramValues[i];
                            paramValues[i] = (char)val;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Instance form of Invoke; the caller supplies the receiver that invoke_ puts in local 0.
        /// </summary>
        public virtual Object invoke(String jClassName, c.Method method, ClassInstance instance, Object[] localParams) {
            return Invoke(jClassName, method, instance, localParams, false);
        }
        /// <summary>
        /// Static form of Invoke: there is no receiver, so arguments start at local 0.
        /// </summary>
        public virtual Object invokeStatic(String jClassName, c.Method method, Object[] localParams) {
            return Invoke(jClassName, method, null, localParams, true);
        }
        /// <summary>
        /// Pops the pin number and then the port number, so the port was pushed first, and builds a
        /// name from a letter and a digit: port 1 and pin 3 give "B3", which
        /// runner.Target.LookupPin turns into a pin number.
        /// </summary>
        private int PopPortIOPin() {
            int pin = popInteger();
            int port = popInteger();
            char[] b = { (char)( (int)'A' + port ), (char)( (int)'0' + pin ) };
            String name = new string(b);
            return runner.Target.LookupPin(name);
        }
        /// <summary>
        /// Handles the port-based pin calls; each pops its port and pin through PopPortIOPin, and
        /// getPin pushes the pin state read back.
        /// </summary>
        private void InvokePortIO(String method, String signature) {
            if (method.Equals("setPinLow")) {
                runner.Target.digitalWrite(PopPortIOPin(), false);
            } else if (method.Equals("setPinHigh")) {
                runner.Target.digitalWrite(PopPortIOPin(), true);
            } else if (method.Equals("getPin")) {
                pushInteger((int)runner.Target.digitalRead(PopPortIOPin()));
            } else if (method.Equals("setPin")) {
                // The value is on top of the stack, above the port and pin, so it must be popped
                // before PopPortIOPin.
                int value = popInteger();
                int pin = PopPortIOPin();
                if (value == 0) {
                    runner.Target.digitalWrite(pin, (byte)0);
                } else {
                    runner.Target.digitalWrite(pin, (byte)1);
                }
            }
        }
        /// <summary>
        /// Handles pin calls given by pin number; the X forms take their two arguments in the
        /// opposite stack order to the plain forms.
        /// </summary>
        private void InvokeIOPin(String method, String signature) {
            if (method.Equals("low")) {
                runner.Target.digitalWrite(popInteger(), false);
            } else if (method.Equals("high")) {
                runner.Target.digitalWrite(popInteger(), true);
            } else if (method.Equals("toggle")) {
                // toggle reads the pin and writes 0 if it read 1, and 1 for any other reading.
                int pin = popInteger();
                if (runner.Target.digitalRead(pin) == 1) {
                    runner.Target.digitalWrite(pin, (byte)0);
                } else {
                    runner.Target.digitalWrite(pin, (byte)1);
                }
            } else if (method.Equals("pinMode")) {
                // pinMode has the mode on top with the pin below it, while pinModeX below has the
                // pin on top.
                int mode = popInteger();
                int pin = popInteger();
                runner.Target.pinMode(pin, mode);
            } else if (method.Equals("pinModeX")) {
                int pin = popInteger();
                int mode = popInteger();
                runner.Target.pinMode(pin, mode);
            } else if (method.Equals("write")) {
                int val = popInteger();
                int pin = popInteger();
                runner.Target.digitalWrite(pin, val);
            } else if (method.Equals("writeX")) {
                int pin = popInteger();
                int val = popInteger();
                runner.Target.digitalWrite(pin, val);
            } else if (method.Equals("read")) {
                int pin = popInteger();
                pushInteger((int)runner.Target.digitalRead(pin));
            } else if (method.Equals("inputMode")) {
                // inputMode uses mode 1 and outputMode uses mode 0 in pinMode.
                runner.Target.pinMode(popInteger(), 1);
            } else if (method.Equals("outputMode")) {
                runner.Target.pinMode(popInteger(), 0);
            }
        }
        private void handleSleep() {
            int time = popInteger();
            // The time is in milliseconds and is added to runner.Time.currentTime() after division
            // by 1000, so the clock is taken to count seconds: 250 from a time of 2.0 gives a
            // pause point of 2.25.
            double pausePoint = runner.Time.currentTime() + ( ( (double)time / 1000d ) );
            // Waiting yields to the debugger and the other threads until the simulated clock
            // passes the pause point; it ends early once the simulation stops running.
            while (debugger.simRunning && runner.Time.currentTime() < pausePoint) {
                debugger.ThreadControl(threadFrame);
                debugger.RoundRobin(runner.Time);
            }
        }
        /// <summary>
        /// Executes an invokestatic: some classes are routed by name to the root instance, RPC
        /// wrappers, pin I/O or thread control, and everything else goes first to a .NET static
        /// method found by reflection, then to a few built-in string and long helpers, and finally
        /// to a static method that the debugger can supply for interpreting.
        /// </summary>
        public void invoke_static(g.FieldOrMethod inv, ClassInstance instance) {
            String className = inv.getClassName(this.cgen);
            String methodName = inv.getName(this.cgen);
            String signature = inv.getSignature(this.cgen);
            // The Java method name is renamed through nameMap before any reflection lookup, so
            // parseInt is searched for as Parse.
            methodName = MapName(className, methodName);
            if (className.Equals("lornedex.LornedexRunnable") || className.Equals("lornedex.board.BoogieBoard") || className.Equals("solvaria.alriTor.boards.BelnonorDUO")) {
                // Static calls on these board and runnable classes are run as virtual calls on the
                // runner's root instance, so they reach its methods.
                invoke_virtual(inv, runner.getRootInstance());
            } else if (className.Equals("lornedex.compatibility.arduino.ArduRPC")) {
                lornedex.compatibility.arduino.ArduRPC arduRPC = (lornedex.compatibility.arduino.ArduRPC)runner.getStaticField("lornedex.compatibility.arduino.ArduRPC");
                // The top entry is replaced by the instance that the ArduRPC static field object
                // creates from it.
                Object peekParam = stack[--stackPointer];
                Object cInstance = arduRPC.createInstance(peekParam);
                stack[stackPointer++] = cInstance;
            } else if (className.Equals("lornedex.io.PortIO")) {
                InvokePortIO(methodName, signature);
            } else if (className.Equals("lornedex.io.IOPin")) {
                InvokeIOPin(methodName, signature);
            } else {
                if (className.Equals("java.lang.Thread") || className.Equals("solvaria.alriTor.Thread")) {
                    // sleep pops its millisecond argument and waits on the simulated clock in the
                    // same way as handleSleep; yield only lets RoundRobin switch threads once.
                    if (methodName.Equals("sleep")) {
                        int sleepTime = popInteger();
                        double pausePoint = runner.Time.currentTime() + ( ( (double)sleepTime / 1000d ) );
                        while (debugger.simRunning && runner.Time.currentTime() < pausePoint) {
                            debugger.ThreadControl(threadFrame);
                            debugger.RoundRobin(runner.Time);
                        }
                        return;
                    } else if (methodName.Equals("yield")) {
                        debugger.RoundRobin(runner.Time);
                        return;
                    }
                }
                Type classType = null;
                // The parameter types decide how many entries are popped below, so a signature the
                // parser reads wrongly also changes the stack depth.
                Type[] paramTypes = getParamTypes(signature);
                MethodInfo method = null;
                try {
                    classType = getObjectType(className);
                    // If the class does not resolve, or a parameter type came back null, the
                    // lookup throws; the catch leaves method null and the fallback paths below are
                    // used.
                    method = classType.GetMethod(methodName, ( paramTypes != null ? paramTypes : new Type[0] ));
                } catch (Exception) {
                }
                try {
                    Object[] parameters = new Object[paramTypes.Length];
                    // Arguments are popped from the last one down, since the first argument was
                    // pushed first: for "(IJ)J" the long comes off first into parameters[1].
                    for (int pi = paramTypes.Length - 1; pi >= 0; pi--) {
                        parameters[pi] = stack[--stackPointer];
                    }
                    if (method == null) {
                        if (methodName == "valueOf" && className == "java.lang.String") {
                            // String.valueOf with a char argument builds a one-character string;
                            // any other overload uses the argument's ToString.
                            if (signature == "(C)Ljava/lang/String;") {
                                stack[stackPointer++] = ( new String(new Char[] { System.Convert.ToChar(parameters[0]) }) );
                            } else {
                                stack[stackPointer++] = parameters[0].ToString();
                            }
                        } else if (className == "java.lang.Long") {
                            if (methodName == "toHexString") {
                                // Each conversion unboxes the argument as Int64, so it must be a
                                // boxed long; the radix is 16, 2 or 8.
                                stack[stackPointer++] = System.Convert.ToString((Int64)parameters[0], 16);
                            } else if (methodName == "toBinaryString") {
                                stack[stackPointer++] = System.Convert.ToString((Int64)parameters[0], 2);
                            } else if (methodName == "toOctalString") {
                                stack[stackPointer++] = System.Convert.ToString((Int64)parameters[0], 8);
                            } else {
                                throw new System.Exception("Unknown Long Method " + methodName);
                            }
                        } else {
                            // A static method the runner can interpret runs in a new frame chained
                            // to this one; its result is pushed unless the signature ends in ")V".
                            c.Method staticMethod = debugger.getStaticMethod(className, methodName, signature);
                            if (staticMethod != null) {
                                Frame frame = createFrame();
                                Object result = frame.invokeStatic(className, staticMethod, parameters);
                                if (!signature.EndsWith(")V")) {
                                    stack[stackPointer++] = result;
                                }
                            }
                        }
                    } else {
                        // Arguments are converted by castParameters before the .NET call, and only
                        // a non-null return value is pushed.
                        castParameters(paramTypes, parameters);
                        object ret = method.Invoke(null, parameters);
                        if (ret != null) {
                            stack[stackPointer++] = ret;
                        }
                    }
                } catch (v.exceptions.LornedexException) {
                    // A Java exception thrown by the called method goes on to this frame's handlers.
                    throw;
                } catch (TargetInvocationException tie) when (tie.InnerException is v.exceptions.LornedexException) {
                    // Reflection wraps exceptions thrown by the called method; the Java exception
                    // inside is rethrown so invoke_ can search this frame's handler table for it.
                    throw tie.InnerException;
                }
            }
        }
        /// <summary>
        /// Executes an invokevirtual or invokeinterface; the caller argument is the receiver, and
        /// when it is null the receiver is popped from under the arguments.
        /// </summary>
        public void invoke_virtual(g.FieldOrMethod invVirtual, ClassInstance caller) {
            String className = invVirtual.getClassName(cgen);
            String methodName = invVirtual.getName(cgen);
            String signature = invVirtual.getSignature(cgen);
            switch (className) {
                case "java.lang.Thread":
                case "solvaria.alriTor.Thread": {
                        if (methodName.Equals("start")) {
                            // Thread.start pops the receiver, which must be a ClassInstance, and
                            // hands it to runner.StartThread; no frame is created here.
                            runner.StartThread(( (ClassInstance)stack[--stackPointer] ));
                            return;
                        }
                        break;
                    }
                // Values of these unsigned wrapper types are kept on the stack as raw numbers:
                // byteValue leaves the top as it is, while intValue and charValue mask to 0 to
                // 255, so a stored -56 reads back as 200.
                case "lornedex.compatibility.arduino.ArduRPC$uint8_t": {
                        if (methodName == "byteValue") {
                            return;
                        } else if (methodName == "intValue") {
                            pushInteger(popByteValue() & 0xff);
                        } else if (methodName == "charValue") {
                            pushCharacter(popByteValue() & 0xff);
                        }
                        return;
                    }
                case "lornedex.compatibility.arduino.ArduRPC$uint16_t": {
                        if (methodName == "longValue") {
                            // The value is masked to its low 16 bits before pushLong, so -1
                            // becomes 65535.
                            pushLong(popInteger() & 0xffff);
                        }
                        return;
                    }
                case "lornedex.compatibility.arduino.ArduRPC$uint32_t": {
                        if (methodName == "longValue") {
                            pushLong(popInteger() & 0xffffffff);
                        }
                        return;
                    }
            }
            if (signature.Equals("()Lcom/lornedex/apt/PeripheralFactory;")) {
                if (methodName.Equals("getPeripheralFactory")) {
                    stack[stackPointer++] = apt;
                }
            } else {
                Type[] invParams = getParamTypes(signature);
                // Arguments come off first, last one first, with char and bool parameters coerced
                // by popParameters; the receiver lies beneath them.
                Object[] instParams = popParameters(invParams);
                Object result = null;
                if (caller == null) {
                    Object instParam = stack[--stackPointer];
                    // A ClassInstance receiver is used directly, an ArduRPC receiver is called at
                    // once and its result kept, and any other native object is wrapped in a new
                    // ClassInstance.
                    if (instParam is ClassInstance) {
                        caller = (ClassInstance)instParam;
                    } else if (instParam is lornedex.compatibility.arduino.ArduRPC) {
                        result = ( (lornedex.compatibility.arduino.ArduRPC)instParam ).invoke(className, methodName, signature, invParams, instParams);
                    } else {
                        caller = new ClassInstance(instParam, null, runner);
                    }
                }
                // The debugger is told a nested call begins and ends around the call; CurrentFrame
                // is then reset to this frame, since a called frame sets it to itself.
                debugger.callingInto();
                // Only when the ArduRPC path produced nothing is the call dispatched through the
                // receiver's invokeVirtual, which gets this frame, the instruction and the popped
                // arguments.
                if (result == null) {
                    result = caller.invokeVirtual(this, invVirtual, cgen, instParams, invParams);
                }
                debugger.returningFrom();
                debugger.CurrentFrame = this;
                // The result is pushed for every non-void signature, even when it is null.
                if (!signature.EndsWith(")V")) {
                    stack[stackPointer++] = result;
                }
            }
        }
        /// <summary>
        /// map[k] is the bytecode offset of instruction k, the reverse of getMappedPC; handler
        /// ranges in the exception table are compared with these offsets.
        /// </summary>
        private int[] createPCMap(g.InstructionHandle[] instructions) {
            int[] map = new int[instructions.Length];
            for ( int i = 0 ; i < instructions.Length ; i++ ) {
                map[i] = instructions[i].getPosition();
            }
            return map;
        }
        /// <summary>
        /// Meaningful on the thread frame, whose topMostFrame Invoke keeps pointing at the
        /// innermost running frame.
        /// </summary>
        public Frame getTopmostFrame() {
            return topMostFrame;
        }
        /**
            Invokes the supplied method with the specified parameters on the given instance.
            Called when executing JVM instructions */
        public virtual Object Invoke(String jClassName, c.Method method, ClassInstance instance, Object[] localParams, bool isStatic) {
            Frame top = getThreadFrame().topMostFrame;
            getThreadFrame().topMostFrame = this;
            Object obj = invoke_(jClassName, method, instance, localParams, isStatic);
            getThreadFrame().topMostFrame = top;
            return obj;
        }
        /// <summary>
        /// Runs method to completion in this frame and returns its result boxed, or null for void
        /// methods and when the debugger ends the run early.
        /// </summary>
        public virtual Object invoke_(String jClassName, c.Method method, ClassInstance instance, Object[] localParams, bool isStatic) {
            this.jClassName = jClassName;
            this.method = method;
            getThreadFrame().topMostFrame = this;
            // The instruction list is built afresh from the method's code on each call; instructs,
            // instrs and pcMap are all indexed by the same instruction index.
            g.InstructionList instructions = new g.InstructionList(method.Code.getCode());
            g.InstructionHandle[] instructs = instructions.InstructionHandles;
            g.Instruction[] instrs = getInstructions(instructs);
            this.cgen = new g.ConstantPoolGen(method.ConstantPool);
            int[] pcMap = createPCMap(instructs);
            // A static method's arguments start at local 0; an instance method puts the receiver
            // in local 0 and its arguments from local 1.
            if (isStatic) {
                if (localParams != null) {
                    int localIndex = 0;
                    for ( int pi = 0 ; pi < localParams.Length ; pi++ ) {
                        locals[localIndex] = localParams[pi];
                        // A long or double argument takes two slot numbers, so for a static method
                        // taking (long a, int b), a goes to local 0 and b to local 2.
                        if (localParams[pi] is double || localParams[pi] is long) {
                            localIndex += 2;
                            continue;
                        }
                        localIndex += 1;
                    }
                }
            } else {
                locals[0] = instance;
                int localIndex = 1;
                if (localParams != null) {
                    for ( int pi = 0 ; pi < localParams.Length ; pi++ ) {
                        locals[localIndex] = localParams[pi];
                        if (localParams[pi] is double || localParams[pi] is long) {
                            localIndex += 2;
                            continue;
                        }
                        localIndex += 1;
                    }
                }
            }
            // Scratch values reused by many instruction cases; none of them keeps meaning from one
            // instruction to the next.
            Int64 valLong = 0;
            Int32 valInt = 0;
            Double valDouble = 0;
            float valFloat = 0;
            bool valBool = false;
            Int32 switchValue = 0;
            int i = 0;
            // gpcPC is this method's start in the debugger's global position numbering; gpcPC + i,
            // where i is the instruction index and not a byte offset, indexes Breakpoints and is
            // what invokePC records.
            int gpcPC = debugger.getGPCOffset(method);
            bool[] breakpoints = debugger.Breakpoints;
            debugger.CurrentFrame = this;
            System.Object retVal = null;
            try {
                while (true) {
                    if (runner.processInterrupts(this) == false) {
                        if (i == 0) {
                            i = 0;
                            stackPointer = 0;
                        }
                    }
                    // Called before every instruction so the debugger can suspend this thread or
                    // switch to another one.
                    debugger.ThreadControl(threadFrame);
                    // A position past the end of the breakpoint array throws inside the inner try
                    // and is ignored, so no breakpoint fires there.
                    if (breakpoints != null) {
                        try {
                            bool bp = breakpoints[( gpcPC + i )];
                            if (bp) {
                                invokePC = ( gpcPC + i );
                                debugger.hitBreakpoint(( gpcPC + i ));
                            }
                        } catch (System.Exception) {
                        }
                    }
                    // While single-stepping, stepControl decides whether to go on; a true result
                    // leaves the loop, and invoke_ then returns retVal, which is still null at
                    // that point.
                    if (debugger.running == false) {
                        invokePC = ( gpcPC + i );
                        bool shouldContinue = debugger.stepControl(( gpcPC + i ));
                        if (shouldContinue) {
                            break;
                        }
                        debugger.ThreadControl(threadFrame);
                    }
                    // i is advanced as the instruction is fetched, so during execution i already
                    // names the next instruction and the current one is i - 1; branches overwrite
                    // i with their target index.
                    g.Instruction instruction = instrs[i++];
                    // The shared counter triggers a wait of 10 on runner.Time after every 100
                    // instructions executed by any frame, unless this frame's thread is a hardware
                    // thread.
                    timerCounter++;
                    if (runner.Time != null && timerCounter == 100) {
                        timerCounter = 0;
                        if (!getThreadFrame().IsHardwareThread) {
                            runner.Time.waitForTimeOut(10);
                        }
                    }
                    try {
                        // The tag is the JVM opcode, so each case number below follows the JVM
                        // instruction set; opcodes with no case fall to the default case and
                        // throw.
                        short kind = instruction.getTag();
                        switch (kind) {
                            case 0: {
                                    break;
                                }
                            // aconst_null pushes a null reference.
                            case 1: {
                                    stack[stackPointer++] = null;
                                    break;
                                }
                            // iconst_m1 to iconst_5 push the constants -1 to 5.
                            case 2: {
                                    pushInteger(-1);
                                    break;
                                }
                            case 3: {
                                    pushInteger(0);
                                    break;
                                }
                            case 4: {
                                    pushInteger(1);
                                    break;
                                }
                            case 5: {
                                    pushInteger(2);
                                    break;
                                }
                            case 6: {
                                    pushInteger(3);
                                    break;
                                }
                            case 7: {
                                    pushInteger(4);
                                    break;
                                }
                            case 8: {
                                    pushInteger(5);
                                    break;
                                }
                            // lconst_0 and lconst_1 push long 0 and 1, and the next cases push the
                            // float constants 0, 1 and 2 and the double constants 0 and 1.
                            case 9: {
                                    pushLong(0);
                                    break;
                                }
                            case 10: {
                                    pushLong(1);
                                    break;
                                }
                            case 11: {
                                    pushFloat(0.0f);
                                    break;
                                }
                            case 12: {
                                    pushFloat(1.0f);
                                    break;
                                }
                            case 13: {
                                    pushFloat(2.0f);
                                    break;
                                }
                            case 14: {
                                    pushDouble(0.0);
                                    break;
                                }
                            case 15: {
                                    pushDouble(1.0);
                                    break;
                                }
                            // bipush and sipush push the constant held by the instruction, read
                            // through the instruction's Value.
                            case 16: {
                                    pushInteger((int)( (g.ConstantPushInstruction)instruction ).Value);
                                    break;
                                }
                            case 17: {
                                    pushInteger((int)( (g.SIPUSH)instruction ).Value);
                                    break;
                                }
                            case 18: {
                                    // The three ldc forms pass the constant's index and the first
                                    // character of its type signature, which picks the constant
                                    // kind in op_LoadResource.
                                    g.LDC ioInstr = (g.LDC)instruction;
                                    op_LoadResource(ioInstr.getIndex(), ioInstr.getType(cgen).Signature[0]);
                                    break;
                                }
                            case 19: {
                                    g.LDC_W ioInstr = (g.LDC_W)instruction;
                                    op_LoadResource(ioInstr.getIndex(), ioInstr.getType(cgen).Signature[0]);
                                    break;
                                }
                            case 20: {
                                    g.LDC2_W ioInstr = (g.LDC2_W)instruction;
                                    op_LoadResource(ioInstr.getIndex(), ioInstr.getType(cgen).Signature[0]);
                                    break;
                                }
                            // iload, lload, fload and dload all copy the local slot named by the
                            // instruction to the stack without conversion.
                            case 21:
                            case 22:
                            case 23:
                            case 24: {
                                    stack[stackPointer++] = locals[( (g.LocalVariableInstruction)instruction ).Index];
                                    break;
                                }
                            case 25: {
                                    stack[stackPointer++] = locals[( (g.ALOAD)instruction ).Index];
                                    break;
                                }
                            // The numbered load forms for slot 0 of the int, long, float and
                            // double families share one case because locals hold boxed values of
                            // any type; the same grouping follows for slots 1 to 3 and for aload_0
                            // to aload_3.
                            case 26:
                            case 30:
                            case 34:
                            case 38: {
                                    stack[stackPointer++] = locals[0];
                                    break;
                                }
                            case 27:
                            case 31:
                            case 35:
                            case 39: {
                                    stack[stackPointer++] = locals[1];
                                    break;
                                }
                            case 28:
                            case 32:
                            case 36:
                            case 40: {
                                    stack[stackPointer++] = locals[2];
                                    break;
                                }
                            case 29:
                            case 33:
                            case 37:
                            case 41: {
                                    stack[stackPointer++] = locals[3];
                                    break;
                                }
                            case 42: {
                                    stack[stackPointer++] = locals[0];
                                    break;
                                }
                            case 43: {
                                    stack[stackPointer++] = locals[1];
                                    break;
                                }
                            case 44: {
                                    stack[stackPointer++] = locals[2];
                                    break;
                                }
                            case 45: {
                                    stack[stackPointer++] = locals[3];
                                    break;
                                }
                            // iaload pops the index, then the array, which must be an int[].
                            case 46: {
                                    switchValue = popInteger();
                                    int[] arr = (int[])stack[--stackPointer];
                                    pushInteger(arr[switchValue]);
                                    break;
                                }
                            // faload accepts a float[] or a double[], narrowing a double element
                            // to float.
                            case 48: {
                                    switchValue = popInteger();
                                    Object arrObj = stack[--stackPointer];
                                    if (arrObj is float[]) {
                                        float[] arrFloat = (float[])arrObj;
                                        pushFloat(arrFloat[switchValue]);
                                    } else if (arrObj is double[]) {
                                        double[] arrDouble = (double[])arrObj;
                                        pushFloat((float)arrDouble[switchValue]);
                                    } else {
                                        throw new System.Exception("Illegal Stack - FALOAD");
                                    }
                                    break;
                                }
                            // daload pops the index, then the array, which must be a double[].
                            case 49: {
                                    switchValue = popInteger();
                                    pushDouble(((double[])stack[--stackPointer])[switchValue]);
                                    break;
                                }
                            case 50: {
                                    op_aaload((g.AALOAD)instruction);
                                    break;
                                }
                            case 51: {
                                    VM_BALOAD();
                                    break;
                                }
                            case 52: {
                                    VM_CALOAD();
                                    break;
                                }
                            // The store forms pop the top entry into the local slot named by the
                            // instruction, whatever its type.
                            case 54: {
                                    locals[( (g.ISTORE)instruction ).Index] = stack[--stackPointer];
                                    break;
                                }
                            case 55: {
                                    locals[( (g.LSTORE)instruction ).Index] = stack[--stackPointer];
                                    break;
                                }
                            case 56: {
                                    locals[( (g.FSTORE)instruction ).Index] = stack[--stackPointer];
                                    break;
                                }
                            case 57: {
                                    locals[( (g.DSTORE)instruction ).Index] = stack[--stackPointer];
                                    break;
                                }
                            case 58: {
                                    locals[( (g.ASTORE)instruction ).Index] = stack[--stackPointer];
                                    break;
                                }
                            // The numbered store forms for slot 0 of all five families share one
                            // case, as the loads do; the next three cases do the same for slots 1
                            // to 3.
                            case 59:
                            case 63:
                            case 67:
                            case 71:
                            case 75: {
                                    locals[0] = stack[--stackPointer];
                                    break;
                                }
                            case 60:
                            case 64:
                            case 68:
                            case 72:
                            case 76: {
                                    locals[1] = stack[--stackPointer];
                                    break;
                                }
                            case 61:
                            case 65:
                            case 69:
                            case 73:
                            case 77: {
                                    locals[2] = stack[--stackPointer];
                                    break;
                                }
                            case 62:
                            case 66:
                            case 70:
                            case 74:
                            case 78: {
                                    locals[3] = stack[--stackPointer];
                                    break;
                                }
                            // iastore pops the value, then the index, then the array, the reverse
                            // of the order in which they were pushed.
                            case 79: {
                                    int val = popInteger();
                                    int arrIndex = popInteger();
                                    int[] arr = (int[])stack[--stackPointer];
                                    arr[arrIndex] = val;
                                    break;
                                }
                            // fastore takes a float or double value through popFloatValue and
                            // needs a float[] array.
                            case 81: {
                                    float val = popFloatValue();
                                    int arrIndex = popInteger();
                                    ( (float[])stack[--stackPointer] )[arrIndex] = val;
                                    break;
                                }
                            case 82: {
                                    double val = popDoubleValue();
                                    int arrIndex = popInteger();
                                    ( (double[])stack[--stackPointer] )[arrIndex] = val;
                                    break;
                                }
                            case 83: {
                                    op_aastore((g.AASTORE)instruction);
                                    break;
                                }
                            case 84: {
                                    VM_BASTORE();
                                    break;
                                }
                            // castore converts the value with popChar, so an int code 65 is stored
                            // as 'A'.
                            case 85: {
                                    Char val = popChar();
                                    int arrIndex = popInteger();
                                    ( (char[])stack[--stackPointer] )[arrIndex] = val;
                                    break;
                                }
                            // pop and pop2 both remove one entry, since a long or double occupies
                            // a single entry on this stack.
                            case 87:
                            case 88: {
                                    --stackPointer;
                                    break;
                                }
                            // dup copies the top entry without removing it.
                            case 89: {
                                    Object value1 = stack[stackPointer - 1];
                                    stack[stackPointer++] = value1;
                                    break;
                                }
                            // dup_x1 turns ..., value2, value1 into ..., value1, value2, value1.
                            case 90: {
                                    Object value1 = stack[--stackPointer];
                                    Object value2 = stack[--stackPointer];
                                    stack[stackPointer++] = value1;
                                    stack[stackPointer++] = value2;
                                    stack[stackPointer++] = value1;
                                    break;
                                }
                            // dup_x2 has two forms: when value2 is a long or double it is one JVM
                            // pair, so value1 is inserted below it; otherwise value1 is inserted
                            // below three single entries.
                            case 91: {
                                    Object value1 = stack[--stackPointer];
                                    Object value2 = stack[--stackPointer];
                                    if (isCategory2(value2)) {
                                        stack[stackPointer++] = value1;
                                        stack[stackPointer++] = value2;
                                        stack[stackPointer++] = value1;
                                    } else {
                                        Object value3 = stack[--stackPointer];
                                        stack[stackPointer++] = value1;
                                        stack[stackPointer++] = value3;
                                        stack[stackPointer++] = value2;
                                        stack[stackPointer++] = value1;
                                    }
                                    break;
                                }
                            // dup2 copies a single wide entry on its own, and otherwise copies the
                            // top two entries in their existing order.
                            case 92: {
                                    Object value1 = stack[stackPointer - 1];
                                    if (( value1 is long || value1 is double || value1 is float )) {
                                        stack[stackPointer++] = value1;
                                    } else {
                                        Object value2 = stack[stackPointer - 2];
                                        stack[stackPointer++] = value2;
                                        stack[stackPointer++] = value1;
                                    }
                                    break;
                                }
                            // swap exchanges the top two entries.
                            case 95: {
                                    Object value2 = stack[--stackPointer];
                                    Object value1 = stack[--stackPointer];
                                    stack[stackPointer++] = value2;
                                    stack[stackPointer++] = value1;
                                    break;
                                }
                            // The arithmetic cases pop the right operand first and then the left,
                            // so for isub with 7 pushed before 2 the result is 7 - 2 = 5.
                            case 96: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 + valInt);
                                    break;
                                }
                            case 97: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 + valLong);
                                    break;
                                }
                            case 98: {
                                    valFloat = popFloatValue();
                                    float i1 = popFloatValue();
                                    pushFloat(i1 + valFloat);
                                    break;
                                }
                            case 99: {
                                    valDouble = popDoubleValue();
                                    double i1 = popDoubleValue();
                                    pushDouble(i1 + valDouble);
                                    break;
                                }
                            case 100: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 - valInt);
                                    break;
                                }
                            case 101: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 - valLong);
                                    break;
                                }
                            case 102: {
                                    valFloat = popFloatValue();
                                    float i1 = popFloatValue();
                                    pushFloat(i1 - valFloat);
                                    break;
                                }
                            case 103: {
                                    valDouble = popDoubleValue();
                                    double i1 = popDoubleValue();
                                    pushDouble(i1 - valDouble);
                                    break;
                                }
                            case 104: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 * valInt);
                                    break;
                                }
                            case 105: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 * valLong);
                                    break;
                                }
                            case 106: {
                                    valFloat = popFloatValue();
                                    float i1 = popFloatValue();
                                    pushFloat(i1 * valFloat);
                                    break;
                                }
                            case 107: {
                                    valDouble = popDoubleValue();
                                    double i1 = popDoubleValue();
                                    pushDouble(i1 * valDouble);
                                    break;
                                }
                            // idiv by zero throws the interpreter's ArithmeticException, which the
                            // handler search below can route to a Java catch block.
                            case 108: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    if (valInt == 0) {
                                        throw new v.exceptions.ArithmeticException();
                                    }
                                    pushInteger(i1 / valInt);
                                    break;
                                }
                            case 109: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 / valLong);
                                    break;
                                }
                            case 110: {
                                    valFloat = popFloatValue();
                                    float i1 = popFloatValue();
                                    pushFloat(i1 / valFloat);
                                    break;
                                }
                            case 111: {
                                    valDouble = popDoubleValue();
                                    double i1 = popDoubleValue();
                                    pushDouble(i1 / valDouble);
                                    break;
                                }
                            // irem and lrem use the C# remainder operator, whose sign follows the
                            // dividend as in Java: -7 % 3 gives -1.
                            case 112: {
                                    valInt = popInteger();
                                    int i1 = popInteger();
                                    pushInteger(i1 % valInt);
                                    break;
                                }
                            case 113: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 % valLong);
                                    break;
                                }
                            case 116: {
                                    Int32 val = popInteger();
                                    pushInteger(-val);
                                    break;
                                }
                            // For the shift cases the shift count is popped first as an int; C#
                            // masks it to five bits for int and six bits for long, so 1 << 33 on
                            // an int gives 2.
                            case 120: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 << valInt);
                                    break;
                                }
                            case 121: {
                                    valInt = popInteger();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 << valInt);
                                    break;
                                }
                            case 122: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 >> valInt);
                                    break;
                                }
                            case 123: {
                                    valInt = popInteger();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 >> valInt);
                                    break;
                                }
                            case 126: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 & valInt);
                                    break;
                                }
                            case 127: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 & valLong);
                                    break;
                                }
                            case 128: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 | valInt);
                                    break;
                                }
                            case 129: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 | valLong);
                                    break;
                                }
                            case 130: {
                                    valInt = popInteger();
                                    Int32 i1 = popInteger();
                                    pushInteger(i1 ^ valInt);
                                    break;
                                }
                            case 131: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    pushLong(i64 ^ valLong);
                                    break;
                                }
                            // iinc adds the instruction's constant to the local slot, which must
                            // hold a boxed int: a local of 5 with increment -1 becomes 4.
                            case 132: {
                                    int increment = ( (g.IINC)instruction ).Increment;
                                    int index = ( (g.IINC)instruction ).Index;
                                    increment += (int)locals[index];
                                    locals[index] = increment;
                                    break;
                                }
                            // The conversion cases pop the value in its source type and push it in
                            // the target type, relying on C# casts.
                            case 133: {
                                    long val = popInteger();
                                    pushLong(val);
                                    break;
                                }
                            case 134: {
                                    float val = popInteger();
                                    pushFloat(val);
                                    break;
                                }
                            case 135: {
                                    double val = popInteger();
                                    pushDouble(val);
                                    break;
                                }
                            case 136: {
                                    int val = (int)popLongValue();
                                    pushInteger(val);
                                    break;
                                }
                            case 137: {
                                    float val = (int)popLongValue();
                                    pushFloat(val);
                                    break;
                                }
                            case 138: {
                                    Double val = (int)popLongValue();
                                    pushDouble(val);
                                    break;
                                }
                            case 139: {
                                    Int32 val = (int)popFloatValue();
                                    pushInteger(val);
                                    break;
                                }
                            case 140: {
                                    Int64 val = (long)popFloatValue();
                                    pushLong(val);
                                    break;
                                }
                            case 141: {
                                    Double val = popFloatValue();
                                    pushDouble(val);
                                    break;
                                }
                            case 142: {
                                    Int32 val = (int)popDoubleValue();
                                    pushInteger(val);
                                    break;
                                }
                            case 143: {
                                    Int64 val = (long)popDoubleValue();
                                    pushLong(val);
                                    break;
                                }
                            case 144: {
                                    float val = (float)popDoubleValue();
                                    pushFloat(val);
                                    break;
                                }
                            // i2b narrows to a signed byte, so 200 becomes -56 in an unchecked
                            // context.
                            case 145: {
                                    int val = popInteger();
                                    pushByte((SByte)val);
                                    break;
                                }
                            case 146: {
                                    valInt = popInteger();
                                    pushCharacter(valInt);
                                    break;
                                }
                            case 147: {
                                    valInt = popInteger();
                                    pushShort((Int16)valInt);
                                    break;
                                }
                            // lcmp pushes 1, -1 or 0 as the lower value is greater than, less than
                            // or equal to the top value: 5 below 3 gives 1.
                            case 148: {
                                    valLong = popLongValue();
                                    Int64 i64 = popLongValue();
                                    if (i64 > valLong) {
                                        pushInteger(1);
                                    } else if (i64 < valLong) {
                                        pushInteger(-1);
                                    } else {
                                        pushInteger(0);
                                    }
                                    break;
                                }
                            // ifeq to ifle compare one popped int with zero; a true test jumps to
                            // the branch target, and otherwise i already names the next
                            // instruction.
                            case 153:
                            case 154:
                            case 155:
                            case 156:
                            case 157:
                            case 158: {
                                    valInt = popInteger();
                                    Int16 opcode = instruction.getTag();
                                    switch (opcode) {
                                        case 153: {
                                                valBool = ( valInt == 0 );
                                                break;
                                            }
                                        case 154: {
                                                valBool = valInt != 0;
                                                break;
                                            }
                                        case 155: {
                                                valBool = valInt < 0;
                                                break;
                                            }
                                        case 156: {
                                                valBool = valInt >= 0;
                                                break;
                                            }
                                        case 157: {
                                                valBool = valInt > 0;
                                                break;
                                            }
                                        case 158: {
                                                valBool = valInt <= 0;
                                                break;
                                            }
                                    }
                                    if (valBool) {
                                        i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    }
                                    break;
                                }
                            // if_icmpeq to if_icmple compare the lower value i1 with the top
                            // value: pushing 3 then 7 and running if_icmplt branches, since 3 < 7.
                            case 159:
                            case 160:
                            case 161:
                            case 162:
                            case 163:
                            case 164: {
                                    valInt = popInteger();
                                    int i1 = popInteger();
                                    Int16 opcode = instruction.getTag();
                                    switch (opcode) {
                                        case 159: {
                                                valBool = ( i1 == valInt );
                                                break;
                                            }
                                        case 160: {
                                                valBool = !( i1 == valInt );
                                                break;
                                            }
                                        case 161: {
                                                valBool = i1 < valInt;
                                                break;
                                            }
                                        case 162: {
                                                valBool = i1 >= valInt;
                                                break;
                                            }
                                        case 163: {
                                                valBool = i1 > valInt;
                                                break;
                                            }
                                        case 164: {
                                                valBool = i1 <= valInt;
                                                break;
                                            }
                                    }
                                    if (valBool) {
                                        i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    }
                                    break;
                                }
                            // if_acmpeq unwraps ClassInstances to their base objects and compares
                            // with Equals, so two equal strings count as the same; two nulls
                            // branch and a single null does not.
                            case 165: {
                                    Object val2 = stack[--stackPointer];
                                    Object val1 = stack[--stackPointer];
                                    if (val2 is ClassInstance) {
                                        val2 = ( (ClassInstance)val2 ).base_Renamed;
                                    }
                                    if (val1 is ClassInstance) {
                                        val1 = ( (ClassInstance)val1 ).base_Renamed;
                                    }
                                    if (val2 == null || val1 == null) {
                                        if (val2 == null && val1 == null) {
                                            i = takeBranch((g.BranchInstruction)instruction, instructs);
                                        }
                                    } else if (val2.Equals(val1)) {
                                        i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    }
                                    break;
                                }
                            // if_acmpne branches when exactly one side is null, or when both are
                            // non-null and Equals is false.
                            case 166: {
                                    Object val2 = stack[--stackPointer];
                                    Object val1 = stack[--stackPointer];
                                    if (( val2 is ClassInstance )) {
                                        val2 = ( (ClassInstance)val2 ).base_Renamed;
                                    }
                                    if (val1 is ClassInstance) {
                                        val1 = ( (ClassInstance)val1 ).base_Renamed;
                                    }
                                    if (val2 == null || val1 == null) {
                                        if (val2 != null || val1 != null) {
                                            i = takeBranch((g.BranchInstruction)instruction, instructs);
                                        }
                                    } else if (!val2.Equals(val1)) {
                                        i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    }
                                    break;
                                }
                            // goto always jumps to its target's instruction index.
                            case 167: {
                                    i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    break;
                                }
                            // JSR pushes the index of the next instruction as its return address;
                            // RET goes back to the one its local holds (finally blocks as older
                            // compilers, Janino among them, write them).
                            case 168:
                            case 201: {
                                    stack[stackPointer++] = i;
                                    i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    break;
                                }
                            // ret jumps to the instruction index that jsr pushed and the handler
                            // code then stored in this local.
                            case 169: {
                                    i = (int)locals[( (g.RET)instruction ).Index];
                                    break;
                                }
                            // tableswitch searches the instruction's Matchs list for the popped
                            // value and jumps to the target of the same position, or to the
                            // default target when nothing matches.
                            case 170: {
                                    g.TABLESWITCH ts = (g.TABLESWITCH)instruction;
                                    switchValue = popInteger();
                                    int[] matches = ts.Matchs;
                                    valBool = false;
                                    for ( int si = 0 ; si < matches.Length ; si++ ) {
                                        if (matches[si] == switchValue) {
                                            i = getInstructionIndex(ts.Targets[si], instructs);
                                            valBool = true;
                                            break;
                                        }
                                    }
                                    if (!valBool) {
                                        i = getInstructionIndex(ts.getTarget(), instructs);
                                    }
                                    break;
                                }
                            case 171: {
                                    i = op_lookupSwitch(i, (g.LOOKUPSWITCH)instruction, instructs);
                                    break;
                                }
                            // The return cases leave the loop at once with the popped value boxed
                            // in the type of the instruction; whatever remains on this frame's
                            // stack is abandoned.
                            case 172: {
                                    retVal = (int)popInteger();
                                    return retVal;
                                }
                            case 173: {
                                    retVal = (Int64)popLongValue();
                                    return retVal;
                                }
                            case 174: {
                                    retVal = (float)popFloatValue();
                                    return retVal;
                                }
                            case 175: {
                                    retVal = (double)popDoubleValue();
                                    return retVal;
                                }
                            case 176: {
                                    retVal = popObject();
                                    return retVal;
                                }
                            // return of a void method gives null to the caller.
                            case 177: {
                                    return null;
                                }
                            case 178: {
                                    op_GetStaticField((g.FieldInstruction)instruction);
                                    break;
                                }
                            case 179: {
                                    op_PutStaticField((g.FieldInstruction)instruction);
                                    break;
                                }
                            case 180: {
                                    op_GetField((g.FieldInstruction)instruction);
                                    break;
                                }
                            case 181: {
                                    op_PutField((g.FieldInstruction)instruction);
                                    break;
                                }
                            // invokevirtual and invokeinterface record the call instruction's own
                            // position (i - 1) so a paused debugger shows the call site.
                            case 182:
                            case 185: {
                                    g.FieldOrMethod invVirtual = (g.FieldOrMethod)instruction;
                                    invokePC = ( gpcPC + i - 1 );
                                    invoke_virtual(invVirtual, null);
                                    break;
                                }
                            // invokespecial first tries the constructor paths of op_InvokeSpecial;
                            // any other method it reports as not found and runs as a virtual call.
                            case 183: {
                                    invokePC = ( gpcPC + i - 1 );
                                    debugger.callingInto();
                                    bool found = op_InvokeSpecial(instance, (g.FieldOrMethod)instruction);
                                    debugger.returningFrom();
                                    if (!found) {
                                        g.FieldOrMethod invVirtual = (g.FieldOrMethod)instruction;
                                        invokePC = ( gpcPC + i - 1 );
                                        invoke_virtual(invVirtual, null);
                                    }
                                    break;
                                }
                            case 184: {
                                    invoke_static((g.FieldOrMethod)instruction, instance);
                                    break;
                                }
                            // new pushes the dotted class name as a placeholder, which the later
                            // constructor call replaces: "Lfoo/Bar;" loses its 'L' and ';' and
                            // becomes "foo.Bar". StringBuffer and StringBuilder instead get a
                            // StringBuilder at once.
                            case 187: {
                                    g.NEW newObj = (g.NEW)instruction;
                                    String type = newObj.getType(cgen).Signature;
                                    type = type.Substring(1, ( type.Length - 1 - 1 ));
                                    type = type.Replace('/', '.');
                                    if (type.Equals("java.lang.StringBuffer") || type.Equals("java.lang.StringBuilder")) {
                                        stack[stackPointer++] = (new System.Text.StringBuilder());
                                    } else {
                                        stack[stackPointer++] = type;
                                    }
                                    break;
                                }
                            case 188: {
                                    op_newArray((g.NEWARRAY)instruction);
                                    break;
                                }
                            case 189: {
                                    op_anewArray((g.ANEWARRAY)instruction);
                                    break;
                                }
                            case 190: {
                                    op_arraylength();
                                    break;
                                }
                            // A handler holds the exception it caught (see below); throwing that
                            // again, as a finally block does, passes it on as it is.
                            case 191: {
                                    Object thrown = stack[--stackPointer];
                                    if (thrown is v.exceptions.LornedexException) {
                                        throw (v.exceptions.LornedexException)thrown;
                                    }
                                    // Any other thrown value must be a ClassInstance;
                                    // ThrownException carries it to the handler search.
                                    throw new v.exceptions.ThrownException((ClassInstance)thrown);
                                }
                            // checkcast leaves the reference on the stack without checking its
                            // type.
                            case 192: {
                                    break;
                                }
                            // INSTANCEOF expects a LornedexException on the stack. It compares that
                            // exception's Java class name with the constant-pool class name and
                            // pushes 1 or 0.
                            case 193: {
                                    g.INSTANCEOF inst = (g.INSTANCEOF)instruction;
                                    String classType = cgen.ConstantPool.getConstantString(inst.getIndex(), 7);
                                    LornedexException castException = (LornedexException)stack[--stackPointer];
                                    String javaCastType = castException.getJavaException();
                                    bool result = classType.Equals(javaCastType);
                                    if (result) {
                                        pushInteger(1);
                                    } else {
                                        pushInteger(0);
                                    }
                                    break;
                                }
                            // multianewarray is handled by op_multiNewArray.
                            case 197: {
                                    op_multiNewArray((g.MULTIANEWARRAY)instruction);
                                    break;
                                }
                            // ifnull and ifnonnull pop a reference and branch on whether it is
                            // null.
                            case 198: {
                                    Object objLocal = popObject();
                                    if (objLocal == null) {
                                        i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    }
                                    break;
                                }
                            case 199: {
                                    Object objLocal = popObject();
                                    if (objLocal != null) {
                                        i = takeBranch((g.BranchInstruction)instruction, instructs);
                                    }
                                    break;
                                }
                            // The instruction's text is added to the message; the outer catch then
                            // wraps this exception too.
                            default: {
                                    throw new System.Exception("Unsupport JVM Instruction" + instruction.ToString());
                                }
                        }
                    } catch (v.exceptions.LornedexException ex) {
                        bool handled = false;
                        c.CodeException[] exceptions = method.Code.ExceptionTable;
                        // pcMap turns the instruction index of the faulting instruction (i - 1)
                        // into its bytecode offset, which is what the exception table ranges use.
                        // Both ends of a range count as covered. The first covering entry in table
                        // order whose catch type takes the exception is taken; a finally entry
                        // (catch type 0, no name) takes any.
                        int pc = pcMap[i - 1];
                        for ( int j = 0 ; j < exceptions.Length ; j++ ) {
                            c.CodeException handler = exceptions[j];
                            if (pc >= handler.StartPC && pc <= handler.EndPC) {
                                String exceptionName = cgen.ConstantPool.getConstantString(handler.CatchType, 7);
                                // A null name means a finally entry, which takes any exception; a
                                // named catch type is tested with isCaughtBy.
                                if (exceptionName != null && !isCaughtBy(ex, exceptionName)) {
                                    continue;
                                }
                                // The exception object is pushed for the handler's first
                                // instruction, which normally stores it into a local.
                                stack[stackPointer++] = ex;
                                i = getMappedPC(instructs, handler.HandlerPC);
                                handled = true;
                                break;
                            }
                        }
                        if (!handled) {
                            // With no covering handler the exception leaves this frame, and the
                            // outer catch passes it unchanged to the caller's handler search.
                            throw ex;
                        }
                    }
                }
            } catch (System.Exception iex) {
                // Interpreter exceptions pass through unchanged. Any other exception is wrapped,
                // so only LornedexException reaches a Java handler in a caller.
                if (iex is v.exceptions.LornedexException) {
                    throw iex;
                }
                throw new System.Exception("Unexpected Runtime Exception " + iex.ToString());
            }
            return retVal;
        }
        /// <summary>
        /// Whether a catch clause of catchType takes the exception: its class or a superclass,
        /// walked through the sketch's classes and then the .NET classes that stand for Java's. A
        /// Throwable or an Exception takes any, and a RuntimeException also those the JVM raises
        /// itself (ArithmeticException, IndexOutOfBoundsException).
        /// </summary>
        private bool isCaughtBy(v.exceptions.LornedexException ex, String catchType) {
            // Catch types arrive with slashes and are compared as dotted names.
            String wanted = catchType.Replace('/', '.');
            if (wanted.Equals("java.lang.Throwable") || wanted.Equals("java.lang.Exception") || ( wanted.Equals("java.lang.RuntimeException") && !( ex is v.exceptions.ThrownException ) )) {
                return true;
            }
            // Walks from the exception's own class upward: a class the runner defines supplies its
            // SuperclassName, otherwise the .NET type's base type name is used, until a name
            // equals the wanted one or the chain ends in null.
            String name = ex.getJavaException().Replace('/', '.');
            // For example, an exception class app.MyError whose definition names
            // java.lang.RuntimeException as its superclass matches a catch of
            // java/lang/RuntimeException on the second step, even though a ThrownException gets no
            // shortcut above.
            while (name != null && !name.Equals(wanted)) {
                c.JavaClass def = runner.getClassDef(name);
                Type type = def == null ? Type.GetType(name) : null;
                name = def != null ? def.SuperclassName : ( type != null && type.BaseType != null ? type.BaseType.FullName : null );
            }
            return name != null;
        }
        /// <summary>
        /// Pops one entry per parameter type from the last down, coercing char parameters with
        /// popChar and bool parameters with popBoolean, so an int 65 passed as a char becomes 'A';
        /// other entries are taken unchanged.
        /// </summary>
        private Object[] popParameters(Type[] invParams) {
            int length = invParams.Length;
            Object[] instParams = new Object[length];
            for (int i = length - 1; i >= 0; i -- ) {
                Type type = invParams[i];
                if (type == typeof(char)) {
                    instParams[i] = popChar();
                } else if (type == typeof(bool)) {
                    instParams[i] = popBoolean();
                } else {
                    instParams[i] = stack[--stackPointer];
                }
            }
            return instParams;
        }
        /// <summary>
        /// Pushes the constant at index by the kind named in sig; each getConstant call also passes
        /// the JVM constant-pool tag expected at that index. Any other sig character pushes
        /// nothing.
        /// </summary>
        private void op_LoadResource(int index, char sig) {
            switch (sig) {
                case 'D': {
                        double val = ( (c.ConstantDouble)method.ConstantPool.getConstant(index, 6) ).Bytes;
                        pushDouble(val);
                        break;
                    }
                case 'F': {
                        float val = ( (c.ConstantFloat)method.ConstantPool.getConstant(index, 4) ).Bytes;
                        pushFloat(val);
                        break;
                    }
                case 'I': {
                        int val = ( (c.ConstantInteger)method.ConstantPool.getConstant(index, 3) ).Bytes;
                        pushInteger(val);
                        break;
                    }
                case 'J': {
                        long val = ( (c.ConstantLong)method.ConstantPool.getConstant(index, 5) ).Bytes;
                        pushLong(val);
                        break;
                    }
                // An 'L' constant is read as a string constant and pushed as a .NET string.
                case 'L': {
                        string val = method.ConstantPool.getConstantString(index, 8);
                        stack[stackPointer++] = val;
                        break;
                    }
            }
        }
        /// <summary>
        /// getfield pops the object reference; on a TargetIO it selects the field name as
        /// RegisterBit and pushes the same TargetIO back, so later reads and writes act on that
        /// bit; otherwise it pushes the ClassInstance's field value.
        /// </summary>
        private void op_GetField(g.FieldInstruction fld) {
            Object param = stack[--stackPointer];
            String sig = fld.getSignature(cgen);
            String fieldName = fld.getFieldName(cgen);
            if (param is TargetIO) {
                TargetIO io = (TargetIO)param;
                io.RegisterBit = fieldName;
                stack[stackPointer++] = param;
            } else {
                ClassInstance instance = (ClassInstance)param;
                Object result = instance.getField(fieldName);
                stack[stackPointer++] = result;
            }
        }
        /// <summary>
        /// putfield pops the value and then the object reference; a TargetIO value is replaced by
        /// its Value before storing.
        /// </summary>
        private void op_PutField(g.FieldInstruction putfld) {
            String fieldName = putfld.getFieldName(cgen);
            Object value = stack[--stackPointer];
            if (value is TargetIO) {
                value = ( (TargetIO)value ).Value;
            }
            Object objectRef = stack[--stackPointer];
            if (objectRef is TargetIO) {
                // The register bit is selected before Value is assigned, so the write reaches the
                // field named by this instruction.
                TargetIO targetIO = (TargetIO)objectRef;
                targetIO.RegisterBit = fieldName;
                targetIO.Value = value;
            } else {
                ClassInstance instance = (ClassInstance)objectRef;
                instance.putField(fieldName, value);
            }
        }
        /// <summary>
        /// getstatic has three paths: the PIC18 register class yields a new TargetIO for the named
        /// field on each access, Class-typed fields yield RPC objects, and all other fields come
        /// from the runner's static store under the key "class.field".
        /// </summary>
        private void op_GetStaticField(g.FieldInstruction fld) {
            String className = fld.getClassName(cgen);
            String fieldName = fld.getFieldName(cgen);
            String sig = fld.getSignature(cgen);
            object val = null;
            if (className.Equals("lornedex.target.microchip.pic18.PIC18")) {
                val = new TargetIO(runner.Target, fieldName);
            } else if (sig.Equals("Ljava/lang/Class;")) {
                // A "class$lornedex$compatibility..." field is resolved through the runnable's
                // GetRPC and wrapped in a ClassInstance when found; every other Class-typed field
                // yields the ArduRPC static object.
                if (fieldName.StartsWith("class$lornedex$compatibility")) {
                    val = runner._lornedexRunnable.GetRPC(fieldName);
                    if (val != null) {
                        val = new ClassInstance(val, null, runner);
                    }
                } else {
                    val = runner.getStaticField("lornedex.compatibility.arduino.ArduRPC");
                }
            } else {
                val = runner.getStaticField(className + "." + fieldName);
                // A TargetIO stored in an int field is read through its Value; in any other field
                // the TargetIO itself is pushed.
                if (val is TargetIO) {
                    if (sig.Equals("I")) {
                        stack[stackPointer++] = ( (TargetIO)val ).Value;
                        return;
                    }
                }
            }
            stack[stackPointer++] = val;
        }
        /// <summary>
        /// putstatic stores the popped value in the runner's static store under the key
        /// "class.field", the same key getstatic reads.
        /// </summary>
        private void op_PutStaticField(g.FieldInstruction fld) {
            String className = fld.getClassName(cgen);
            String fieldName = fld.getFieldName(cgen);
            Object val = stack[--stackPointer];
            runner.putStaticField(className + "." + fieldName, val);
        }
        /// <summary>
        /// Searches the match values in order and returns the matching target's instruction index;
        /// with no match and no default target, pc, which already names the next instruction, is
        /// returned so execution falls through.
        /// </summary>
        private int op_lookupSwitch(int pc, g.LOOKUPSWITCH lookup, g.InstructionHandle[] instructs) {
            int val = popInteger();
            int[] matches = lookup.Matchs;
            g.InstructionHandle[] targets = lookup.Targets;
            for ( int i = 0 ; i < matches.Length ; i++ ) {
                if (matches[i] == val) {
                    return getInstructionIndex(targets[i], instructs);
                }
            }
            g.InstructionHandle target = lookup.getTarget();
            if (target != null) {
                return getInstructionIndex(target, instructs);
            } else {
                return pc;
            }
        }
        /// <summary>
        /// object[] also matches String[] and every jagged array by array covariance; an array of a
        /// type not listed, such as short[], pushes nothing.
        /// </summary>
        private void op_arraylength() {
            Object obj = popObject();
            if (obj is object[] value) {
                pushInteger(value.Length);
            } else if (obj is int[] value1) {
                pushInteger(value1.Length);
            } else if (obj is long[] value2) {
                pushInteger(value2.Length);
            } else if (obj is float[] value3) {
                pushInteger(value3.Length);
            } else if (obj is double[] value4) {
                pushInteger(value4.Length);
            } else if (obj is char[] value5) {
                pushInteger(value5.Length);
            } else if (obj is byte[] value6) {
                pushInteger(value6.Length);
            } else if (obj is bool[] value7) {
                pushInteger(value7.Length);
            }
        }
        /// <summary>
        /// Pops the length and allocates the primitive array named by the JVM newarray type code: 4
        /// boolean, 5 char, 6 float, 7 double, 8 byte, 9 short, 10 int and 11 long. A code with no
        /// case pushes null.
        /// </summary>
        private void op_newArray(g.NEWARRAY newArray) {
            int length = popInteger();
            Object newObj = null;
            SByte typecode = newArray.Typecode;
            switch (typecode) {
                case 4: {
                        newObj = new bool[length];
                        break;
                    }
                case 5: {
                        newObj = new char[length];
                        break;
                    }
                case 6: {
                        newObj = new float[length];
                        break;
                    }
                case 7: {
                        newObj = new double[length];
                        break;
                    }
                case 8: {
                        newObj = new byte[length];
                        break;
                    }
                case 9: {
                        newObj = new short[length];
                        break;
                    }
                case 10: {
                        newObj = new int[length];
                        break;
                    }
                case 11: {
                        newObj = new long[length];
                        break;
                    }
                case 14: {
                        newObj = new Object[length];
                        break;
                    }
            }
            stack[stackPointer++] = newObj;
        }
        /// <summary>
        /// Pops the length; minfo is the element type signature, so class elements give a String[]
        /// or an Object[] and an array element such as "[I" gives a jagged int[length][] whose rows
        /// start null.
        /// </summary>
        private void op_anewArray(g.ANEWARRAY newArray) {
            String minfo = newArray.getType(cgen).Signature;
            int length = popInteger();
            if (minfo[0] == 'L') {
                if (minfo.Equals("Ljava/lang/String;")) {
                    stack[stackPointer++] = new String[length];
                } else {
                    stack[stackPointer++] = new Object[length];
                }
            } else {
                switch (minfo[1]) {
                    case 'B': {
                            stack[stackPointer++] = new byte[length][];
                            break;
                        }
                    case 'C': {
                            stack[stackPointer++] = new char[length][];
                            break;
                        }
                    case 'D': {
                            stack[stackPointer++] = new double[length][];
                            break;
                        }
                    case 'F': {
                            stack[stackPointer++] = new float[length][];
                            break;
                        }
                    case 'I': {
                            stack[stackPointer++] = new int[length][];
                            break;
                        }
                    case 'J': {
                            stack[stackPointer++] = new long[length][];
                            break;
                        }
                    case 'S': {
                            stack[stackPointer++] = new short[length][];
                            break;
                        }
                    case 'Z': {
                            stack[stackPointer++] = new bool[length][];
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// aaload pops the index and then the array; the jagged types are tested before String[]
        /// and Object[], and an array of none of these types pushes nothing.
        /// </summary>
        private void op_aaload(g.AALOAD instruct) {
            int idx = popInteger();
            Object array = stack[--stackPointer];
            try {
                if (array is int[][] value) {
                    stack[stackPointer++] = value[idx];
                } else if (array is byte[][] value1) {
                    stack[stackPointer++] = value1[idx];
                } else if (array is char[][] value2) {
                    stack[stackPointer++] = value2[idx];
                } else if (array is long[][] value3) {
                    stack[stackPointer++] = value3[idx];
                } else if (array is float[][] value4) {
                    stack[stackPointer++] = value4[idx];
                } else if (array is double[][] value5) {
                    stack[stackPointer++] = value5[idx];
                } else if (array is String[] system) {
                    stack[stackPointer++] = system[idx];
                } else if (array is Object[] value6) {
                    stack[stackPointer++] = value6[idx];
                }
            } catch (System.IndexOutOfRangeException) {
                throw new v.exceptions.IndexOutOfRangeException();
            }
        }
        /// <summary>
        /// aastore pops the value, the index and then the array; the value is cast to the row or
        /// element type of the array, so a row of the wrong kind throws InvalidCastException.
        /// </summary>
        private void op_aastore(g.AASTORE instruct) {
            Object value = stack[--stackPointer];
            int index = popInteger();
            Object array = stack[--stackPointer];
            try {
                if (array is int[][] value1) {
                    value1[index] = (int[])value;
                } else if (array is byte[][] value2) {
                    value2[index] = (byte[])value;
                } else if (array is char[][] value3) {
                    value3[index] = (char[])value;
                } else if (array is long[][] value4) {
                    value4[index] = (long[])value;
                } else if (array is float[][] value5) {
                    value5[index] = (float[])value;
                } else if (array is double[][] value6) {
                    value6[index] = (double[])value;
                } else if (array is String[] value7) {
                    value7[index] = (String)value;
                } else if (array is Object[] value8) {
                    value8[index] = value;
                }
            } catch (System.IndexOutOfRangeException) {
                throw new v.exceptions.IndexOutOfRangeException();
            }
        }
        /// <summary>
        /// Only two dimensions are built; the inner length is popped first, so new int[3][4] has 3
        /// then 4 on the stack and produces 3 rows of 4. typeName[2] is the element character after
        /// "[[".
        /// </summary>
        private void op_multiNewArray(g.MULTIANEWARRAY multi) {
            g.Type type = multi.getType(cgen);
            String typeName = type.Signature;
            int dims = multi.Dimensions;
            if (dims == 2) {
                int val1 = popInteger();
                int val2 = popInteger();
                switch (typeName[2]) {
                    case 'B': {
                            byte[][] newArrayB = new byte[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayB[i] = new byte[val1];
                            }
                            stack[stackPointer++] = newArrayB;
                            break;
                        }
                    case 'C': {
                            char[][] newArrayC = new char[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayC[i] = new char[val1];
                            }
                            stack[stackPointer++] = newArrayC;
                            break;
                        }
                    case 'D': {
                            double[][] newArrayD = new double[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayD[i] = new double[val1];
                            }
                            stack[stackPointer++] = newArrayD;
                            break;
                        }
                    case 'F': {
                            float[][] newArrayF = new float[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayF[i] = new float[val1];
                            }
                            stack[stackPointer++] = newArrayF;
                            break;
                        }
                    case 'I': {
                            int[][] newArrayI = new int[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayI[i] = new int[val1];
                            }
                            stack[stackPointer++] = newArrayI;
                            break;
                        }
                    case 'J': {
                            long[][] newArrayL = new long[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayL[i] = new long[val1];
                            }
                            stack[stackPointer++] = newArrayL;
                            break;
                        }
                    case 'S': {
                            short[][] newArrayB = new short[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayB[i] = new short[val1];
                            }
                            stack[stackPointer++] = newArrayB;
                            break;
                        }
                    case 'Z': {
                            bool[][] newArrayZ = new bool[val2][];
                            for ( int i = 0 ; i < val2 ; i++ ) {
                                newArrayZ[i] = new bool[val1];
                            }
                            stack[stackPointer++] = newArrayZ;
                            break;
                        }
                    case 'L': {
                            if (typeName.Equals("[[Ljava/lang/String;")) {
                                String[][] newArrayLString = new String[val2][];
                                for ( int i = 0 ; i < val2 ; i++ ) {
                                    newArrayLString[i] = new String[val1];
                                }
                                stack[stackPointer++] = newArrayLString;
                            } else {
                                Object[][] newArrayL = new Object[val2][];
                                for ( int i = 0 ; i < val2 ; i++ ) {
                                    newArrayL[i] = new Object[val1];
                                }
                                stack[stackPointer++] = newArrayL;
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Handles invokespecial of constructors, returning true; for any other method it returns
        /// false so the caller runs it as a virtual call. Constructors of classes the runner
        /// defines run in a new frame, and the others are simulated or created through reflection.
        /// </summary>
        private bool op_InvokeSpecial(ClassInstance instance, g.FieldOrMethod instruct) {
            g.FieldOrMethod invSpecial = instruct;
            String className = invSpecial.getClassName(cgen);
            String methodName = invSpecial.getName(cgen);
            String signature = invSpecial.getSignature(cgen);
            if (methodName.Equals("<init>")) {
                c.JavaClass cd = runner.getClassDef(className);
                if (cd == null) {
                    // For the ArduRPC nested types the top entry is kept and the three entries
                    // beneath it are dropped, so only the constructor argument stays where the new
                    // object belongs.
                    if (className.StartsWith("lornedex.compatibility.arduino.ArduRPC$")) {
                        Object peekParam = popObject();
                        popObject();
                        popObject();
                        popObject();
                        PushObject(peekParam);
                        return true;
                    }
                    // These board and activity constructors do nothing and leave their placeholder
                    // entries on the stack.
                    if (className.Equals("lornedex.compatibility.arduino.Arduino") || className.Equals("lornedex.droidino.Droidino")) {
                        return true;
                    }
                    if (className.Equals("solvaria.alriTor.boards.BelnonorDUO")) {
                        return true;
                    }
                    if (className.Equals("solvaria.alriTor.boards.SpitFire")) {
                        return true;
                    }
                    if (className.Equals("lornedex.board.BoogieBoard")) {
                        return true;
                    }
                    if (className.Equals("welvinex.WelviNexActivity")) {
                        return true;
                    }
                    if (className.Equals("lornedex.processing.V18OBoard")) {
                        return true;
                    }
                    if (className.Equals("lornedex.boogie.AzureController")) {
                        return true;
                    }
                    // Base constructors with no argument only drop the receiver entry.
                    if (className.Equals("java.lang.Object") || className.Equals("java.lang.Thread") || className.Equals("solvaria.alriTor.Thread") || className.Equals("solvaria.alriTor.RuntimeException") || className.Equals("java.lang.Exception")) {
                        stackPointer--;
                        return true;
                    }
                    // Wrapper objects are stored as their raw value: for new Integer(5) the stack
                    // holds placeholder, placeholder, 5; the 5 is popped, the top placeholder is
                    // removed, and the remaining one becomes 5.
                    if (className.Equals("java.lang.Integer") || className.Equals("java.lang.Byte") || className.Equals("java.lang.Character") || className.Equals("java.lang.Double") || className.Equals("java.lang.Boolean") || className.Equals("java.lang.Long")) {
                        replaceOnStack(stack[--stackPointer]);
                        return true;
                    }
                    // After new and dup the stack holds builder, builder, and with a string
                    // argument also the string: that string is appended to the lower builder and
                    // popped, then one builder copy is dropped, leaving one builder.
                    if (className.Equals("java.lang.StringBuffer") || className.Equals("java.lang.StringBuilder")) {
                        if (signature.Equals("(Ljava/lang/String;)V")) {
                            if (( stack[stackPointer - 2] is System.Text.StringBuilder )) {
                                ( (System.Text.StringBuilder)stack[stackPointer - 2] ).Append(stack[stackPointer - 1]);
                                stackPointer--;
                            }
                        }
                        --stackPointer;
                        return true;
                    }
                    if (className.Equals("java.lang.String")) {
                        // The byte array, or the given slice of it, is decoded as UTF-8 and
                        // replaces the "java.lang.String" placeholder.
                        if (signature.Equals("([B)V")) {
                            byte[] bytes = (byte[])stack[--stackPointer];
                            string value = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                            replaceOnStack(value);
                        } else if (signature.Equals("([BII)V")) {
                            int count = (int)stack[--stackPointer];
                            int offset = (int)stack[--stackPointer];
                            byte[] arr = (byte[])stack[--stackPointer];
                            string s = System.Text.Encoding.UTF8.GetString(arr, offset, count);
                            replaceOnStack(s);
                        }
                        return true;
                    }
                    // Any other class is built by reflection: its arguments are popped and
                    // unwrapped, the constructor matching the parameter types is called, and the
                    // new object, wrapped in a ClassInstance, replaces the placeholder.
                    Type t = getObjectType(className);
                    Type[] paramTypes = getParamTypes(signature);
                    Object[] parameters = unwrapClassInstances(popParameters(paramTypes));
                    ConstructorInfo info = t.GetConstructor(paramTypes);
                    Object newInst = info.Invoke(parameters);
                    ClassInstance instance1 = new ClassInstance(newInst, null, runner);
                    replaceOnStack(instance1);
                } else {
                    ClassInstance instance1 = null;
                    c.Method method = null;
                    Type[] paramTypes = getParamTypes(signature);
                    // The receiver sits just below the arguments; a string there is the
                    // placeholder left by new, meaning a new object, while a ClassInstance means a
                    // constructor called on an existing object, such as a super call.
                    bool isNewObject = stack[stackPointer - paramTypes.Length - 1] is string;
                    if (isNewObject) {
                        instance1 = new ClassInstance(instance, cd, runner);
                    } else {
                        instance1 = (ClassInstance)stack[stackPointer - paramTypes.Length - 1];
                    }
                    method = instance1.getMethod(className, methodName, signature);
                    Frame frame = createFrame();
                    // The constructor runs in a new frame chained to this one, and popParameters
                    // removes its arguments from this stack before it starts.
                    frame.invoke(className, method, instance1, popParameters(paramTypes));
                    if (isNewObject) {
                        // After the arguments are popped the top entry is the placeholder copy,
                        // which replaceOnStack removes while it puts the new instance in place of
                        // the remaining copy.
                        replaceOnStack(instance1);
                    }
                }
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// With a string on top it pops that placeholder and replaces each lower entry holding the
        /// same string object (compared by reference, as copies made by dup are) with replaceWith;
        /// with a ClassInstance on top it only sets that instance's NativeSubClass when replaceWith
        /// is a ClassInstance.
        /// </summary>
        private void replaceOnStack(Object replaceWith) {
            if (stack[stackPointer - 1] is string) {
                String key = (String)stack[--stackPointer];
                for ( int ri = 0 ; ri < stackPointer ; ri++ ) {
                    if (stack[ri] == (Object)key) {
                        stack[ri] = replaceWith;
                    }
                }
            } else if (stack[stackPointer - 1] is ClassInstance) {
                if (replaceWith is ClassInstance replaceInst) {
                    ClassInstance existingInst = (ClassInstance)stack[stackPointer - 1];
                    existingInst.NativeSubClass = replaceInst;
                }
            }
        }
        /// <summary>
        /// Replaces each ClassInstance in the array with its base_Renamed object in place and
        /// returns the same array.
        /// </summary>
        private Object[] unwrapClassInstances(Object[] instances) {
            for ( int i = 0 ; i < instances.Length ; i++ ) {
                if (instances[i] is ClassInstance) {
                    instances[i] = ( (ClassInstance)instances[i] ).base_Renamed;
                }
            }
            return instances;
        }
        /// <summary>
        /// baload pops the index and then the array: a byte[] element is pushed as a signed byte
        /// (200 becomes -56), a bool[] element as a bool, and a string's character cast to a signed
        /// byte.
        /// </summary>
        private void VM_BALOAD() {
            int idx = popInteger();
            object obj = stack[--stackPointer];
            System.Type type = obj.GetType();
            if (obj is byte[]) {
                pushByte((SByte)( (byte[])obj )[idx]);
            } else if (obj is bool[]) {
                pushBoolean(( (bool[])obj )[idx]);
            } else if (obj is String) {
                String strObj = (String)obj;
                pushByte((SByte)strObj[idx]);
            }
        }
        /// <summary>
        /// bastore pops the value, the index and then the array; a bool[] stores true for any
        /// nonzero value, and any other array is cast to byte[].
        /// </summary>
        private void VM_BASTORE() {
            SByte value = popByteValue();
            int index = popInteger();
            stackPointer--;
            if (stack[stackPointer] is bool[]) {
                ( (bool[])stack[stackPointer] )[index] = value != 0;
            } else {
                ( (byte[])stack[stackPointer] )[index] = (byte)value;
            }
        }
        /// <summary>
        /// caload accepts only an array whose type equals AlriTorTypeSystem.TypeCharArray, or a
        /// string indexed by character; anything else pushes nothing.
        /// </summary>
        private void VM_CALOAD() {
            int idx = popInteger();
            object obj = stack[--stackPointer];
            System.Type type = obj.GetType();
            if (type == AlriTorTypeSystem.TypeCharArray) {
                pushCharacter(( (char[])obj )[idx]);
            } else if (obj is String) {
                String strObj = (String)obj;
                pushCharacter(strObj[idx]);
            }
        }
        /// <summary>
        /// Lets code outside the interpreter sleep on the simulated clock in the same way as
        /// Thread.sleep, yielding through the debugger on behalf of the thread frame it was given.
        /// </summary>
        public class SleepHandler : com.solvaria.interfaces.ISleepController {
            private JVMRunner _runner;
            private MicroJVMDebugger _debugger;
            private Frame _threadFrame;
            public SleepHandler(JVMRunner runner, MicroJVMDebugger debugger, Frame threadFrame) {
                this._runner = runner;
                this._debugger = debugger;
                this._threadFrame = threadFrame;
            }
            public void Sleep(int sleepMs) {
                // Milliseconds are divided by 1000 and added to the current simulated time, so 500
                // from 10.0 waits until 10.5 or until the simulation stops.
                double pausePoint = _runner.Time.currentTime() + ( ( (double)sleepMs / 1000d ) );
                while (_debugger.simRunning && _runner.Time.currentTime() < pausePoint) {
                    _debugger.ThreadControl(_threadFrame);
                    _debugger.RoundRobin(_runner.Time);
                }
            }
        }
        /// <summary>
        /// Implements the nested listener interfaces with empty methods so getObjectType can find
        /// those interfaces by simple name through GetInterface.
        /// </summary>
        private class TypeMaker : lornedex.android.RemoteObject.OnClickListener, lornedex.android.RemoteObject.OnSeekBarChangeListener {
            public void onClick(lornedex.android.RemoteObject v) {
            }
            public void onProgressChanged(lornedex.android.RemoteObject seekBar, int progress, bool fromUser) {
            }
            public void onStartTrackingTouch(lornedex.android.RemoteObject seekBar) {
            }
            public void onStopTrackingTouch(lornedex.android.RemoteObject seekBar) {
            }
        }
    }
}
