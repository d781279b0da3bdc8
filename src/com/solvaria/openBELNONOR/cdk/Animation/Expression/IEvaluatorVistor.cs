/*
 * Exposed to COM through ComVisible; this visitor receives elements as strings.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.cdk.Animation.Expression
{
  [ComVisible(true)]
  public interface IEvaluatorVistor
  {
    void Visit(string element);
  }
}
