namespace com.solvaria.interfaces
{
  public interface IopenBELNONORPropertyChangedListener
  {
    /// <summary>
    /// Same single method as IopenBELNONORPropertyUpdateListener.
    /// </summary>
    void propertyChanged();
  }
}
