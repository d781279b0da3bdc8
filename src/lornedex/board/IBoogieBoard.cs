/*
 * A board API for sketch-style programs: setup and loop, millis, print and println overloads for
 * each primitive type, input reads, analog and digital pin access, delays, and a second set of
 * named pin helpers.
 */
namespace lornedex.board
{
  public interface IBoogieBoard
  {
    /// <summary>
    /// Returns object, so callers must cast the result to the peripheral type they expect.
    /// </summary>
    object CreatePeripheral(string name, object[] parameters);

    void loop();

    void setup();

    long millis();

    void println(bool b);

    void print(bool b);

    void println(string str);

    void print(string str);

    void println(int i);

    void print(int i);

    void println(long i);

    void print(long i);

    void println(byte i);

    void print(byte i);

    void println(char i);

    void print(char i);

    void println(double i);

    void print(double i);

    void println();

    int read();

    string readExisting();

    string readln();

    int available();

    int analogRead(int pin);

    void analogWrite(int pin, int value);

    void delay(int milliseconds);

    /// <summary>
    /// The long overload of delay matches millis, which returns long.
    /// </summary>
    void delay(long milliseconds);

    void pinMode(int pin, int mode);

    void digitalWrite(int pin, int value);

    int digitalRead(int pin);

    /// <summary>
    /// AsInput through ReadPin form a second set of pin calls alongside pinMode, digitalWrite and
    /// digitalRead.
    /// </summary>
    void AsInput(int pin);

    void AsOutput(int pin);

    void ToHigh(int pin);

    void ToLow(int pin);

    bool IsHigh(int pin);

    bool IsLow(int pin);

    void WritePin(int pin, int value);

    int ReadPin(int pin);
  }
}
