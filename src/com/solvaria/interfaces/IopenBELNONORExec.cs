namespace com.solvaria.interfaces
{
  public interface IopenBELNONORExec
  {
    void writeSystemOut(string out_Renamed);

    /// <summary>
    /// The int overload writes a single value, separate from the string form.
    /// </summary>
    void writeSystemOut(int b);

    void writeWebResponse(string out_Renamed);

    void playTone(int frequency);

    void clear();

    void writeStdIn(string dataToRecieve);

    void writeStdOut(string dataToSend);

    /// <summary>
    /// Listeners are themselves IopenBELNONORExec instances. Only stdout listeners have a remove method.
    /// </summary>
    void addStdInListener(IopenBELNONORExec listener);

    void addStdOutListener(IopenBELNONORExec listener);

    void RemoveStdOutListener(IopenBELNONORExec listener);
  }
}
