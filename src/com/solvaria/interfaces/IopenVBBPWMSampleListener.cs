/*
 * A write-only Sample that is handed a voltage node.
 */
namespace com.solvaria.interfaces
{
  public interface IopenVBBPWMSampleListener
  {
    IOpenBELNONORVoltage Sample { set; }
  }
}
