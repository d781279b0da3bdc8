/*
 * Builds Java class files step by step for a COM client, on top of a bytecode library of ClassGen,
 * MethodGen, InstructionList and ConstantPoolGen objects. The client calls newClass first, which
 * also fixes the constant pool that every later pool, field and method call uses. It then runs
 * NewMethod, emits instructions one call per opcode, and ends each method with appendMethod. Every
 * emitting call moves myInstructionHandle to the newly appended instruction, and line numbers and
 * saved handles depend on that. Arrays, branch instructions, handles, fields and variables go back
 * to the client as integer ids held in myObjects, because the client cannot hold the library
 * objects directly.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using Type = com.aldevan.Java.generic.Type;

namespace v
{
#region JClassGen class definition

/// <summary>
/// The Const_ accessors return the constants through instance methods, which a COM client can call,
/// since const and static members are not part of a class's COM interface.
/// </summary>
[ComVisible(true)]
public class JClassGen
{
    /// <summary>
    /// Counts the locals of the method under construction, so it needs NewMethod first and fails
    /// after appendMethod has set myMethod to null.
    /// </summary>
    public virtual int LocalVariableCount
    {
        get
        {
            return myMethod.LocalVariables.Length;
        }
    }

    public virtual int Const_TYPE_VOID()
    {
        return TYPE_VOID;
    }

    public virtual int Const_TYPE_INT()
    {
        return TYPE_INT;
    }

    public virtual int Const_TYPE_DOUBLE()
    {
        return TYPE_DOUBLE;
    }

    public virtual int Const_TYPE_FLOAT()
    {
        return TYPE_FLOAT;
    }

    public virtual int Const_TYPE_BYTE()
    {
        return TYPE_BYTE;
    }

    public virtual int Const_TYPE_CHAR()
    {
        return TYPE_CHAR;
    }

    public virtual int Const_TYPE_LONG()
    {
        return TYPE_LONG;
    }

    public virtual int Const_TYPE_STRING()
    {
        return TYPE_STRING;
    }

    public virtual int Const_TYPE_BOOLEAN()
    {
        return TYPE_BOOLEAN;
    }

    public virtual int Const_TYPE_OBJECT()
    {
        return TYPE_OBJECT;
    }

    public virtual int Const_TYPE_OBJECT_ARRAY()
    {
        return TYPE_OBJECT_ARRAY;
    }

    public virtual int Const_ACC_ABSTRACT()
    {
        return ACC_ABSTRACT;
    }

    public virtual int Const_ACC_FINAL()
    {
        return ACC_FINAL;
    }

    public virtual int Const_ACC_INTERFACE()
    {
        return ACC_INTERFACE;
    }

    public virtual int Const_ACC_NATIVE()
    {
        return ACC_NATIVE;
    }

    public virtual int Const_ACC_PRIVATE()
    {
        return ACC_PRIVATE;
    }

    public virtual int Const_ACC_PROTECTED()
    {
        return ACC_PROTECTED;
    }

    public virtual int Const_ACC_PUBLIC()
    {
        return ACC_PUBLIC;
    }

    public virtual int Const_ACC_SUPER()
    {
        return ACC_SUPER;
    }

    public virtual int Const_ACC_SYNCHRONIZED()
    {
        return ACC_SYNCHRONIZED;
    }

    public virtual int Const_ACC_STATIC()
    {
        return ACC_STATIC;
    }

    public virtual int Const_ACC_TRANSIENT()
    {
        return ACC_TRANSIENT;
    }

    public virtual int Const_ACC_VOLATILE()
    {
        return ACC_VOLATILE;
    }

    // this method put the last instruction at an offset of 'offset' bytes from the current position
    //
    public virtual void shiftLast(int offset)
    {
        // Walks back from the last emitted handle, inserts that handle's instruction in front of
        // the handle reached, and then deletes the original handle. With offset 2 and a list A B C
        // D, the walk reaches B and the list becomes A D B C. Any exception from the delete is
        // discarded, and myInstructionHandle is not reassigned.
        InstructionHandle cur = myInstructionHandle;

        for (int i = 0; i < offset; i++)
            cur = cur.Prev;

        myInstructionList.insert(cur, myInstructionHandle.getInstruction());
        try
        {
            myInstructionList.delete(myInstructionHandle);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Returns a store id rather than the array, so the client fills it through
    /// StringArraySetElement and later passes the id to newClass or NewMethod.
    /// </summary>
    public virtual int StringArrayNew(int size)
    {
        return myObjects.addObject(new string[size]);
    }

    public virtual void StringArraySetElement(int objectId, int elementId, string setMe)
    {
        // A null setMe is stored as an empty string, because a StringBuilder built from null
        // starts empty.
        StringArray(objectId)[elementId] = new StringBuilder(setMe).ToString();
    }

    // returns the array (as a string[]) referenced by objectId
    //
    private string[] StringArray(int objectId)
    {
        return (string[])myObjects.getObject(objectId);
    }

    public virtual int TypeArrayNew(int size)
    {
        return myObjects.addObject(new Type[size]);
    }

    /// <summary>
    /// The class name is used exactly as given, without the L...; stripping that getType applies to
    /// signatures.
    /// </summary>
    public virtual void TypeArraySetObjectType(int objectId, int elementId, string className)
    {
        TypeArray(objectId)[elementId] = new ObjectType(className);
    }

    public virtual void TypeArraySetBasicType(int objectId, int elementId, string signature)
    {
        TypeArray(objectId)[elementId] = getType(signature);
    }

    /// <summary>
    /// The element type comes from getType, so any signature that getType does not recognise leaves
    /// a null element type.
    /// </summary>
    public virtual void TypeArraySetArrayType(int objectId, int elementId, string signature, int arraySize)
    {
        TypeArray(objectId)[elementId] = new ArrayType(getType(signature), arraySize);
    }

    private Type[] TypeArray(int objectId)
    {
        return (Type[])myObjects.getObject(objectId);
    }

    /// <summary>
    /// Ids are never freed on their own, so the client releases each array, handle or branch id
    /// here once it no longer needs it.
    /// </summary>
    public virtual void removeObject(int id)
    {
        myObjects.remove(id);
    }

    /// <summary>
    /// Turns a JVM type descriptor into a library Type. Object descriptors lose their leading L and
    /// trailing semicolon, and slashes become dots: "Ljava/util/List;" becomes "java/util/List" and
    /// then "java.util.List". An empty string fails both prefix tests and then throws
    /// IndexOutOfRangeException at signature[0].
    /// </summary>
    private Type getType(string signature)
    {
        if (signature.StartsWith("L"))
        {
            // String gets the library's shared Type.STRING instead of a new ObjectType.
            if (signature == "Ljava/lang/String;")
            {
                return Type.STRING;
            }
            else
            {
                signature = signature.Substring(1, signature.Length - 2);
                signature = signature.Replace('/', '.');
                return new ObjectType(signature);
            }
        }
        else if (signature.StartsWith("["))
        {
            // Every bracket is removed, so "[[I" and "[I" both reach the switch as "I", and each
            // case passes 1 as the second ArrayType argument whatever the bracket count.
            signature = signature.Replace("[", "");
            switch (signature[0])
            {
                case 'I':
                    // The sbyte element codes come from the integer values of TYPE_BYTE (10) and
                    // TYPE_CHAR (11) and from the literal 4, not from the TYPE_ constant with the
                    // matching name. Any other element letter, including L for object arrays,
                    // returns null.
                    return new ArrayType((sbyte)TYPE_BYTE, 1);
                case 'J':
                    return new ArrayType((sbyte)TYPE_CHAR, 1);
                case 'Z':
                    return new ArrayType((sbyte)4, 1);
                default:
                    return null;
            }
        }
        // Only the first character is examined, so "I" and "Ixyz" both give Type.INT. Letters not
        // listed here give null.
        switch (signature[0])
        {
            case 'B':
                return Type.BYTE;
            case 'C':
                return Type.CHAR;
            case 'D':
                return Type.DOUBLE;
            case 'F':
                return Type.FLOAT;
            case 'I':
                return Type.INT;
            case 'J':
                return Type.LONG;
            case 'V':
                return Type.VOID;
            case 'Z':
                return Type.BOOLEAN;
            default:
                return null;
        }
    }

    /// <summary>
    /// Must run before any method, field or constant-pool call, because it sets myConstantPoolGen,
    /// which all of those use.
    /// </summary>
    public virtual void newClass(string class_name, string super_class_name, string file_name, int access_flags, int interfacesArrayId)
    {
        myClass = new ClassGen(class_name, super_class_name, file_name, access_flags, StringArray(interfacesArrayId));
        myConstantPoolGen = myClass.ConstantPool;
    }

    public virtual void writeClass(string filename)
    {
    }

    public virtual void NewMethod(int accessFlags, string returnSignature, int typeParamsId, int argsParamsId, string methodName, string className)
    {
        // Each method gets a new instruction list, but myInstructionHandle still points into the
        // previous list until the first instruction is emitted.
        myInstructionList = new InstructionList();
        // typeParamsId and argsParamsId are ids from TypeArrayNew and StringArrayNew. The arrays
        // stay in the store after this call.
        myMethod = new MethodGen(accessFlags, getType(returnSignature), TypeArray(typeParamsId), StringArray(argsParamsId), methodName, className, myInstructionList, myConstantPoolGen);
    }

    public virtual void appendMethod()
    {
        // The maximum stack depth is computed from the instructions emitted so far, so all code
        // for the method must be in place before this call.
        myMethod.setMaxStack();
        myMethod.stripAttributes(false);
        myClass.addMethod(myMethod.Method);
        // Clearing myMethod makes every method-dependent call (locals, line numbers,
        // ConstantPoolAddMethodRefForMethod) fail until the next NewMethod.
        myMethod = null;
    }

    public virtual string getNthLocalVariableName(int nth)
    {
        // nth is a position in the LocalVariables array, the same position
        // getLocalVariableNthPosition returns, not a JVM slot number.
        return myMethod.LocalVariables[nth].Name;
    }

    public virtual int getNthLocalVariableIndex(int nth)
    {
        return myMethod.LocalVariables[nth].Index;
    }

    /// <summary>
    /// Linear search with a case-sensitive ordinal comparison. It returns the position of the first
    /// local with that name, or -1 when none matches.
    /// </summary>
    public virtual int getLocalVariableNthPosition(string variableName)
    {
        for (int i = 0; i < myMethod.LocalVariables.Length; i++)
        {
            if (myMethod.LocalVariables[i].Name.Equals(variableName))
                return i;
        }
        return -1;
    }

    public virtual int addParameterAsLocalVariable(int nthParameter)
    {
        // Registers an existing LocalVariableGen so its id works with getLocalVariableIndex just
        // like an id from addLocalVariable.
        return myObjects.addObject(myMethod.LocalVariables[nthParameter]);
    }

    public virtual int addField(string name, string signature, int access_flags)
    {
        // The field is built and added to the class at once, and the store keeps the finished
        // Field, not the FieldGen.
        FieldGen fgen = new FieldGen(access_flags, getType(signature), name, myConstantPoolGen);
        com.aldevan.Java.classfile.Field f = fgen.Field;

        myClass.addField(f);

        return myObjects.addObject(f);
    }

    public virtual int addLocalVariable(string name, string signature)
    {
        // Passes null start and end handles, so the variable is not tied to an instruction range.
        return myObjects.addObject(myMethod.addLocalVariable(name, getType(signature), null, null));
    }

    private LocalVariableGen getLocalVariableGen(int variableId)
    {
        return (LocalVariableGen)myObjects.getObject(variableId);
    }

    public virtual int getLocalVariableIndex(int variableId)
    {
        // Gives the JVM slot number, which is the value ILOAD, ISTORE, ALOAD, ASTORE, LLOAD,
        // LSTORE and IINC expect.
        return getLocalVariableGen(variableId).Index;
    }

    public virtual void setLocalVariableStart(int variableId, int handleId)
    {
    }

    private InstructionHandle getInstructionHandle(int objectId)
    {
        return (InstructionHandle)myObjects.getObject(objectId);
    }

    /// <summary>
    /// Maps integer ids to arrays, handles, branch instructions, fields and local variables for the
    /// COM client. Entries stay until removeObject.
    /// </summary>
    private JObjectStore myObjects = new JObjectStore();

    /// <summary>
    /// Records the last emitted instruction. This is how a branch target is captured: emit the
    /// target instruction, then save its handle here. Each call adds a new id, even for a handle
    /// that is already stored.
    /// </summary>
    public virtual int saveInstructionHandle()
    {
        return myObjects.addObject(myInstructionHandle);
    }

    public virtual int getNextInstructionHandle(int handleId)
    {
        // Stores the handle after a saved one under a new id. It is useful when the target of a
        // branch is the instruction that will follow a known point.
        return myObjects.addObject(getInstructionHandle(handleId).Next);
    }

    /// <summary>
    /// Keeps only the low 16 bits of each code point. 0x10041 becomes 0x0041 'A', and -1 becomes
    /// 0xFFFF.
    /// </summary>
    public virtual int ConstantPoolAddString(int[] unicode)
    {
        char[] t = new char[unicode.Length];
        for (int i = 0; i < unicode.Length; i++)
        {
            t[i] = (char)(unicode[i] & 0xffff);
        }

        // The returned pool index is what LDC expects.
        return myConstantPoolGen.addString(new string(t));
    }

    public virtual int ConstandPoolAddString(string str)
    {
        return myConstantPoolGen.addString(str);
    }

    public virtual int ConstanPoolAddInteger(int i)
    {
        return myConstantPoolGen.addInteger(i);
    }

    /// <summary>
    /// Long and double entries take two pool slots and are loaded with LDC2_W, not LDC.
    /// </summary>
    public virtual int ConstanPoolAddLong(long i)
    {
        return myConstantPoolGen.addLong(i);
    }

    public virtual int ConstanPoolAddFloat(float i)
    {
        return myConstantPoolGen.addFloat(i);
    }

    public virtual int ConstanPoolAddDouble(double i)
    {
        return myConstantPoolGen.addDouble(i);
    }

    public virtual int ConstantPoolAddFieldRef(string class_name, string field_name, string signature)
    {
        return myConstantPoolGen.addFieldref(class_name, field_name, signature);
    }

    public virtual int ConstantPoolAddMethodRefForMethod()
    {
        // Adds a reference to the method now under construction, which lets its own code call it
        // recursively, so myMethod must be set.
        return myConstantPoolGen.addMethodref(myMethod);
    }

    public virtual int ConstantPoolAddMethodref(string class_name, string method_name, string signature)
    {
        return myConstantPoolGen.addMethodref(class_name, method_name, signature);
    }

    public virtual int ConstantPoolAddInterfaceMethodref(string class_name, string method_name, string signature)
    {
        return myConstantPoolGen.addInterfaceMethodref(class_name, method_name, signature);
    }

    public virtual int ConstantPoolAddClass(string class_name)
    {
        return myConstantPoolGen.addClass(class_name);
    }

    /// <summary>
    /// targets and defaultTarget are handle ids, so every target must already be emitted and saved.
    /// The switch is inserted after the insertAfter handle, not at the end of the list, and becomes
    /// the current handle.
    /// </summary>
    public virtual int SWITCH(int[] match, int[] targets, int defaultTarget, int insertAfter)
    {
        InstructionHandle[] ftargets = new InstructionHandle[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            ftargets[i] = getInstructionHandle(targets[i]);
        }

        SWITCH s = new SWITCH(match, ftargets, getInstructionHandle(defaultTarget));
        InstructionHandle handle = getInstructionHandle(insertAfter);
        myInstructionHandle = myInstructionList.append(handle, s);

        // The id refers to the SWITCH instruction itself, not to its handle.
        return myObjects.addObject(s);
    }

    public virtual void NOP()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.NOP);
    }

    public virtual int GOTO()
    {
        // Created with no target so a forward jump can be emitted before its destination exists.
        // The returned id is later passed to setBranchTarget.
        GOTO g = new GOTO(null);
        myInstructionHandle = myInstructionList.append(g);

        return myObjects.addObject(g);
    }

    /// <summary>
    /// gotoId must be an id returned by GOTO or one of the IF methods, and targetId an id from
    /// saveInstructionHandle or getNextInstructionHandle.
    /// </summary>
    public virtual void setBranchTarget(int gotoId, int targetId)
    {
        ((BranchInstruction)myObjects.getObject(gotoId)).setTarget(getInstructionHandle(targetId));
    }

    public virtual int IF_ICMPGT()
    {
        // Like the other IF methods, this one appends a two-operand int comparison with an open
        // target and returns an id for setBranchTarget.
        IF_ICMPGT ret = new IF_ICMPGT(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IF_ICMPGE()
    {
        IF_ICMPGE ret = new IF_ICMPGE(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IF_ICMPLT()
    {
        IF_ICMPLT ret = new IF_ICMPLT(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IF_ICMPLE()
    {
        IF_ICMPLE ret = new IF_ICMPLE(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IF_ICMPEQ()
    {
        IF_ICMPEQ ret = new IF_ICMPEQ(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IF_ICMPNE()
    {
        IF_ICMPNE ret = new IF_ICMPNE(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    /// <summary>
    /// The IFxx forms compare one int against zero. LCMP can be put in front of them to branch on
    /// longs.
    /// </summary>
    public virtual int IFLE()
    {
        IFLE ret = new IFLE(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IFGE()
    {
        IFGE ret = new IFGE(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IFLT()
    {
        IFLT ret = new IFLT(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IFGT()
    {
        IFGT ret = new IFGT(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IFEQ()
    {
        IFEQ ret = new IFEQ(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    public virtual int IFNE()
    {
        IFNE ret = new IFNE(null);
        myInstructionHandle = myInstructionList.append(ret);

        return myObjects.addObject(ret);
    }

    /// <summary>
    /// Shared singleton instructions from InstructionConstants_Fields are appended directly, since
    /// these opcodes have no operands.
    /// </summary>
    public virtual void LCMP()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.LCMP);
    }

    public virtual void I2L()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.I2L);
    }

    public virtual void I2F()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.I2F);
    }

    public virtual void I2D()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.I2D);
    }

    public virtual void L2F()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.L2F);
    }

    public virtual void L2D()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.L2D);
    }

    public virtual void L2I()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.L2I);
    }

    public virtual void F2I()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.F2I);
    }

    public virtual void F2D()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.F2D);
    }

    public virtual void F2L()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.F2L);
    }

    public virtual void D2I()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.D2I);
    }

    public virtual void D2F()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.D2F);
    }

    public virtual void D2L()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.D2L);
    }

    public virtual void IMUL()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IMUL);
    }

    public virtual void DMUL()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.DMUL);
    }

    public virtual void FMUL()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.FMUL);
    }

    public virtual void LMUL()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.LMUL);
    }

    public virtual void IDIV()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IDIV);
    }

    public virtual void LDIV()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.LDIV);
    }

    public virtual void FDIV()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.FDIV);
    }

    public virtual void DDIV()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.DDIV);
    }

    public virtual void IAND()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IAND);
    }

    public virtual void IOR()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IOR);
    }

    public virtual void IXOR()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IXOR);
    }

    public virtual void ISHL()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ISHL);
    }

    public virtual void ISHR()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ISHR);
    }

    public virtual void LSHR()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.LSHR);
    }

    public virtual void IREM()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IREM);
    }

    public virtual void I2C()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.I2C);
    }

    public virtual void INEG()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.INEG);
    }


    /// <summary>
    /// index is a constant-pool index from one of the ConstantPoolAdd methods, not a literal value.
    /// </summary>
    public virtual void LDC(int index)
    {
        myInstructionHandle = myInstructionList.append(new LDC(index));
    }

    public virtual void LDC2_W(int index)
    {
        myInstructionHandle = myInstructionList.append(new LDC2_W(index));
    }

    /// <summary>
    /// index must come from ConstantPoolAddFieldRef. The same holds for GETSTATIC, PUTFIELD and
    /// GETFIELD.
    /// </summary>
    public virtual void PUTSTATIC(int index)
    {
        myInstructionHandle = myInstructionList.append(new PUTSTATIC(index));
    }

    public virtual void GETSTATIC(int index)
    {
        myInstructionHandle = myInstructionList.append(new GETSTATIC(index));
    }

    /// <summary>
    /// index must come from ConstantPoolAddMethodref or ConstantPoolAddMethodRefForMethod.
    /// </summary>
    public virtual void INVOKEVIRTUAL(int index)
    {
        myInstructionHandle = myInstructionList.append(new INVOKEVIRTUAL(index));
    }

    public virtual void INVOKESPECIAL(int index)
    {
        myInstructionHandle = myInstructionList.append(new INVOKESPECIAL(index));
    }

    public virtual void INVOKESTATIC(int index)
    {
        myInstructionHandle = myInstructionList.append(new INVOKESTATIC(index));
    }

    /// <summary>
    /// index must come from ConstantPoolAddInterfaceMethodref. nargs is the argument count that
    /// INVOKEINTERFACE carries as an operand.
    /// </summary>
    public virtual void INVOKEINTERFACE(int index, int nargs)
    {
        myInstructionHandle = myInstructionList.append(new INVOKEINTERFACE(index, nargs));
    }

    public virtual void PUTFIELD(int index)
    {
        myInstructionHandle = myInstructionList.append(new PUTFIELD(index));
    }

    public virtual void GETFIELD(int index)
    {
        myInstructionHandle = myInstructionList.append(new GETFIELD(index));
    }

    /// <summary>
    /// index must come from ConstantPoolAddClass.
    /// </summary>
    public virtual void CREATENEW(int index)
    {
        myInstructionHandle = myInstructionList.append(new NEW(index));
    }

    /// <summary>
    /// Slots 0 to 2 use the shared short forms. Every other slot allocates a new ALOAD with an
    /// explicit index. ILOAD, ASTORE and ISTORE follow the same pattern.
    /// </summary>
    public virtual void ALOAD(int nval)
    {
        switch (nval)
        {
            case 0:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ALOAD_0);
                break;
            case 1:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ALOAD_1);
                break;
            case 2:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ALOAD_2);
                break;
            default:
                myInstructionHandle = myInstructionList.append(new ALOAD(nval));
                break;
        }

    }

    public virtual void ICONST(int nval)
    {
        // Only -1 through 5 have cases. Any other value appends nothing and leaves
        // myInstructionHandle unchanged, so larger constants go through BIPUSH or LDC.
        switch (nval)
        {
            case -1:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_M1);
                break;
            case 0:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_0);
                break;
            case 1:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_1);
                break;
            case 2:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_2);
                break;
            case 3:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_3);
                break;
            case 4:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_4);
                break;
            case 5:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ICONST_5);
                break;
        }
    }

    public virtual void BIPUSH(int nval)
    {
        // The cast keeps only the low byte, so 200 becomes -56 and 300 becomes 44. Values must lie
        // in -128 to 127 to survive the cast.
        myInstructionHandle = myInstructionList.append(new BIPUSH((sbyte)nval));
    }

    public virtual void ACONST_NULL()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ACONST_NULL);
    }

    public virtual void RETURN()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.RETURN);
    }

    public virtual void ARETURN()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ARETURN);
    }

    public virtual void IRETURN()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IRETURN);
    }

    public virtual void IADD()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IADD);
    }

    public virtual void ISUB()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ISUB);
    }

    public virtual void LADD()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.LADD);
    }

    public virtual void LSUB()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.LSUB);
    }

    public virtual void IINC(int variableId, int increment)
    {
        // The first argument goes to IINC as the local slot, so pass the value from
        // getLocalVariableIndex, not a store id.
        myInstructionHandle = myInstructionList.append(new IINC(variableId, increment));
    }

    public virtual void DUP_X1()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.DUP_X1);
    }

    public virtual void DUP()
    {
        myInstructionHandle = myInstructionList.append(new DUP());
    }

    public virtual void ARRAYLENGTH()
    {
        myInstructionHandle = myInstructionList.append(new ARRAYLENGTH());
    }

    public virtual void POP()
    {
        myInstructionHandle = myInstructionList.append(new POP());
    }

    public virtual void POP2()
    {
        myInstructionHandle = myInstructionList.append(new POP2());
    }

    public virtual void SWAP()
    {
        myInstructionHandle = myInstructionList.append(new SWAP());
    }

    public virtual void NEWARRAY(int type)
    {
        // Takes this class's TYPE_ codes and converts them to NEWARRAY's sbyte codes in the same
        // way getType does. Any type other than TYPE_INT, TYPE_LONG or TYPE_BOOLEAN appends
        // nothing.
        switch (type)
        {
            case TYPE_INT:
                myInstructionHandle = myInstructionList.append(new NEWARRAY((sbyte)TYPE_BYTE));
                break;
            case TYPE_LONG:
                myInstructionHandle = myInstructionList.append(new NEWARRAY((sbyte)TYPE_CHAR));
                break;
            case TYPE_BOOLEAN:
                myInstructionHandle = myInstructionList.append(new NEWARRAY((sbyte)4));
                break;
        }
    }

    public virtual void ILOAD(int n)
    {
        switch (n)
        {
            case 0:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ILOAD_0);
                break;
            case 1:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ILOAD_1);
                break;
            case 2:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ILOAD_2);
                break;
            default:
                myInstructionHandle = myInstructionList.append(new ILOAD(n));
                break;
        }
    }

    public virtual void AASTORE()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.AASTORE);
    }

    public virtual void AALOAD()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.AALOAD);
    }

    public virtual void IALOAD()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IALOAD);
    }

    public virtual void IASTORE()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.IASTORE);
    }

    public virtual void DUP_X2()
    {
        myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.DUP_X2);
    }

    public virtual void ASTORE(int n)
    {
        switch (n)
        {
            case 0:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ASTORE_0);
                break;
            case 1:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ASTORE_1);
                break;
            case 2:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ASTORE_2);
                break;
            default:
                myInstructionHandle = myInstructionList.append(new ASTORE(n));
                break;
        }
    }

    public virtual void ISTORE(int n)
    {
        switch (n)
        {
            case 0:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ISTORE_0);
                break;
            case 1:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ISTORE_1);
                break;
            case 2:
                myInstructionHandle = myInstructionList.append(InstructionConstants_Fields.ISTORE_2);
                break;
            default:
                myInstructionHandle = myInstructionList.append(new ISTORE(n));
                break;
        }
    }

    public virtual void LSTORE(int n)
    {
        myInstructionHandle = myInstructionList.append(new LSTORE(n));
    }

    public virtual void LLOAD(int n)
    {
        myInstructionHandle = myInstructionList.append(new LLOAD(n));
    }

    public virtual void IF_ICMPT(int targetId)
    {
        // Unlike IF_ICMPLT, this jumps to a target that already exists, given as a handle id, so
        // it suits backward jumps such as loop heads.
        myInstructionHandle = myInstructionList.append(new IF_ICMPLT(getInstructionHandle(targetId)));
    }

    public virtual void addLineNumber(int lineNumber)
    {
        // Attaches the line to the last emitted instruction, so call it right after emitting the
        // first instruction of a source line.
        myMethod.addLineNumber(myInstructionHandle, lineNumber);
    }

    /// <summary>
    /// Looks up a replacement name in castClass and returns the input unchanged when there is none.
    /// No method here adds entries.
    /// </summary>
    public static string ClassAlias(string className)
    {
        if (castClass == null)
        {
            castClass = new Hashtable();
        }
        if (castClass.ContainsKey(className))
        {
            return (string)castClass[className];
        }
        else
        {
            return className;
        }
    }

    public static void writeClassList(JavaClass jClass, string DumpFileName)
    {
    }

    public static void writeClassList(string Classfilename, string DumpFileName)
    {
        // Any exception from parsing the class file is caught and discarded, so the caller gets no
        // sign of failure.
        try
        {
            writeClassList(new com.aldevan.Java.classfile.ClassParser(Classfilename).parse(), DumpFileName);
        }
        catch (System.Exception)
        {
        }
    }


    #region local class members

    /// <summary>
    /// These TYPE_ codes belong to this class and are not JVM type codes. NEWARRAY converts the
    /// ones it handles.
    /// </summary>
    public const int TYPE_VOID = 1;

    public const int TYPE_INT = 2;

    public const int TYPE_LONG = 3;

    public const int TYPE_STRING = 4;

    public const int TYPE_BOOLEAN = 5;

    public const int TYPE_OBJECT = 6;

    public const int TYPE_OBJECT_ARRAY = 7;

    public const int TYPE_DOUBLE = 8;

    public const int TYPE_FLOAT = 9;

    public const int TYPE_BYTE = 10;

    public const int TYPE_CHAR = 11;

    /// <summary>
    /// These are the JVM access flag bits, which callers OR together for newClass, NewMethod and
    /// addField. ACC_PUBLIC | ACC_STATIC, for example, gives 0x0009.
    /// </summary>
    public static readonly int ACC_ABSTRACT = 0x0400;
    public static readonly int ACC_FINAL = 0x0010;
    public static readonly int ACC_INTERFACE = 0x0200;
    public static readonly int ACC_NATIVE = 0x0100;
    public static readonly int ACC_PRIVATE = 0x0002;
    public static readonly int ACC_PROTECTED = 0x0004;
    public static readonly int ACC_PUBLIC = 0x0001;
    public static readonly int ACC_SUPER = 0x0020;
    /// <summary>
    /// Shares 0x0020 with ACC_SUPER. The JVM reads that bit as SUPER on a class and as SYNCHRONIZED
    /// on a method.
    /// </summary>
    public static readonly int ACC_SYNCHRONIZED = 0x0020;
    public static readonly int ACC_STATIC = 0x0008;
    public static readonly int ACC_TRANSIENT = 0x0080;
    public static readonly int ACC_VOLATILE = 0x0040;

    private Constant consts;

    private Type types;

    private ClassGen myClass;

    private MethodGen myMethod;

    private InstructionList myInstructionList;

    private ConstantPoolGen myConstantPoolGen;

    /// <summary>
    /// Handle of the most recently emitted instruction. saveInstructionHandle and addLineNumber
    /// read it, and shiftLast moves its instruction.
    /// </summary>
    private InstructionHandle myInstructionHandle;

    private BranchHandle myBranchHandle;

    /// <summary>
    /// Static, so every instance shares it, and ClassAlias creates it the first time it is needed.
    /// </summary>
    private static Hashtable castClass;

    #endregion
}

#endregion
}
