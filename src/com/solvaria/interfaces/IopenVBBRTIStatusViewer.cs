/*
 * A status callback that takes simulated and real elapsed times as doubles.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBRTIStatusViewer
  {
    void notifySimulationStatus(double elapsedSimulationTime, double elapsedRealTime);
  }
}
