namespace com.solvaria.interfaces
{
  /// <summary>
  /// Marker of event listener interfaces, as in Java.
  /// </summary>
  public interface EventListener
  {
  }
}
