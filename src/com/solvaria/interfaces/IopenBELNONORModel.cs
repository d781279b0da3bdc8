/*
 * Adds net links from three arrays of component ids, pin numbers and net names, and exposes a list
 * of voltages.
 */
using System.Collections.Generic;

namespace com.solvaria.interfaces
{
  public interface IopenBELNONORModel
  {
    void addLinks(int[] component, int[] pinNumber, string[] pinNets);

    List<IOpenBELNONORVoltage> Voltages { get; }

    void Dispose();
  }
}
