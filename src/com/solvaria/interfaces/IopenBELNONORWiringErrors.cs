/*
 * A sink for wiring findings at three levels (critical error, warning and suggestion), plus a
 * static-analysis flag.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORWiringErrors
  {
    void addCriticalError(string reason);

    void addWarning(string reason);

    void addSuggestion(string reason);

    bool IsStaticAnalysis { get; set; }
  }
}
