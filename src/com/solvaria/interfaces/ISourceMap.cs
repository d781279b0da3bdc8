/*
 * Line mapping in both directions between original sources and java sources, and recovery of the
 * original file from a java source line.
 */
namespace com.solvaria.interfaces
{
  public interface ISourceMap
  {
    int getJavaSourceLine(int sourceLine, string javaSourceFile);

    int getOriginalSourceLineFromJavaSourceLine(int javaSourceLine);

    string getOriginalSourceFileFromJavaSourceLine(int javaSourceLine);
  }
}
