namespace com.solvaria.interfaces
{
  public interface IopenBELNONORUserComponent
  {
    bool draw();

    void sweepPins(double elapsedTime);

    /// <summary>
    /// Coordinates here are ints, while IopenBELNONORInterface uses floats.
    /// </summary>
    void mouseClicked(int button, int x, int y);
  }
}
