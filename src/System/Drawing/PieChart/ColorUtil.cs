#region File: PieChart.cs

using System.Runtime.InteropServices;
using System.Drawing;


namespace System.Drawing.PieChart
{
	#region ColorUtil struct

    /// <summary>
	/// Struct with color utility methods
	/// </summary>
	[ComVisible(true)]
	public struct ColorUtil
	{
		/// <summary>
		/// Returns a new color with lightness corrected by the given factor.
		/// </summary>
		/// <param name="correctionFactor">The brightness correction factor. Must be between -1 and 1. 
		/// Negative values produce darker colors.</param>
		public static Color CreateColorWithCorrectedLightness(Color color, float correctionFactor)
		{
			if(correctionFactor == 0)
			{
				return color;
			}
			float red = (float)color.R;
			float green = (float)color.G;
			float blue = (float)color.B;

			if (correctionFactor < 0)
			{
				// Darkening scales channels toward black: -0.25 scales by 0.75, so 200 becomes
				// 150.
				correctionFactor = 1 + correctionFactor;
				red   *= correctionFactor;
				green *= correctionFactor;
				blue  *= correctionFactor;
			}
			else
			{
				// Lightening moves channels toward 255: 0.5 on 100 gives 177.5, truncated to 177.
				red =   (255 - red) * correctionFactor + red;
				green = (255 - green) * correctionFactor + green;
				blue =  (255 - blue) * correctionFactor + blue;
			}

			// Alpha is kept. Factors outside -1..1 give channels outside 0..255, which FromArgb
			// rejects.
			return Color.FromArgb(color.A, (int) red, (int) green, (int) blue);
		}
		public readonly static float BrightnessEnhancementFactor1 = 0.30f;

		public readonly static float BrightnessEnhancementFactor2 = 0.50f;
	}
	#endregion

}
#endregion
