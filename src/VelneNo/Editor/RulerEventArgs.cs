/*
 * Passes one untyped object to ruler event handlers, stored by the constructor as given, null
 * included.
 */
using System;
using System.Runtime.InteropServices;

namespace VelneNo.Editor
{
    [ComVisible(true)]
    public class RulerEventArgs : EventArgs
    {
        public object Object;

        public RulerEventArgs(object obj)
        {
            Object = obj;
        }
    }
}
