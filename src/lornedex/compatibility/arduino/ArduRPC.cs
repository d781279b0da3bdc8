using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    /// <summary>
    /// Calls from a sketch into a library object by name. The micro JVM keeps one ArduRPC as the
    /// static "lornedex.compatibility.arduino.ArduRPC"; createInstance wraps a library object,
    /// and invoke calls a method of the wrapped object by reflection. ClassInstance and Keypad
    /// derive from it.
    /// </summary>
    [ComVisible(true)]
    public class ArduRPC
    {
        private object _target;

        public ArduRPC()
        {
        }

        /// <summary>Wraps target (a JVM wrapper is unwrapped to its .NET object).</summary>
        public virtual object createInstance(object target)
        {
            ArduRPC rpc = new ArduRPC();
            rpc._target = target is v.ClassInstance ? ((v.ClassInstance)target).Unbox(typeof(object)) : target;
            return rpc;
        }

        /// <summary>
        /// Calls method on the wrapped object, matched on the parameter types (then on the name
        /// with its first letter upper-cased). A void method gives this, so the caller sees the
        /// call as made; null means no such method.
        /// </summary>
        public virtual object invoke(string cls, string method, string signature, Type[] types, object[] args)
        {
            if (_target == null)
            {
                return null;
            }
            Type type = _target.GetType();
            MethodInfo info = type.GetMethod(method, types);
            if (info == null && method.Length > 0)
            {
                info = type.GetMethod(char.ToUpper(method[0]) + method.Substring(1), types);
            }
            if (info == null)
            {
                return null;
            }
            object result = info.Invoke(_target, args);
            return info.ReturnType == typeof(void) ? this : result;
        }
    }
}
