namespace com.solvaria.interfaces
{
  public interface IopenBELNONORPropertyUpdateListener
  {
    /// <summary>
    /// Same single method as IopenBELNONORPropertyChangedListener.
    /// </summary>
    void propertyChanged();
  }
}
