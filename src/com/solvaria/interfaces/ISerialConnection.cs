/*
 * A serial link with settable port name, baud rate and server port, open and close, byte writes
 * and reads, a close-request flag, and a timed line read into a caller buffer.
 */
namespace com.solvaria.interfaces
{
  public interface ISerialConnection
  {
    bool IsOpen { get; }

    bool Open();

    void Close();

    void Write(byte[] buffer, int offset, int len);

    string PortName { set; }

    int BaudRate { set; }

    int ServerPort { set; }

    int BytesToRead { get; }

    int ReadByte();

    bool CloseRequested { get; }

    int ReadLine(byte[] buffer, int timeoutMs);
  }
}
