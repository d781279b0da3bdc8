namespace DebugViewer
{
	
	using System;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	using System.Collections.Generic;
	using System.Windows.Forms;
	
	public class DeviceInfoView : com.solvaria.interfaces.IDebugView
	{
		
		
		private com.solvaria.interfaces.IDebugee debugee;
		private TabPage tab;
		
		public DeviceInfoView(com.solvaria.interfaces.IDebugee debugee)
		{
			
			this.debugee = debugee;
			
		}
		
		public List<com.solvaria.interfaces.IDebugAssert> getAsserts()
		{
			return null;
		}
		
		public object createTab()
		{
			
			tab = new TabPage();
			
			tab.Text = "Device Info ";
			
			tab.Tag = this;
			
			return tab;
		}
		
		// Convert a number into the equivalent hex digit, zero based.
		private string getHexDigit(int i)
		{
			
			if (i < 10)
			{
				return Conversions.ToString(i);
			}
			else
			{
				return Conversions.ToString(Strings.Chr(65 + i - 10));
			}
			
		}
		
		// Convert an integer into a hex value.  The number of places will be padded
		// on the left with zeros.
		private string getHex(int v, int places)
		{
			
			string rv = "";
			
			for (int iPlace = 0; iPlace <= places - 1; iPlace++)
			{
				rv = this.getHexDigit(v % 16) + rv;
				v = v / 16;
			}
			
			return rv;
		}


		
		public void refreshView(bool stepped)
		{
			
		}




		public Object uniqueKey
		{
			get
			{
				return this;
			}
		}

	}
}
