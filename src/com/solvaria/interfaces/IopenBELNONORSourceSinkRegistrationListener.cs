/*
 * A single notification carrying the voltage node it concerns.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORSourceSinkRegistrationListener
  {
    void notifyChanged(IOpenBELNONORVoltage v);
  }
}
