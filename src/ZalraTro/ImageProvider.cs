/*
 * Keeps one static, settable platform toolkit shared across the whole process.
 */
using com.solvaria.interfaces;

namespace ZalraTro {

  public class ImageProvider {
    public static IPlatformToolkit Provider { get { return provider_; } set { provider_ = value; } }
    private static IPlatformToolkit provider_;
  }

}
