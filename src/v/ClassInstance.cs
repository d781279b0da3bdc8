/*
 * Models one object of an interpreted Java class on top of an optional .NET base object, which may
 * itself be another ClassInstance. Instance field values live in a per-object dictionary and
 * static ones in the runner's shared store. Calls are resolved through a table keyed by class,
 * name and signature, built by walking the superclass chain. invokeVirtual tries built-in string
 * handling first, then interpreted methods run on a new Frame, then .NET reflection on the base
 * object. Field state can be written to and read from a compact stream, or rebuilt lazily from an
 * XML heap snapshot after Deserialise is called.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Collections.Generic;
using lornedex.compatibility.arduino;
using Stream = System.IO.Stream;

#pragma warning disable 219, 162, 169
namespace v
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ClassInstance : ArduRPC
    {
        public const System.String AlriTor_BelnonorSpitFireClassName = "solvaria.alriTor.boards.SpitFire";
        public const System.String AlriTor_BelnonorDUOClassName = "solvaria.alriTor.boards.BelnonorDUO";
        public const System.String AlriTor_ThreadClassName = "solvaria.alriTor.Thread";
        public const System.String AlriTor_RuntimeExceptionClassName = "solvaria.alriTor.RuntimeException";
        /// <summary>
        /// The wrapped .NET object, or the ClassInstance holding the superclass part of this
        /// object. When jClass is null it must be non-null, because the constructor reads its type
        /// name.
        /// </summary>
        internal System.Object base_Renamed = null;
        /// <summary>
        /// Interpreted class definition. Null marks a plain native wrapper: no fields or methods
        /// are scanned, so every call goes to reflection.
        /// </summary>
        internal c.JavaClass jClass;
        /// <summary>
        /// Methods declared directly on jClass, in class-file order. Their positions are the
        /// indexes used by GetMethodIndex and getMethodByIndex.
        /// </summary>
        internal c.Method[] methods;
        /// <summary>
        /// Maps "class.name.signature" to the method that a call through that class should run,
        /// which is the most-derived override found by scanClass.
        /// </summary>
        internal System.Collections.Generic.Dictionary<System.String, c.Method> lookupMethod;
        /// <summary>
        /// Non-static fields in scan order, jClass first and then its ancestors, keeping only the
        /// first declaration of each name. This order fixes the byte layout used by SerializeField
        /// and DerializeFields.
        /// </summary>
        private List<c.Field> fieldSignatures;
        internal JVMRunner runner;
        /// <summary>
        /// Shared by all instances and filled once. invokeVirtual only tests whether
        /// "className.methodName" is a key here before it calls handleSpecialCase.
        /// </summary>
        internal static Dictionary<String, String> _specialCase;
        internal System.String className;
        /// <summary>
        /// Instance field values keyed by simple field name. Static fields are never stored here.
        /// </summary>
        private Dictionary<String, Object> fields;
        /// <summary>
        /// Cache of values already pulled from the XML snapshot by getField, so each field is
        /// rebuilt from XML only once.
        /// </summary>
        private Dictionary<String, Object> readOnlyfields;
        /// <summary>
        /// Snapshot object id to rebuilt object, shared by every instance restored from the same
        /// snapshot, so a nested object can find its already rebuilt base.
        /// </summary>
        private Dictionary<int, Object> deserializedHeap;
        /// <summary>
        /// When base_Renamed is a ClassInstance, invokeVirtual's reflection step calls the .NET
        /// method on this instance's base object instead.
        /// </summary>
        private ClassInstance _NativeSubClass;

        /// <summary>
        /// The base object is kept as given, and if subClass is null className comes from the base
        /// object's runtime type.
        /// </summary>
        public ClassInstance(System.Object base_Renamed, c.JavaClass subClass, JVMRunner runner)
        {
            this.base_Renamed = base_Renamed;
            this.jClass = subClass;
            this.runner = runner;
            if (jClass != null)
                className = subClass.ClassName;
            else
                className = base_Renamed.GetType().FullName;

            // className must already be set here, because scanFields builds the keys of static
            // fields from it.
            initialiseSpecialCaseFunctions();
            initialiseFields();
            initialiseMethods();
        }

        public ClassInstance NativeSubClass
        {
            get { return _NativeSubClass; }
            set { _NativeSubClass = value; }
        }

        /// <summary>
        /// Linear search by reference among jClass's own methods. The position is cast to byte, so
        /// positions above 255 wrap, e.g. 300 becomes 44, and 0 is returned when no entry matches.
        /// </summary>
        private byte GetMethodIndex(c.Method mthd)
        {
            int index = 0;
            int count = methods.Length;
            while (index < count)
            {
                if (mthd == methods[index])
                    return (byte)index;
                index++;
            }
            return 0;
        }

        /// <summary>
        /// The OBJECT element for this instance in an XML heap snapshot; getField searches its
        /// children by their name attribute.
        /// </summary>
        XmlNode serializedState;
        /// <summary>
        /// The whole snapshot document, used to find referenced objects by their id attribute.
        /// </summary>
        XmlDocument serializedHeap;


        /// <summary>
        /// Writes instance fields in fieldSignatures order, but only int fields produce bytes: two
        /// per field, low byte first. Example: 1000 (0x03E8) writes E8 then 03, and -1 writes FF
        /// FF. Only the low 16 bits are kept, so values outside -32768..32767 do not read back
        /// unchanged.
        /// </summary>
        public void SerializeField(Stream mem)
        {
            foreach (var fld in fieldSignatures)
            {
                String signature = fld.Signature;
                Object val = fields[fld.Name];
                switch (signature[0])
                {
                    case '[':
                    case 'F':
                    case 'D':
                    case 'L':
                    case 'J':
                    case 'B':
                    case 'C':
                    case 'S':
                    case 'Z':
                        continue;

                    case 'I':
                        int v = (int)val;
                        mem.WriteByte((byte)(v & 0xff));
                        mem.WriteByte((byte)((v >> 8) & 0xff));
                        continue;
                }
            }

        }

        /// <summary>
        /// Reads the bytes written by SerializeField for the same class, in the same field order,
        /// so the stream must be positioned at the start of that block. Only int fields are
        /// assigned; all other fields keep their current values.
        /// </summary>
        public void DerializeFields(Stream stream)
        {
            foreach (var fld in fieldSignatures)
            {
                String signature = fld.Signature;
                switch (signature[0])
                {
                    case '[':
                    case 'F':
                    case 'D':
                    case 'L':
                    case 'J':
                    case 'B':
                    case 'C':
                    case 'S':
                    case 'Z':
                        continue;

                    case 'I':
                        // Low byte first, then the high byte shifted up by 8, e.g. E8 then 03
                        // gives 0x03E8 = 1000.
                        int v = stream.ReadByte();
                        v = v + (stream.ReadByte() << 8);
                        // The short cast sign-extends the 16-bit value, so FF FF (65535) becomes
                        // -1.
                        v = (short)v;
                        fields[fld.Name] = v;
                        continue;
                }
            }

        }

        /// <summary>
        /// Picks the object to pass to a .NET method whose parameter type is target. A native
        /// wrapper always yields its base. A target of System.Object yields this ClassInstance
        /// itself. A base whose type matches exactly is returned. A base of the same runtime type
        /// as this is unwrapped recursively down the chain. Anything else yields this.
        /// </summary>
        public Object Unbox(System.Type target)
        {
            if (jClass == null) return base_Renamed;
            Object newType = new Object();
            if (newType.GetType() == target) return this;
            if (base_Renamed.GetType() == target) return base_Renamed;
            if (base_Renamed.GetType() == GetType())
                return ((ClassInstance)base_Renamed).Unbox(target);
            else
                return this;
        }

        /// <summary>
        /// Replaces the field dictionary with an empty one, so later getField calls miss it and
        /// fall through to the snapshot. fieldSignatures is left as scanned.
        /// </summary>
        public void Deserialise(XmlDocument heapDoc, XmlNode objectState, Dictionary<int, Object> dheap)
        {
            fields = new Dictionary<string, object>();
            serializedState = objectState;
            serializedHeap = heapDoc;
            deserializedHeap = dheap;
        }

        void SerialisationTest()
        {
        }

        /// <summary>
        /// Static names are qualified with the runtime className, matching the keys scanFields
        /// stores, e.g. static count declared in A on an instance of B gives "B.count".
        /// </summary>
        public virtual System.String getFieldName(c.Field fld)
        {
            if (fld.isStatic())
                return className + "." + fld.Name;
            return fld.Name;
        }

        /// <summary>
        /// Replaces every instance field that holds the very object old with updateWith. The
        /// comparison uses ==, which on object is reference equality. Native wrappers are left
        /// unchanged.
        /// </summary>
        public virtual void updateFields(System.Object old, System.Object updateWith)
        {
            if (jClass != null)
            {
                // The keys are copied into a list first, so the dictionary can be written to while
                // it is being walked.
                System.Collections.IEnumerator en = new List<String>(fields.Keys).GetEnumerator();
                while (en.MoveNext())
                {
                    System.String key = (System.String)en.Current;
                    if (fields[key] == old)
                    {
                        fields[key] = updateWith;
                    }
                }
            }
        }

        /// <summary>
        /// The first constructor to run fills the shared table; later instances see it already set
        /// and skip.
        /// </summary>
        void initialiseSpecialCaseFunctions()
        {
            if (_specialCase == null)
            {
                _specialCase = new System.Collections.Generic.Dictionary<System.String, System.String>();
                _specialCase["java.lang.String.concat"] = "concat";
                _specialCase["java.lang.String.setCharAt"] = "setCharAt";
                _specialCase["java.lang.String.replace"] = "replace";
                _specialCase["java.lang.String.endsWith"] = "endsWith";
                _specialCase["java.lang.String.startsWith"] = "startsWith";
                _specialCase["java.lang.String.toInt"] = "toInt";
                _specialCase["java.lang.String.equalsIgnoreCase"] = "equalsIgnoreCase";
                _specialCase["java.lang.String.compareTo"] = "compareTo";
                _specialCase["java.lang.String.toLowerCase"] = "toLowerCase";
                _specialCase["java.lang.String.toUpperCase"] = "toUpperCase";
                _specialCase["java.lang.String.charAt"] = "charAt";
                _specialCase["java.lang.String.equals"] = "equals";
                _specialCase["java.lang.String.indexOf"] = "indexOf";
                _specialCase["java.lang.String.lastIndexOf"] = "lastIndexOf";
                _specialCase["java.lang.String.length"] = "length";
                _specialCase["java.lang.String.trim"] = "trim";
                _specialCase["java.lang.String.substring"] = "substring";
                _specialCase["java.lang.String.getBytes"] = "getBytes";
                // With this key, a toString call on java.lang.Object also reaches
                // handleSpecialCase, which handles toString for any base value.
                _specialCase["java.lang.Object.toString"] = "java.lang.String.toString";
            }
        }

        /// <summary>
        /// Returns text that starts inside an OBJECT element's attribute list and ends by closing
        /// that element, e.g. a base attribute, type="SomeClass" &gt;, one entry per field, then
        /// &lt;/OBJECT&gt;. A native wrapper gets only its .NET type name and no fields.
        /// </summary>
        public virtual String getDebugXmlDoc(HeapBuilder heap, bool isHeap)
        {
            String ret = "type=\"";
            if (jClass != null)
            {
                if (base_Renamed != null)
                {
                    int bs = heap.getObjectId(base_Renamed);
                    // getObjectId returns -1 when the base is not registered in the heap, and then
                    // no base attribute is written.
                    if (bs != -1)
                        ret = " base=\"" + bs.ToString() + "\" " + ret;

                }
                ret += jClass.ClassName + "\" >\r\n";
                // This local hides the instance field of the same name and holds only fields
                // declared directly on jClass, not inherited ones.
                c.Field[] fields = jClass.Fields;
                for (int i = 0, j = fields.Length; i < j; i++)
                {
                    c.Field fld = fields[i];

                    String fldName = getFieldName(fld);
                    String signature = fld.Signature;
                    Object val = null;
                    if (fld.isStatic())
                        val = getStaticField(fldName);
                    else
                        val = getField(fldName);
                    // Object references other than strings are registered in the heap, and the
                    // value written is whatever addObject returns for them; strings are written as
                    // they are.
                    if (signature.StartsWith("L"))
                    {
                        if (!signature.Equals("Ljava/lang/String;"))
                            val = heap.addObject(val);
                    }
                    // Final fields are left out of the output.
                    if (!fld.isFinal())
                        ret += MicroJVMDebugger.getDebugXmlValue(fldName, signature, val, heap);
                }
            }
            else
            {
                ret += base_Renamed.GetType().FullName + "\" >\r\n";
            }
            ret += "</OBJECT>\r\n";
            return ret;
        }

        /// <summary>
        /// For a native wrapper the table stays empty, so getMethod always returns null and
        /// invokeVirtual goes straight to reflection.
        /// </summary>
        private void initialiseMethods()
        {
            lookupMethod = new Dictionary<String, c.Method>();
            if (jClass != null)
            {
                scanClass(jClass, new List<String>());
            }
        }

        /// <summary>
        /// Walks from jClass up through its superclasses. subClasses holds the names of the
        /// more-derived classes already scanned. Example: B extends A and both define run()V.
        /// Scanning B adds "B.run.()V" to B.run. Scanning A with subClasses [B] finds "B.run.()V",
        /// so "A.run.()V" also maps to B.run, which gives virtual dispatch for a call made through
        /// A.
        /// </summary>
        private void scanClass(c.JavaClass theJavaClass, List<String> subClasses)
        {
            String jClassName = theJavaClass.ClassName;
            // The methods field is set only for jClass, so after construction it holds the
            // methods of jClass, not those of an ancestor.
            c.Method[] methods = theJavaClass.Methods;
            if (theJavaClass == jClass) this.methods = methods;
            for (int i = 0; i < methods.Length; i++)
            {
                c.Method mthd = methods[i];
                // Constructors are not replaced by overrides, so each class keeps its own <init>
                // under its own key.
                if (!mthd.Name.Equals("<init>"))
                {
                    foreach (String clName in subClasses)
                    {
                        String k = createKey(clName, mthd.Name, mthd.Signature);
                        if (lookupMethod.ContainsKey(k))
                        {
                            mthd = lookupMethod[k];
                            break;
                        }
                    }

                }
                String key = createKey(jClassName, mthd.Name, mthd.Signature);

                // Keys already present are kept, so the first entry added for a key stays.
                if (!lookupMethod.ContainsKey(key))
                {
                    lookupMethod.Add(key, mthd);
                }

            }
            // For each interface that resolves to a class definition, its method keys are pointed
            // at the implementation already registered under this class's name.
            if (theJavaClass.InterfaceNames.Length != 0)
            {
                foreach (String intf in theJavaClass.InterfaceNames)
                {
                    c.JavaClass intfC = runner.getClassDef(intf);
                    if (intfC != null)
                    {
                        c.Method[] intfMethods = intfC.Methods;
                        foreach (c.Method mthd in intfMethods)
                        {
                            String fromIntf = createKey(intf, mthd.Name, mthd.Signature);
                            String toClass = createKey(jClassName, mthd.Name, mthd.Signature);

                            // An interface key is added only when the class itself defines the
                            // method under its own name. An interface key already added, for
                            // example when two classes in the chain implement the same interface,
                            // keeps its first entry.
                            if (lookupMethod.ContainsKey(toClass) && !lookupMethod.ContainsKey(fromIntf))
                            {
                                c.Method mthdX = lookupMethod[toClass];
                                lookupMethod.Add(fromIntf, mthdX);

                            }
                        }
                    }
                }
            }

            // The class is added only after its own scan, so its methods are never matched against
            // themselves, only against more-derived classes.
            subClasses.Add(jClassName);
            String sprClass = theJavaClass.SuperclassName;
            // Recursion stops at java.lang.Object and at BelnonorDUO, so neither of those is
            // looked up as a class definition. A superclass that getClassDef cannot find also ends
            // the walk quietly.
            if (!sprClass.Equals("java.lang.Object") &&
                !sprClass.Equals(AlriTor_BelnonorDUOClassName))
            {
                c.JavaClass spr = runner.getClassDef(sprClass);
                if (spr != null)
                {
                    scanClass(spr, subClasses);
                }
            }
        }

        /// <summary>
        /// Creates empty stores; only interpreted classes get their fields scanned and given
        /// default values.
        /// </summary>
        private void initialiseFields()
        {
            fields = new Dictionary<String, Object>();
            fieldSignatures = new List<c.Field>();
            if (jClass != null)
            {
                scanFields(jClass, fieldSignatures);
            }
        }

        /// <summary>
        /// Scans subclass before superclass, so when a field name is declared in both the
        /// subclass's declaration is kept and the superclass's is skipped. The same two class names
        /// end the walk as in scanClass.
        /// </summary>
        private void scanFields(c.JavaClass theJavaClass, List<c.Field> signatures)
        {
            c.Field[] flds = theJavaClass.Fields;
            for (int i = 0, count = flds.Length; i < count; i++)
            {
                c.Field fld = flds[i];
                // Static fields go into the runner's shared store, keyed by className plus the
                // field name, and get their default value only while the store has none, so a
                // new instance leaves a value already set. className is always the runtime class,
                // even when the field is declared in a superclass.
                if (fld.isStatic())
                {
                    if (runner.getStaticField(className + "." + fld.Name) == null)
                        runner.putStaticField(className + "." + fld.Name, getFieldInitialValue(fld.Signature));
                }
                else
                    if (!fields.ContainsKey(fld.Name))
                {
                    signatures.Add(fld);
                    fields.Add(fld.Name, getFieldInitialValue(fld.Signature));

                }
            }
            String sprClass = theJavaClass.SuperclassName;
            if (!sprClass.Equals("java.lang.Object") &&
                !sprClass.Equals(AlriTor_BelnonorDUOClassName))
            {
                c.JavaClass spr = runner.getClassDef(sprClass);
                if (spr != null)
                {
                    scanFields(spr, signatures);
                }
            }
        }

        /// <summary>
        /// Default value by descriptor letter: false for boolean, zero of the matching boxed type
        /// for numbers and char, and null for references, arrays and any letter not listed.
        /// </summary>
        private System.Object getFieldInitialValue(System.String signature)
        {
            switch (signature[0])
            {
                case 'Z':
                    return (System.Boolean)false;

                case 'D':
                    return (System.Double)0;

                case 'L':
                case 'T':
                case 'N':
                case '[':
                    return null;

                case 'F':
                    return (System.Single)0;

                case 'B':
                    return (System.SByte)0;

                case 'J':
                    return (int)0;

                case 'C':
                    return (System.Char)'\0';

                case 'I':
                    return (int)0;
            }
            return null;
        }

        /// <summary>
        /// Adds or overwrites by simple name, with no check against declared fields. After
        /// Deserialise, a value put here hides the snapshot value for that name.
        /// </summary>
        public virtual void  putField(System.String fieldName, System.Object val)
        {
            fields[fieldName] = val;
        }

        /// <summary>
        /// Expects the qualified name built by getFieldName, e.g. "B.count".
        /// </summary>
        public System.Object getStaticField(System.String fieldName)
        {
            return runner.getStaticField(fieldName);
        }

        /// <summary>
        /// Rebuilds one field element from the snapshot. A String element yields its text. An
        /// object element yields null for the text "null". Otherwise the text after its first
        /// character is the object id, and the type attribute loses its first and last character
        /// before the class lookup. Any other element name yields null.
        /// </summary>
        private Object DeserializeField(XmlNode fld)
        {
            if (fld.Name == "String")
            {
                String val = fld.FirstChild.Value;
                return val;
            }
            else
                if (fld.Name == "object")
                {
                    String val = fld.FirstChild.Value;
                    if (val == "null") return null;
                    int objId = int.Parse(val.Substring(1));
                    var refFld = serializedHeap.SelectSingleNode("//OBJECT[@id=" + objId + "]");
                    String type = fld.Attributes.GetNamedItem("type").Value;
                    type = type.Substring(1, type.Length - 2);
                    c.JavaClass subClass = runner.getClassDef(type);
                    // The referenced OBJECT element must carry a base attribute naming an object
                    // already rebuilt in deserializedHeap; otherwise the parse or the dictionary
                    // lookup throws.
                    int baseObjId = int.Parse(refFld.Attributes.GetNamedItem("base").Value);
                    ClassInstance bs = (ClassInstance)deserializedHeap[baseObjId];
                    ClassInstance nc = new ClassInstance(bs, subClass, runner);
                    // Registered under its id before Deserialise runs, so later lookups of the
                    // same id through deserializedHeap find this instance.
                    deserializedHeap.Add(objId, nc);
                    nc.Deserialise(serializedHeap, refFld, deserializedHeap);


                    return nc;
                }
            return null;
        }

        /// <summary>
        /// Lookup order: live fields, then values cached from the snapshot, then the snapshot
        /// itself, then a public field read by reflection from the base object using the
        /// superclass's .NET type. A failure in the snapshot step falls through to reflection, and
        /// a failure there gives null.
        /// </summary>
        public virtual System.Object getField(System.String fieldName)
        {
            if (fields != null && fields.ContainsKey(fieldName))
            {
                return fields[fieldName];
            }
            else
                if (readOnlyfields != null && readOnlyfields.ContainsKey(fieldName))
                {
                    return readOnlyfields[fieldName];
                }
                else
                {
                    if (serializedState != null)
                    {
                        try
                        {
                            // XPath match on any child element of this object's node whose name
                            // attribute equals the field name.
                            var fld = serializedState.SelectSingleNode("*[@name='" + fieldName + "']");
                            if (fld != null)
                            {

                                Object retVal = DeserializeField(fld);
                                // The cache is created on first use, and storing the value means
                                // repeated reads return the same rebuilt object.
                                if (readOnlyfields == null)
                                {
                                    readOnlyfields = new Dictionary<String, Object>();
                                }
                                readOnlyfields[fieldName] = retVal;
                                return retVal;

                            }
                        }
                        catch { }
                    }
                    try
                    {
                        String type = jClass.SuperclassName;
                        Type t;
                        // Types from these two namespaces are created through
                        // Frame.createDynamicType; any other name goes to Type.GetType, which
                        // finds a name that is not assembly-qualified only in the calling assembly
                        // or the core library.
                        if (type.StartsWith("lornedex.compatibility") || type.StartsWith("lornedex.processing"))
                        {
                            t = Frame.createDynamicType(type, "ArduinoLIB");
                        }
                        else
                        {
                            t = Type.GetType(type);
                        }
                        // Both instance and static public fields match; for a static field
                        // GetValue ignores the object passed in.
                        System.Reflection.FieldInfo fi = t.GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                        return fi.GetValue(base_Renamed);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
        }

        /// <summary>
        /// Runs String methods directly on a .NET string base. Returning this means the call was
        /// not handled, and invokeVirtual then carries on with normal dispatch. Because .NET
        /// strings cannot change, methods that change a string build a new one and ask the calling
        /// frame to swap it in for the old object.
        /// </summary>
        private System.Object handleSpecialCase(Frame callFrom, g.FieldOrMethod invokeMe, g.ConstantPoolGen cgen, System.Object[] paramValues, System.Type[] paramTypes)
        {
            String methodName = invokeMe.getName(cgen);
            String signature = invokeMe.getSignature(cgen);
            String unique = methodName + "." + signature;
            // toString works on any base: null gives "NULL", a byte array is decoded as UTF-8, a
            // char array is joined, and anything else uses ToString. A failed cast throws
            // InvalidCastException, which is caught so the next case is tried.
            if (unique.Equals("toString.()Ljava/lang/String;"))
            {
                if (base_Renamed == null) return "NULL";
                try
                {
                    var byteArr = (byte[])base_Renamed;
                    return System.Text.Encoding.UTF8.GetString(byteArr, 0, byteArr.Length);
                }
                catch { }
                try
                {
                    var chArr = (char[])base_Renamed;
                    return new String(chArr);
                }
                catch { }
                return base_Renamed.ToString();
            }
            // Parameters declared as CharSequence are treated as String, so one signature check
            // covers both forms.
            signature = signature.Replace("java/lang/CharSequence", "java/lang/String");
            String type = base_Renamed.GetType().FullName;
            // Only string bases are handled below; any other base type ends at the final return of
            // this.
            if (type.Equals("java.lang.String") || type.Equals( "System.String"))
            {
                if (methodName.Equals("setCharAt"))
                {
                    if (base_Renamed != null)
                    {
                        int idx = (int)paramValues[0];
                        char c = (char)paramValues[1];

                        // The string goes through signed byte arrays so the char, narrowed to an
                        // sbyte, can be written at position idx before converting back.
                        sbyte[] sb = SupportClass.ToSByteArray(SupportClass.ToByteArray((String)base_Renamed));
                        sb[idx] = (sbyte)c;
                        char[] chars = SupportClass.ToCharArray(SupportClass.ToByteArray(sb));

                        String u = new String(chars);
                        // The new string replaces references to the old one through the calling
                        // frame.
                        callFrom.updateObject(base_Renamed, u);
                        return null;
                    }
                }
                else
                    if (methodName.Equals("toUpperCase") && signature.Equals("()Ljava/lang/String;"))
                    {
                        return ((String)base_Renamed).ToUpper();
                    }
                    else
                        if ( methodName.Equals("charAt"))
                        {
                            // The char is returned as its int code, e.g. charAt(1) on "AB" gives
                            // 66.
                            return (int)((String)base_Renamed)[(int)paramValues[0]];
                        }
                        else
                            if (methodName.Equals("toLowerCase") && signature.Equals("()Ljava/lang/String;"))
                            {
                                return ((String)base_Renamed).ToLower();
                            }
                            else
                                if (methodName.Equals("equals"))
                                {
                                    return ((String)base_Renamed).Equals((String)paramValues[0]);
                                }
                                else
                                    if (methodName.Equals("indexOf"))
                                    {
                                        // Int parameters are character codes cast to char, e.g.
                                        // indexOf(65) searches for 'A'. A signature matching none
                                        // of the four throws.
                                        if (signature.Equals("(Ljava/lang/String;I)I"))
                                        {
                                            return ((String)base_Renamed).IndexOf((String)paramValues[0], (int)paramValues[1]);
                                        }
                                        else
                                            if (signature.Equals("(II)I"))
                                            {
                                                return ((String)base_Renamed).IndexOf((char)((int)paramValues[0]), (int)paramValues[1]);
                                            }
                                            else
                                                if (signature.Equals("(Ljava/lang/String;)I"))
                                                {
                                                    return ((String)base_Renamed).IndexOf((String)paramValues[0]);
                                                }
                                                else
                                                    if (signature.Equals("(I)I"))
                                                    {
                                                        return ((String)base_Renamed).IndexOf((char)((int)paramValues[0]));
                                                    }
                                                    else
                                                        throw new Exception("Unkknown indexOf signature");
                                    }
                                    else
                                        if (methodName.Equals("lastIndexOf"))
                                        {
                                            // A signature matching none of the four falls through
                                            // to the final return of this.
                                            if (signature.Equals("(Ljava/lang/String;I)I"))
                                            {
                                                return ((String)base_Renamed).LastIndexOf((String)paramValues[0], (int)paramValues[1]);
                                            }
                                            else
                                                if (signature.Equals("(Ljava/lang/String;)I"))
                                                {
                                                    return ((String)base_Renamed).LastIndexOf((String)paramValues[0]);
                                                }
                                                else
                                                    if (signature.Equals("(II)I"))
                                                    {
                                                        return ((String)base_Renamed).LastIndexOf((char)((int)paramValues[0]), (int)paramValues[1]);
                                                    }
                                                    else
                                                        if (signature.Equals("(I)I"))
                                                        {
                                                            return ((String)base_Renamed).LastIndexOf((char)((int)paramValues[0]));
                                                        }
                                        }
                                        else
                                            if (methodName.Equals("replace"))
                                            {
                                                // Two forms: replacing every occurrence of a
                                                // substring, or of a single char.
                                                if (signature.Equals("(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;"))
                                                {
                                                    String oldString = (String)paramValues[0];
                                                    String newString = (String)paramValues[1];
                                                    return ((String)base_Renamed).Replace(oldString, newString);
                                                }
                                                else
                                                    if (signature.Equals("(CC)Ljava/lang/String;"))
                                                    {
                                                        char oldChar = (char)paramValues[0];
                                                        char newChar = (char)paramValues[1];
                                                        return ((String)base_Renamed).Replace(oldChar, newChar);
                                                    }
                                            }
                                            else
                                                if (methodName.Equals("equalsIgnoreCase"))
                                                {
                                                    String compareWith = (String)(paramValues[0]);
                                                    // Both sides are upper-cased before comparing; the
                                                    // base string uses the current culture and the
                                                    // parameter uses en-US.
                                                    return ((String)base_Renamed).ToUpper().Equals(compareWith.ToUpper(new CultureInfo("en-US")));
                                                }
                                                else
                                                    if (methodName.Equals("getBytes"))
                                                    {
                                                        // Encoded as UTF-8, so a non-ASCII character yields
                                                        // more than one byte.
                                                        return System.Text.Encoding.UTF8.GetBytes((String)base_Renamed);
                                                    }
                                                    else
                                                        if (methodName.Equals("length"))
                                                            return ((String)base_Renamed).Length;

                                                        else
                                                            if (methodName.Equals("compareTo"))
                                                            {
                                                                String val = (String)(paramValues[0]);
                                                                // Ordinal comparison by character code; only the
                                                                // sign of the result carries the order.
                                                                return String.CompareOrdinal((String)(base_Renamed), val);
                                                            }
                                                            else
                                                                if (methodName.Equals("endsWith"))
                                                                {
                                                                    // Char and int forms compare only the last character
                                                                    // of the base string.
                                                                    if (signature.Equals("(C)Z"))
                                                                    {
                                                                        char suffix = (char)paramValues[0];
                                                                        return (((String)base_Renamed)[((String)base_Renamed).Length - 1] == suffix);
                                                                    }
                                                                    else
                                                                        if (signature.Equals("(I)Z"))
                                                                        {
                                                                            int suffix = (int)paramValues[0];
                                                                            return (((String)base_Renamed)[((String)base_Renamed).Length - 1] == (char)suffix);
                                                                        }
                                                                        else
                                                                            if (signature.Equals("(Ljava/lang/String;)Z"))
                                                                            {
                                                                                return ((String)base_Renamed).EndsWith((String)paramValues[0]);
                                                                            }
                                                                }
                                                                else
                                                                    if (methodName.Equals("startsWith"))
                                                                    {
                                                                        if (signature.Equals("(Ljava/lang/String;)Z"))
                                                                        {
                                                                            return ((String)base_Renamed).StartsWith((String)paramValues[0], StringComparison.Ordinal);
                                                                        }
                                                                        else
                                                                            if (signature.Equals("(Ljava/lang/String;I)Z"))
                                                                            {
                                                                                // True when the first occurrence of the prefix
                                                                                // begins exactly at the offset, e.g. "abc" with "bc"
                                                                                // and 1 gives IndexOf 1, so true.
                                                                                int d = ((String)base_Renamed).IndexOf((String)paramValues[0]);
                                                                                return (d == (int)paramValues[1]);
                                                                            }
                                                                    }
                                                                    else
                                                                        if (methodName.Equals("substring"))
                                                                        {
                                                                            if (signature.Equals("(II)Ljava/lang/String;"))
                                                                            {
                                                                                int start = (int)paramValues[0];
                                                                                int fin = (int)paramValues[1];
                                                                                // The second argument is an end index, turned into a
                                                                                // length for Substring, e.g. (2, 5) becomes
                                                                                // Substring(2, 3).
                                                                                fin = fin - start;
                                                                                return ((String)base_Renamed).Substring(start, fin);



                                                                            }
                                                                            else
                                                                                if (signature.Equals("(I)Ljava/lang/String;"))
                                                                                {
                                                                                    int start = (int)paramValues[0];
                                                                                    return ((String)base_Renamed).Substring(start);
                                                                                }
                                                                        }
                                                                        else
                                                                            if (methodName.Equals("toInt"))
                                                                            {
                                                                                if ((String)base_Renamed == null)
                                                                                {
                                                                                    return 0;
                                                                                }
                                                                                if (((String)base_Renamed).Length == 0)
                                                                                {
                                                                                    return 0;
                                                                                }
                                                                                // An empty or null string gives 0. Any other text gives
                                                                                // its leading number, or 0 when it has none.
                                                                                String s = ((String)base_Renamed).TrimStart();
                                                                                // A single leading sign is allowed, then digits are
                                                                                // counted. Example: "  -42abc" is trimmed to
                                                                                // "-42abc", the scan stops at position 3, and "-42"
                                                                                // parses to -42. A lone sign, or digits too many for
                                                                                // an int, fail TryParse and give 0.
                                                                                int end = (s.Length > 0 && (s[0] == '-' || s[0] == '+')) ? 1 : 0;
                                                                                while (end < s.Length && s[end] >= '0' && s[end] <= '9') end++;
                                                                                int num;
                                                                                return int.TryParse(s.Substring(0, end), out num) ? num : 0;
                                                                            }
                                                                            else
                                                                                if (methodName.Equals("trim"))
                                                                                {
                                                                                    return ((String)base_Renamed).Trim();
                                                                                }
                                                                                else
                                                                                    if (methodName.Equals("concat"))
                                                                                    {

                                                                                        // The three void forms append a long, an int or a
                                                                                        // string and swap the joined string in through the
                                                                                        // frame; the form returning String leaves the base
                                                                                        // untouched and returns the joined value.
                                                                                        if (signature.Equals("(J)V"))
                                                                                        {
                                                                                            long number = (long)paramValues[0];
                                                                                            System.Object t = ((String)base_Renamed) + System.Convert.ToString(number);

                                                                                            callFrom.updateObject(base_Renamed, t);
                                                                                        }
                                                                                        else
                                                                                            if (signature.Equals("(I)V"))
                                                                                            {
                                                                                                int number = (int)paramValues[0];
                                                                                                System.Object t = ((String)base_Renamed) + System.Convert.ToString(number);

                                                                                                callFrom.updateObject(base_Renamed, t);
                                                                                            }
                                                                                            else
                                                                                                if (signature.Equals("(Ljava/lang/String;)V"))
                                                                                                {
                                                                                                    String newStr = (String)paramValues[0];
                                                                                                    System.Object t = ((String)base_Renamed) + newStr;

                                                                                                    callFrom.updateObject(base_Renamed, t);
                                                                                                }
                                                                                                else
                                                                                                    if (signature.Equals("(Ljava/lang/String;)Ljava/lang/String;"))
                                                                                                    {
                                                                                                        String newStr = (String)paramValues[0];
                                                                                                        System.Object t = ((String)base_Renamed) + newStr;

                                                                                                        return t;
                                                                                                    }
                                                                                    }
                    }

            // Sentinel meaning the call was not handled here.
            return this;
        }

        /// <summary>
        /// Resolves a call made on this object. Names are first mapped by the frame and for some
        /// types renamed. Listed String methods are tried in handleSpecialCase, then an interpreted
        /// method from lookupMethod runs on a new frame. Failing both, a public .NET method on the
        /// base object is found by reflection. A call resolved nowhere, or a reflected call that
        /// throws, returns null.
        /// </summary>
        public virtual System.Object invokeVirtual(Frame callFrom, g.FieldOrMethod invokeMe, g.ConstantPoolGen cgen, System.Object[] params_Renamed, System.Type[] paramTypes)
        {
            String className = invokeMe.getClassName(cgen);
            String methodName = invokeMe.getName(cgen);
            String signature = invokeMe.getSignature(cgen);
    
            String key = methodName + "." + signature;

                // The frame may rename the method before any lookup; every later step uses the
                // mapped name.
                methodName = callFrom.MapName(className, methodName);

            // Calls through these two interfaces get a prefixed name, so the reflection step looks
            // for prefixed .NET methods.
            if (className.Equals("com.solvaria.interfaces.IopenVBBSVG"))
            {
                methodName = "IopenVBBSVG_" + methodName;
            }
            if (className.Equals("com.solvaria.interfaces.IopenVBBSVGFrame"))
            {
                methodName = "IopenVBBSVGFrame_" + methodName;
            }

            // append and toString on these two classes are renamed to Append and ToString, the
            // names the reflection step will look for on the base object.
            if (className.Equals("java.lang.StringBuffer") || className.Equals("java.lang.StringBuilder"))
            {
                if (methodName == "append")
                {
                    methodName = "Append";
                }
                if (methodName == "toString")
                {
                    methodName = "ToString";
                }
            }

                    

            // The test uses the possibly renamed method name, while handleSpecialCase reads the
            // original name again from invokeMe.
            if (_specialCase.ContainsKey(className + "." + methodName))
            {
                Object spcTest = handleSpecialCase(callFrom, invokeMe, cgen, params_Renamed, paramTypes);
                if (spcTest != this) return spcTest;



            }
            // The key uses the call site's class name, which scanClass has already mapped to the
            // most-derived override, interface keys included.
            var method = getMethod(className, methodName, signature);
            if (method != null)
            {
                try
                {
                    // The interpreted method runs on a fresh frame created by the caller, with
                    // this as the receiver.
                    return callFrom.createFrame().invoke(className, method, this, params_Renamed);
                }
                catch (Exception ex)
                {
                    // Every exception is rethrown to the caller, whatever its type.
                    if (ex is v.exceptions.LornedexException)
                    {
                        throw ex;
                    }
                    if (ex is v.exceptions.LornedexException)
                    {
                        throw ex;
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }


            // Reflection target: the base object, or NativeSubClass's base when the base is a
            // ClassInstance and NativeSubClass is set.
            System.Object obj = base_Renamed;
            if (obj is ClassInstance)
            {
                if (NativeSubClass != null)
                    obj = NativeSubClass.base_Renamed;
            }
            System.Type clazz = obj.GetType();

            // ClassInstance arguments are replaced in place, in the caller's array, by what Unbox
            // picks for the declared parameter type.
            for (int i = 0; i < params_Renamed.Length; i++)
            {
                if (params_Renamed[i] is ClassInstance)
                {
                    params_Renamed[i] = ((ClassInstance)params_Renamed[i]).Unbox(paramTypes[i]);
                }
            }
            System.Reflection.MethodInfo method2;
            try
            {
                // Null paramTypes means a method with no parameters. When the exact name is not
                // found, the first letter is upper-cased and tried again, e.g. "print" becomes
                // "Print".
                method2 = clazz.GetMethod(methodName, (paramTypes != null ? paramTypes : new System.Type[] { }));
                if (method2 == null)
                {
                    String first = methodName.ToUpper().Substring(0, 1) + methodName.Substring(1);
                    method2 = clazz.GetMethod(first, (paramTypes != null ? paramTypes : new System.Type[] { }));
                }
            }
            catch (System.Exception e)
            {
                // Any exception from the lookup is treated as no matching method.
                method2 = null;
            }
            if (method2 != null)
            {
                try
                {
                    // An exception thrown by the invoked method is swallowed and gives null, the
                    // same result as a void method.
                    return method2.Invoke(obj, params_Renamed);
                }
                catch (System.Exception e)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches only jClass's own methods and returns the first with this name, so among
        /// overloads the one declared first wins. Null means none.
        /// </summary>
        public virtual c.Method getMethodByName(System.String name)
        {
            for (int i = 0, c = methods.Length; i < c; i++)
            {
                if (methods[i].Name.Equals(name))
                    return methods[i];
            }
            return null;
        }

        /// <summary>
        /// Example: ("A", "run", "()V") gives "A.run.()V".
        /// </summary>
        private System.String createKey(System.String className, System.String method, System.String signature)
        {
            return className + "." + method + "." + signature;
        }

        /// <summary>
        /// Null means no entry; callers such as invokeVirtual then fall back to reflection.
        /// </summary>
        public virtual c.Method getMethod(System.String className, System.String method, System.String signature)
        {
            System.String key = createKey(className, method, signature);
            if (lookupMethod.ContainsKey(key))
            {
                return lookupMethod[key];
            }
            else
                return null;
        }

        /// <summary>
        /// Inverse of GetMethodIndex; an index outside jClass's own methods throws
        /// IndexOutOfRangeException.
        /// </summary>
        public c.Method getMethodByIndex(int index)
        {
            return methods[index];
        }
    }
}
