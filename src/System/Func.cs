/*
 * Delegates that return a value for zero to three arguments; parameters are contravariant and the
 * result covariant.
 */
namespace System
{
    public delegate TResult Func<out TResult>();

    public delegate TResult Func<in T, out TResult>(T a);

    public delegate TResult Func<in T1, in T2, out TResult>(T1 arg1, T2 arg2);
	
	public delegate TResult Func<in T1, in T2, in T3, out TResult>(T1 arg1, T2 arg2, T3 arg3);
}
