namespace com.solvaria.interfaces
{
  /// <summary>
  /// Marker for the platform's image drawing attributes (made by IGraphics.createImageProperties).
  /// </summary>
  public interface IImageProperties
  {
  }
}
