/*
 * Two ways to point at a file and line: the current one and the calling one.
 */
namespace com.solvaria.interfaces
{
  public interface ISourceViewer
  {
    void showCurrentLine(string sourceName, int sourceLine);

    void showCallingLine(string sourceName, int sourceLine);
  }
}
