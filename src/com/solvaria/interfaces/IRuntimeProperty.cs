/*
 * A string-valued property that accepts change listeners; listeners are passed a double.
 */
namespace com.solvaria.interfaces
{
  public interface IRuntimeProperty
  {
    void AddListener(IRuntimePropertyChangedListener listener);

    string Value { get; }
  }
}
