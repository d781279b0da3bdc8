/*
 * One pin as seen by an IWireRemote: its number, source and sink registration, voltage and
 * registration notices, mode, report switches and state.
 */
namespace com.solvaria.interfaces
{
  public interface IWireRemotePin
  {
    int Pin { get; set; }

    void notifyRegistrationChanged();

    bool RegisteredAsSink { get; set; }

    bool RegisteredAsSource { get; set; }

    IWireRemote Parent { get; }

    void notifyVoltageChanged(IOpenBELNONORVoltage v);

    void ProcessChange();

    int PinState { get; }

    /// <summary>
    /// This member is write-only; the readable int state is PinState.
    /// </summary>
    int DigitalWrite { set; }

    IOpenBELNONORVoltage Voltage { get; }

    int PinMode { get; set; }

    bool AnalogReportEnabled { get; set; }

    bool DigitalReportEnabled { get; set; }
  }
}
