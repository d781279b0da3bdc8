/*
 * Represents a connection pin: it reads its position and numbers from XML, or from constructor,
 * and draw computes its screen box each time it is painted, optionally blitting a sprite.
 * drawOverlay must follow draw, since it positions everything from the myscreenRect that draw set;
 * it adds a net-coloured node, voltage markers or a short-circuit image, using brushes shared by
 * every pin. Moves are recorded and restored through the undo manager as screen rectangles, and
 * SnappedPinCoords turns a screen point into a grid-snapped text key built from the pin's centre.
 */
using System;
using com.solvaria;
using ZalraTro;
using com.solvaria.interfaces;
using com.solvaria.parameters;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
	public class dxoPin : DrawPrimitive, IUndoActionListener
	{
		private double myX;
		private double myY;
		
		private int myPinNumber;
		private int myPinIndex;
		private string myPinResourceId;
		private bool myDrawImage;
		
		/// <summary>
		/// Set from the draw context on every draw and cleared by Dispose, so getParent returns
		/// null before the first draw and after disposal.
		/// </summary>
		private GraphicEngine myRoot;
		
		//shared by all the pins to hold the overlay graphics:
		static private IBrush[] nodeBrush;
		private static IBrush VddBrush;
		private static IBrush GndBrush;
		private static IPoint[] points;
		
		public dxoPin (GraphicEngine g) : base(g)
		{
		}
		
		/// <summary>
		/// Sprite looked up by resource id in draw; a new lookup happens whenever the held id
		/// differs from myPinResourceId.
		/// </summary>
		private BELNONORDirectXSprite static_draw_cacheGraphic;
		private string static_draw_cacheGraphicId;
		
		public override void Dispose()
		{
			base.Dispose();
			myRoot = null;
		}
		
		public GraphicEngine getParent()
		{
			return myRoot;
		}
		
		public void UndoSnapShot(IUndoManager manager)
		{
			// The clone of the current screen rectangle is what Undo later restores for a PinMove.
			manager.AppendUndo(UndoableAction.PinMove,this, myscreenRect.clone());
		}
		
		public void Undo(IUndoManager manager, IUndoAction action)
		{
			UndoableAction undoa = action.ActionToUndo;
			if(undoa == UndoableAction.PinMove)
			{
				// Records the current rectangle before restoring the saved one, so the manager
				// gets a PinMove entry holding the position being replaced; other action kinds are
				// ignored.
				UndoSnapShot(manager);
				myscreenRect = (dxRECT)action.ActionParam;
			}
		}
		
		/// <summary>
		/// Converts a screen point to document units, scales by ten, and rounds each axis to the
		/// nearest multiple of 70, with a remainder of exactly 35 rounding down. Example: x 12.3
		/// gives 123, remainder 53, rounded up to 140; y 3.0 gives 30, remainder 30, rounded down
		/// to 0; the result is "140.0".
		/// </summary>
		static public string SnappedPinCoords(double zoom, double XScreen, double YScreen, double XOffset, double YOffset)
		{
			//calculate the pin code:
			double x = XScreen / zoom - XOffset;
			double y = YScreen / zoom - YOffset;
			int xc = (int)(10.0 * x);
			int yc = (int)(10.0 * y);
			int mod = xc % 70;
			
			if(mod > 35) xc += (70 - mod);
			else xc -= mod;
			
			mod = yc % 70;
			if(mod > 35) yc += (70 - mod);
			else yc -= mod;
			
			return xc.ToString() + "." + yc.ToString();
		}
		
		public string FusedCoords(double zoom, double XOffset, double YOffset)
		{
			// Uses the centre of the box computed by the last draw, so the key reflects where the
			// pin was last drawn.
			return SnappedPinCoords(zoom, myscreenRect.CenterX, myscreenRect.CenterY, XOffset, YOffset);
		}
		
		public void drawOverlay(DrawContext context, int netIndex, int runtimeFlags, bool voltageSource, bool voltageSink, double voltage)
		{			
			// Brushes and the three-point array are built once, on the first overlay drawn by any
			// pin, and reused afterwards; only slots 0 to 15 of the 30 are filled.
			if(nodeBrush == null)
			{
				nodeBrush = new IBrush[30];
				int opacity = 164;
				nodeBrush[0] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 255, 0, 255));
				nodeBrush[1] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 0, 164));
				nodeBrush[2] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 0, 255));
				nodeBrush[3] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 255, 255));
				nodeBrush[4] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 255, 255, 255));
				nodeBrush[5] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 255, 255, 0));
				nodeBrush[6] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 160, 160, 164));
				nodeBrush[7] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 192, 192, 192));
				nodeBrush[8] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 0, 0));
				nodeBrush[9] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 128, 0, 0));
				nodeBrush[10] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 128, 0));
				nodeBrush[11] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 0, 128));
				nodeBrush[12] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 0, 128, 128));
				nodeBrush[13] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 128, 0, 128));
				nodeBrush[14] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 128, 128, 0));
				nodeBrush[15] = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(opacity, 128, 128, 128));
				VddBrush = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.ColorRed);
				GndBrush = GraphicEngine.GX.createSolidBrush(GraphicEngine.GX.FromArgb(255, 0, 255, 0));
				points = GraphicEngine.GX.createPointArray(3);
			}
			int shortCircuitFlag = (int)BreadBoardFlag.ShortCircuit;
			// A short-circuit flag replaces every other marker with the short-circuit image sized
			// to the pin box.
			if((runtimeFlags & shortCircuitFlag) != 0)
			{
				//draw the short symbol instead of the overlay symbol
				context.drawOnto.DrawImage(DrawContext.ImageShortCircuit, myscreenRect.Left, myscreenRect.Top, myscreenRect.Width, myscreenRect.Height);
				return;
			}
			
			// Node size scales with zoom; at zoom 2 the radius is 14 and the diameter 28.
			int nodeRadius = (int)(7.0 * context.Zoom);
			int nodeDiameter = (int)(14.0 * context.Zoom);
			// Keeps the low four bits, so the net index always picks a filled brush from 0 to 15;
			// for example net 19 uses brush 3.
			int ourNetIndex = netIndex & 0x0f;
			//Draw the node:
			context.drawOnto.FillEllipse(nodeBrush[ourNetIndex], myscreenRect.CenterX - nodeRadius, myscreenRect.CenterY - nodeRadius, nodeDiameter, nodeDiameter);
			
			//Draw the voltage source:
			if(voltageSource || voltageSink)
			{
				// Triangle with half-width 5 at zoom 1, centred on the pin; a source points its
				// apex up, a sink points it down.
				double halfbase = 5.0 * context.Zoom;
				if(voltageSource) //V+/GND
				{
					points[0].X = myscreenRect.CenterX;
					points[0].Y = myscreenRect.CenterY - halfbase;
					points[1].X = myscreenRect.CenterX + halfbase;
					points[1].Y = myscreenRect.CenterY + halfbase;
					points[2].X = myscreenRect.CenterX - halfbase;
					points[2].Y = myscreenRect.CenterY + halfbase;
				}
				else //V-/GND
				{
					points[0].X = myscreenRect.CenterX;
					points[0].Y = myscreenRect.CenterY + halfbase;
					points[1].X = myscreenRect.CenterX + halfbase;
					points[1].Y = myscreenRect.CenterY - halfbase;
					points[2].X = myscreenRect.CenterX - halfbase;
					points[2].Y = myscreenRect.CenterY - halfbase;
				}
				// Only exactly 0.0 (green) or 1.0 (red) fills the marker; any other voltage leaves
				// just the net node.
				if(voltage == 0.0)
				{
					context.drawOnto.FillPolygon(GndBrush, points);
					context.drawOnto.DrawPolygon(GraphicEngine.GX.PensBlack, points);
				}
				else if(voltage == 1.0)
				{
					context.drawOnto.FillPolygon(VddBrush, points);
					context.drawOnto.DrawPolygon(GraphicEngine.GX.PensDarkRed, points);
				}
			}
			else
			{
				if(voltage == 0.0)
				{
					// Without a source or sink, a 4 by 4 square at the centre shows the same 0.0
					// or 1.0 level.
					context.drawOnto.FillRectangle(GndBrush, myscreenRect.CenterX - 2, myscreenRect.CenterY - 2, 4, 4);
				}
				else if(voltage == 1.0)
				{
					context.drawOnto.FillRectangle(VddBrush, myscreenRect.CenterX - 2, myscreenRect.CenterY - 2, 4, 4);
				}
				
			}
			
			
		}
		
		public override dxRECT draw(DrawContext context)
		{
			myRoot = context.g; //set the root graphic engine
			
			if(myDrawImage)
			{
				if(static_draw_cacheGraphicId != myPinResourceId)
				{
					static_draw_cacheGraphic = GraphicEngine.DirectXResources.GetSprite(myPinResourceId);
				}
				
				// Centres the sprite on myX, myY in document units and maps that box to screen
				// space through the global transform.
				myscreenRect = (dxRECT)context.GlobalTransform.getBOXRECT(myX - static_draw_cacheGraphic.width / 2,
																		myY - static_draw_cacheGraphic.height / 2,
																		static_draw_cacheGraphic.width, 
																		static_draw_cacheGraphic.height);
				//blit the unselected sprite:
				if(context.canvas.Contains(myscreenRect) && context.visible)
				{
					static_draw_cacheGraphic.draw(myscreenRect.Rectangle, context.drawOnto);
				}
			}
			else
			{
				// Without an image the pin still gets a fixed 24 by 24 box around its position,
				// which the overlay and FusedCoords rely on.
				myscreenRect = (dxRECT)context.GlobalTransform.getBOXRECT(myX - 12.0, myY - 12.0, 24.0, 24.0);
			}
			// The pin registry decides whether to mark this pin; when it returns true a radius-10
			// circle is drawn at the centre.
			if(context.g.globalPins.updatePin(this, context))
				context.drawCircle(GraphicEngine.GX.PensBlack, myscreenRect.CenterX, myscreenRect.CenterY, 10);
			
			return myscreenRect;
		}
		
		public int PinIndex
		{
			get
			{
				return myPinIndex;
			}
		}
		
		public int getPinNumber
		{
			get
			{
				return myPinNumber;
			}
		}
		
		/// <summary>
		/// Stores the raw XML and reads position, index and number; an unconvertible value returns
		/// false, keeping any attributes read before it.
		/// </summary>
		public override bool parseXML(IopenBELNONORXmlNode xml)
		{
			try
			{
				myXML = xml.OuterXml;
				myDrawImage = false;
				
				foreach (IopenBELNONORXmlNode attrbNode in xml.Attributes)
				{
					switch (attrbNode.Name)
					{
						case "x":
							myX = BELNONORConverter.ToDouble(attrbNode.Value);
							break;
						case "y":
							myY = BELNONORConverter.ToDouble(attrbNode.Value);
							break;
						case "index":
							myPinIndex = Convert.ToInt32(attrbNode.Value);
							break;
						// A pin number clears the image id and flag, so an XML-defined pin draws
						// only its default box.
						case "pin":
							myPinNumber = Convert.ToInt32(attrbNode.Value);
							myPinResourceId = "";
							myDrawImage = false;
							break;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// An empty or null image id turns sprite drawing off.
		/// </summary>
		public void constructor(double x, double y, string pinImageId)
		{			
			myX = x;
			myY = y;
			myPinResourceId = pinImageId;
			myDrawImage = !string.IsNullOrEmpty(pinImageId);
		}
		
		public int XCoordAbs
		{
			get
			{
				// Convert.ToInt32 rounds to the nearest integer with halves going to the even one,
				// so 2.5 gives 2 and 3.5 gives 4.
				return System.Convert.ToInt32(myX);
			}
		}
		
		public int YCoordAbs
		{
			get
			{
				return System.Convert.ToInt32(myY);
			}
		}
	}
}
