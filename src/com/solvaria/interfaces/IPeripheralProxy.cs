namespace com.solvaria.interfaces
{
  /// <summary>
  /// A board-side IO process that a satellite loads by process type and id.
  /// </summary>
  public interface IPeripheralProxy
  {
    byte ProcessType { get; set; }

    byte ProcessId { get; set; }

    void HandleRequest(string message);

    void RipUp();

    void sweepPins(double elapsedTime);

    string TypeName { get; }

    string Configuration { get; }
  }
}
