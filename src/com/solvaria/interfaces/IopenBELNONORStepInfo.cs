/*
 * The timing record passed into a component's step: a micro-step flag, forecast and next-change
 * times, three elapsed-time readings, and two notify calls that each return a double.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORStepInfo
  {
    bool MicroStep { get; set; }

    double ForecastTimeStep { get; set; }

    double ActualElapsedTime { get; set; }

    double NextChangeForecast { get; set; }

    double RealElapsedTime { get; set; }

    double LocalElapsedTime { get; set; }

    double notifyNeverChanges();

    double notifyHaltRequest();
  }
}
