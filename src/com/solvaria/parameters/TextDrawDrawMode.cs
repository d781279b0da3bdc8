/*
 * Three text draw modes; with no explicit values, LeftToRight is 0, RightToLeft is 1 and Center is
 * 2.
 */
namespace com.solvaria.parameters
{
  public enum TextDrawDrawMode
  {
    LeftToRight,
    RightToLeft,
    Center,
  }
}
