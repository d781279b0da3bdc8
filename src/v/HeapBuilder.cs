/*
 * HeapBuilder gives each registered object a sequential id and renders the registered objects as
 * an XML heap dump. addObject stores an object once and returns its reference text, and
 * getObjectId looks that id up. Xml walks the list in id order and asks MicroJVMDebugger helpers,
 * or the instance itself, for each entry's markup, passing this builder along.
 */
namespace v {
    using System;
    using System.Collections.Generic;
    [System.Runtime.InteropServices.ComVisible(true)]
    public class HeapBuilder : Object {
        /// <summary>
        /// Position in this list is the object's id, so entries are only appended, never removed or
        /// reordered.
        /// </summary>
        internal List<object> allObjects;
        /// <summary>
        /// Maps each object back to its list index; keys compare by Equals, so equal objects such
        /// as equal strings share one id.
        /// </summary>
        internal Dictionary<object, int> lookupObjects;
        public HeapBuilder() : base() {
            {
                allObjects = new List<object>();
                lookupObjects = new Dictionary<object, int>();
            }
        }
        
        /// <summary>
        /// Returns -1 for an object never added; a null argument makes ContainsKey throw.
        /// </summary>
        public int getObjectId(object obj){
                if (this.lookupObjects.ContainsKey(obj)) return this.lookupObjects[obj]; else return -1;
            }
        
        public virtual string Xml {
            get {
                string ret = "<HEAP>\r\n";
                var i = 0;
                try {
                    // Count is read on every pass, so objects appended while rendering are also
                    // emitted, and every branch advances i so the id printed matches the index.
                    while (i < this.allObjects.Count) {
                        var o = this.allObjects[i];
                        // Jagged and string arrays are tested before object[] because they also
                        // match object[] through array covariance.
                        if (o is v.ClassInstance) {
                            ret += "<OBJECT id=\"" + Convert.ToString(i++) + "\" ";
                            var c = ((v.ClassInstance)(o));
                            ret += c.getDebugXmlDoc(this, true);
                        } else if (o is int[]) ret += v.MicroJVMDebugger.intArray(i++, ((int[])(o))); else if (o is sbyte[]) ret += v.MicroJVMDebugger.byteArray(i++, ((sbyte[])(o))); else if (o is char[]) ret += v.MicroJVMDebugger.charArray(i++, ((char[])(o))); else if (o is long[]) ret += v.MicroJVMDebugger.longArray(i++, ((long[])(o))); else if (o is float[]) ret += v.MicroJVMDebugger.floatArray(i++, ((float[])(o))); else if (o is double[]) ret += v.MicroJVMDebugger.doubleArray(i++, ((double[])(o))); else if (o is string[]) ret += v.MicroJVMDebugger.stringArray(i++, ((string[])(o))); else if (o is char[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "char[]"); else if (o is sbyte[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "byte[]"); else if (o is int[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "int[]"); else if (o is float[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "float[]"); else if (o is double[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "double[]"); else if (o is bool[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "boolean[]"); else if (o is long[][]) ret += v.MicroJVMDebugger.typedArray2(i++, ((object[])(o)), this, "long[]"); else if (o is object[]) ret += v.MicroJVMDebugger.objectArray(i++, (object[])o, this); else if (o is string) { if (o is object[][]) ret += v.MicroJVMDebugger.objectArray2(i++, (object[])o, this); else i++; } else i++;
                    }
                }
                catch (Exception ex) {
                    // On any failure, everything rendered so far is dropped, leaving only the
                    // closing tag.
                    ret = "";
                }
                ret += "</HEAP>\r\n";
                return ret;
            }
        }
        
        public virtual string addObject(object o){
            // Null is never stored and gets the literal reference "null".
            if ((o == null)) return "null";
            int id;
            if (this.lookupObjects.ContainsKey(o)) id = this.lookupObjects[o]; else {
                {
                    // The next id is the current count: the first object gets #0, the second #1,
                    // and adding the first again returns #0.
                    id = this.allObjects.Count;
                    this.lookupObjects[o] = id;
                    this.allObjects.Add(o);
                }
            }
            return ("#" + Convert.ToString(id));
        }
    }
}
