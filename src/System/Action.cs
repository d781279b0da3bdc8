/*
 * Void delegates with zero, two or three contravariant parameters.
 */
using System;

namespace System
{
    public delegate void Action();

    public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);

    public delegate void Action<in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);		
}
