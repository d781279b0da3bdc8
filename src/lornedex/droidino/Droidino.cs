namespace lornedex.droidino
{
	/// <summary>
	/// The board class of DROIDINO sketches (File > New > DROIDINO Solution): the Arduino
	/// compatibility board under the name the sketch template extends.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Droidino : lornedex.compatibility.arduino.Arduino
	{
	}
}
