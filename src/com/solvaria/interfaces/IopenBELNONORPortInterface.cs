/*
 * A component's pins, by index or as an array, with checks on whether one, all or any of the
 * listed pins are wired, plus a debugger and runtime properties by name.
 */
namespace com.solvaria.interfaces
{
  public interface IopenBELNONORPortInterface
  {
    IDebugger Debugger { get; }

    int count();

    IOpenBELNONORVoltage getPin(int pinIndex);

    bool isAWiredPin(int pinIndex);

    bool isAllWiredPins(int[] pinIndexs);

    bool isAnyWiredPins(int[] pinIndexs);

    IOpenBELNONORVoltage[] Pins { get; }

    IRuntimeProperty RuntimeProperty(string property);
  }
}
