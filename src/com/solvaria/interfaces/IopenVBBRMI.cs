namespace com.solvaria.interfaces
{
  public interface IopenVBBRMI
  {
    string DeviceName { get; }

    /// <summary>
    /// The get and set calls also take the method name first, as every method here does.
    /// </summary>
    int getInt(string method);

    void setInt(string method, int value_Renamed);

    int invoke_V_I(string name);

    void invoke_I_V(string name, int p1);

    void invoke_IZ_V(string name, int p1, bool p2);

    void invoke_II_V(string name, int p1, int p2);

    int invoke_Str_I(string name, string value_Renamed);

    string invoke_Str_Str(string name, string param);

    void invoke_V_V(string name);

    /// <summary>
    /// Overloaded for one to five int arguments, all returning nothing.
    /// </summary>
    void invokeIntsV(string name, int p1);

    void invokeIntsV(string name, int p1, int p2);

    void invokeIntsV(string name, int p1, int p2, int p3);

    void invokeIntsV(string name, int p1, int p2, int p3, int p4);

    void invokeIntsV(string name, int p1, int p2, int p3, int p4, int p5);

    void invokeUnicodeV(string name, string p1);

    void invokeUnicodeIIIV(string name, string p1, int p2, int p3, int p4);

    void invokeStringV(string name, string p1);

    void invokeStringVZ(string name, string p1, bool p2);

    void invokeStringIZZ_V(string name, string p1, int p2, bool p3, bool p4);

    int invokeStringIIIZ_I(string name, string p1, int p2, int p3, int p4, bool p5);

    int invoke_II_I(string name, int p1, int p2);
  }
}
