/*
 * A remote pin host. Attaching a process to a pin returns a byte id that processChange later
 * takes. Pins can register for digital or analog sampling or for PWM. Reads, writes, modes and
 * pulses go by pin number.
 */
namespace com.solvaria.interfaces
{
  public interface IWireRemote
  {
    void processChange(byte processId, params byte[] param);

    byte attachProcess(IWireRemotePin pin, byte processType, params byte[] param);

    void registerPinAsSampledDigitalPin(int pin, IOpenBELNONORVoltage v);

    void registerPinAsSampledAnalogPin(int pin, IOpenBELNONORVoltage v);

    IopenBELNONORInterface GetComponent();

    void registerPWMPin(IWireRemotePin pin);

    void unregisterPWMPin(IWireRemotePin pin);

    void AnalogWriteReport(int pin, int value);

    void DigitalWriteReport(int pin, int value);

    void DigitalWrite(int pin, int value);

    void AnalogWrite(int pin, int value);

    void PinMode(int pin, int value);

    /// <summary>
    /// Both timing arguments are named in microseconds.
    /// </summary>
    void PulseGenerator(int pin, int dutyMicrosSeconds, int pulseWidthMicrosSeconds);
  }
}
