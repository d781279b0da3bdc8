namespace AlriTor.Boojay.Lang
{
    public interface Callable
    {
        object Call(object[] args);
    }

    public interface Disposable
    {
        void Dispose();
    }

    public interface Enumerator
    {
        bool MoveNext();

        /// <summary>
        /// Current is a method here, not a property, so callers must call get_Current after
        /// MoveNext.
        /// </summary>
        object get_Current();
    }
}
