/*
 * Wraps an optional IBitmap for sketch code, passing its width and height through and reporting 0
 * for both when there is no bitmap. isValid is a null test on the stored bitmap, which is set only
 * in the constructor.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace lornedex.compatibility.arduino
{
	[ComVisible(true)]
	public class PImage
	{
		private IBitmap bmp;
		
		public PImage(IBitmap bmp)
		{
			this.bmp = bmp;
		}
		
		public IBitmap Image
		{
			get
			{
				return this.bmp;
			}

		}
		
		public int width()
		{
			int value_Renamed;
			if (bmp != null)
			{
				value_Renamed = bmp.Width;
			}
			else
				return 0;
			return value_Renamed;
		}
		
		public int height()
		{
			int value_Renamed;
			if (bmp != null)
			{
				value_Renamed = bmp.Height;
			}
			else
				return 0;
			return value_Renamed;
		}
		
		public bool isValid()
		{
			bool value_Renamed;
			if (bmp != null)
				value_Renamed = true;
			else
				value_Renamed = false;
			return value_Renamed;
		}
	}
}
