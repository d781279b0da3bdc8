/*
 * A component with settable DLL, Title and Version, reset and tick calls, a pin list, disposal,
 * title and category getters, and a version check.
 */
using System.Collections.Generic;

namespace garvalin
{
  public interface IElectronicComponent
  {
    string DLL { get; set; }

    string Title { get; set; }

    string Version { get; set; }

    void Reset();

    void Tick();

    List<Pin> GetPins();

    void Dispose();

    string GetTitle();

    string GetCategory();

    bool CanLoadVersion(string version);
  }
}
