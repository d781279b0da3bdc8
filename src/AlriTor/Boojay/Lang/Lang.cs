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
        /// Read after MoveNext; its accessor is the get_Current that compiled sketches call.
        /// </summary>
        object Current { get; }
    }
}
