/*
 * A component that draws a 48 by 48 icon and exposes two editable properties: a serial port picked
 * from the ports found on the machine, and a baud rate. initialise must run before
 * propertyChanged, because it creates the properties that propertyChanged reads.
 */
using BELNONOR.Core;
using com.solvaria.interfaces;
using com.solvaria.sim;

namespace BELNONOR.Core
{
public class FirmataDef:com.solvaria.sim.OpenBELNONORComponent
{
	private IopenBELNONORXmlNode myPinout;
	private IopenBELNONORProperty ptyBaud;
	private IopenBELNONORProperty ptyPort;

	public override void initSVGRenderer()
	{
		IopenVBBSVG aSVG = SVG;
		myPinout = aSVG.createGroup();
		string strImage = PlatformToolkit.GetImage64Resource("FIRMATA-ICON.png");
		myPinout.AppendChild(aSVG.createImage(strImage, 0f, 0f, 48f, 48f));
		aSVG.SetActiveGraphic(myPinout);
	}

	public override void propertyChanged()
	{
		// Choosing the "<refresh list>" option rescans the ports and clears the selection, so the
		// option itself is not kept as the port value.
		if (ptyPort.Value == "<refresh list>")
		{
			refreshCOMPortList();
			ptyPort.Value = "";
		}

	}

	private void refreshCOMPortList()
	{
		ptyPort.Options.clear();

		string[] commsPorts = System.IO.Ports.SerialPort.GetPortNames();
		for (int i = 0; i < commsPorts.Length; i++)
		{
			string anItem = commsPorts[i];
			ptyPort.Options.AddItem(anItem);
		}

		// Added after the ports, so the refresh option stays last after every rescan.
		ptyPort.Options.AddItem("<refresh list>");
	}

	public override void initialise()
	{
		ptyPort = this.Properties.createProperty("Port");
		ptyPort.Description = "The COMM Port";
		refreshCOMPortList();
		this.Properties.add(ptyPort);

		ptyBaud = this.Properties.createProperty("Baud");
		ptyBaud.Description = "The Baud Rate";
		ptyBaud.Options.AddItem("57600");
		ptyBaud.Options.AddItem("115200");
		// Defaults to 57600; only the two listed rates are offered.
		ptyBaud.Value = "57600";
		this.Properties.add(ptyBaud);

	}
}
}
