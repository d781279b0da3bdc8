/*
 * Wraps one bitmap, with magenta made transparent, keeping its natural size and a separate scaled
 * size, and draws it whole or clipped onto an IGraphics. Owners register through AddReference.
 * Dispose with an owner releases the bitmap and detaches the sprite from its parent only once no
 * owner remains. drawStretchClipped turns the visible part of an on-screen rectangle back into
 * bitmap coordinates and passes both rectangles to Clip. Exceptions thrown while drawing are
 * caught and ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.solvaria.interfaces;

namespace ZalraTro
{
	public class BELNONORDirectXSprite
	{
		public BELNONORDirectXSprite()
		{
		}
		/// <summary>
		/// Uses the bitmap's own size as the scaled size, so the scaling steps later change
		/// nothing.
		/// </summary>
		public BELNONORDirectXSprite(BELNONORDirectXRES parent, string name, IBitmap bitmap) : this(parent, name, bitmap, bitmap.Width, bitmap.Height)
		{
		}
		
		public BELNONORDirectXSprite(BELNONORDirectXRES parent, string name, IBitmap bitmap, int width, int height)
		{
			_parent = parent;
			_name = name;
			myBitmap = bitmap;
			myScaleHeight = height;
			myScaleWidth = width;
			myRECT = new dxRECT(0, 0, bitmap.Width, bitmap.Height);
			myHeight = bitmap.Height;
			myWidth = bitmap.Width;
			bitmap.MakeTransparent(GraphicEngine.GX.ColorMagenta);
		}
		private dxRECT myRECT = new dxRECT();


		private IBitmap myBitmap;
		private int myHeight;
		private int myWidth;
		private int myScaleHeight;
		private int myScaleWidth;
		private string _name;
		public int Count = 0;
		private bool _disposed = false;

		private BELNONORDirectXRES _parent;
		/// <summary>
		/// Owners holding this sprite; AddReference keeps the list free of duplicates.
		/// </summary>
		private List<object> _references = new List<object>();

		public bool IsDisposed
		{
			get
			{
				return _disposed;
			}
		}

		public void Dispose(object reference)
		{
			if (reference == null)
			{
				_disposed = true;
				myBitmap.Dispose();
			}
			else
			{
				// Removing an owner that was never added changes nothing, but an empty list still
				// disposes, so a sprite with no registered owners is released on the first
				// non-null call.
				_references.Remove(reference);
				if (_references.Count == 0)
				{
					if (_parent != null)
						_parent.Remove(this);
					myBitmap.Dispose();
					_disposed = true;
				}
			}
		}

		public void AddReference(object reference)
		{
			if (!_references.Contains(reference))
				_references.Add(reference);
		}

		public IBitmap Bitmap
		{
			get
			{
				return myBitmap;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// No parent is set here, so a later Dispose never asks a parent to remove this sprite.
		/// </summary>
		public BELNONORDirectXSprite(string filename)
		{
			myBitmap = GraphicEngine.GX.createBitmap(filename);
			myRECT = new dxRECT(0, 0, myBitmap.Width, myBitmap.Height);
			myHeight = myBitmap.Height;
			myWidth = myBitmap.Width;
			myScaleHeight = myHeight;
			myScaleWidth = myWidth;
			myBitmap.MakeTransparent(GraphicEngine.GX.ColorMagenta);
		}

		public int height
		{
			get
			{
				return myHeight;
			}
		}

		public int width
		{
			get
			{
				return myWidth;
			}
		}
		public void drawStretchClipped(dxRECT canvas, dxRECT screenRect, IGraphics drawTo, double zoom, bool vertical)
		{
			// A rectangle wholly inside the canvas is drawn in full, skipping the source-rectangle
			// math.
			if (canvas.Contains(screenRect))
			{
				draw(screenRect.Rectangle, drawTo);
				return;
			}

			dxRECT interArea = (dxRECT)screenRect.Intersection(canvas);
			if (interArea.Left >= canvas.Left && interArea.Right <= canvas.Right && interArea.Top >= canvas.Top && interArea.Bottom <= canvas.Bottom)
			{
				dxRECT rect = null;
				if (vertical)
				{
					// Offsets are divided by zoom to get bitmap pixels: with screenRect.Left 10,
					// the canvas starting at 30 and zoom 2, the source starts at (30 - 10) / 2 =
					// 10. Right and bottom are capped at the bitmap size.
					rect = new dxRECT((interArea.Left - screenRect.Left) / zoom, 0.0, Math.Min((interArea.Right - screenRect.Left) / zoom, myWidth), Math.Min((interArea.Bottom - screenRect.Top) / zoom, myHeight));
				}
				else
				{
					rect = new dxRECT(0.0, (interArea.Top - screenRect.Top) / zoom, Math.Min((interArea.Right - screenRect.Left) / zoom, myWidth), Math.Min((interArea.Bottom - screenRect.Top) / zoom, myHeight));
				}
				// Brings the source into scaled-size units; Clip applies the inverse ratio when
				// the two sizes differ.
				rect.ScaleXY(myScaleWidth / (double)myWidth, myScaleHeight / (double)myHeight);
				Clip(interArea, rect, drawTo);
			}
		}

		public void drawClipped(dxRECT canvas, dxRECT screenRect, IGraphics drawTo, double zoom)
		{
			draw(screenRect.Rectangle, drawTo);
		}



		public void Clip(dxRECT RDest, dxRECT RSource, IGraphics drawTo)
		{
			try
			{
				//I draw an image to a rectangle from a rectangle to scale things that need scaling.
				if (myScaleWidth == myWidth && myScaleHeight == myHeight)
				{
					drawTo.DrawImage(myBitmap, RDest.Rectangle, RSource.Rectangle);
				}
				else
				{
					RSource.ScaleXY(myWidth / (double)myScaleWidth, (double)myHeight / myScaleHeight);
					drawTo.DrawImage(myBitmap, RDest.Rectangle, RSource.Rectangle);
				}
			}
			catch (Exception e)
			{

			}
		}

		public void draw(IRectangle RDest, IGraphics drawTo)
		{
			try
			{
				// A disposed sprite draws nothing rather than using a released bitmap.
				if (!IsDisposed)
					drawTo.DrawImage(myBitmap, RDest.Left, RDest.Top, RDest.Width, RDest.Height);
			}
			catch (Exception e)
			{

			}
		}

	}

}
