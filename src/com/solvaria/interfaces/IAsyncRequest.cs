namespace com.solvaria.interfaces
{
  /// <summary>
  /// A request queued on the graphic engine and served on its drawing thread.
  /// </summary>
  public interface IAsyncRequest
  {
    void RuntimeNotifications();

    void Render();
  }
}
