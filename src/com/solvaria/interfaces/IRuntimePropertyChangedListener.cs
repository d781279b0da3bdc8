/*
 * The callback that an IRuntimeProperty sends, carrying the sender and a double value.
 */
namespace com.solvaria.interfaces
{
  public interface IRuntimePropertyChangedListener
  {
    void RuntimePropertyChanged(IRuntimeProperty sender, double value);
  }
}
