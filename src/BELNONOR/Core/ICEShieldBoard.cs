namespace BELNONOR.Core
{
	/// <summary>
	/// The ICE shield numbers its pins in Arduino Uno order (D0 to D13, then A0 to A5 at 14 to 19),
	/// so its pin map is the Uno's.
	/// </summary>
	public class ICEShieldBoard : ArduinoUNOBoard
	{
	}
}
