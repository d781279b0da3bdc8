// Outside code: stands in for Apache BCEL's ExceptionConstants (no C# port is served): the
// exceptions an instruction may raise, as the BCEL pieces in src/g name them. The JVM's
// linkage and runtime errors map to the .NET exceptions of the same meaning.
using System;
using System.Runtime.InteropServices;

namespace b
{
    /// <summary>Marks instructions that report their exceptions through ExceptionConstants_Fields.</summary>
    [ComVisible(true)]
    public interface ExceptionConstants
    {
    }

    [ComVisible(true)]
    public static class ExceptionConstants_Fields
    {
        public static readonly Type NULL_POINTER_EXCEPTION = typeof(NullReferenceException);
        public static readonly Type ARRAY_INDEX_OUT_OF_BOUNDS_EXCEPTION = typeof(IndexOutOfRangeException);
        public static readonly Type NEGATIVE_ARRAY_SIZE_EXCEPTION = typeof(OverflowException);
        public static readonly Type CLASS_NOT_FOUND = typeof(TypeLoadException);
        public static readonly Type ACCESS_ERROR = typeof(MemberAccessException);

        /// <summary>Loading or linking the class an instruction names.</summary>
        public static readonly Type[] EXCS_CLASS_AND_INTERFACE_RESOLUTION = new Type[] { CLASS_NOT_FOUND, ACCESS_ERROR };

        /// <summary>Array loads and stores.</summary>
        public static readonly Type[] EXCS_ARRAY_EXCEPTION = new Type[] { NULL_POINTER_EXCEPTION, ARRAY_INDEX_OUT_OF_BOUNDS_EXCEPTION };
    }
}
