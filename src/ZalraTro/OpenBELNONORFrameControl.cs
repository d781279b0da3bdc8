using ZalraTro.Interfaces;
using com.solvaria.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraTro;

namespace ZalraTro
{
	public class OpenBELNONORFrameControl : IopenBELNONORFrameControl
	{
		#region Private Members
		/// <summary>
		/// Stores a reference to the parent of this control
		/// </summary>
		private dxFrame myParent;

		/// <summary>
		/// Stores a reference to the frame it maintains.
		/// </summary>
		private dxFrame myFrame;

		/// <summary>
		/// Stores references to all child frames
		/// </summary>
		private List<dxFrame> myChildFrames;

		/// <summary>
		/// Indicates that this instance has already been disposed
		/// </summary>
		private bool _disposed = false;
		#endregion

		#region Constructor
		public OpenBELNONORFrameControl(dxFrame frame, dxFrame parent)
		{
			myFrame = frame;
			myParent = parent;
			myChildFrames = new List<dxFrame>();
		}
		#endregion

		#region IopenBELNONORFrameControl Members

		/// <summary>
		/// Child frames are disposed before the owned frame, and the parent is only released, never
		/// disposed. After this call, appendFrame throws because the child list is null.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
				return;

			_disposed = false;

			if (myChildFrames != null)
			{
			    foreach (dxFrame frame in myChildFrames)
				{
					frame.Dispose();
				}
				myChildFrames.Clear();
				myChildFrames = null;
			}

			if (myParent != null)
			{
				myParent = null;
			}

			if (myFrame != null)
			{
				myFrame.Dispose();
				myFrame = null;
			}
		}

		public IRectangle Bounds
		{
			get
			{
				try
				{
					// Any failure getting the screen rectangle, such as a disposed or null frame,
					// makes Bounds return null rather than throw.
					return((IDXRenderable)myFrame).getScreenRECT().Rectangle;
				}
                catch (Exception ex)
				{ }
				return null;
			}
		}

		/// <summary>
		/// Only frames added here are disposed with this control. Frames returned by createFrame
		/// are not tracked in this list.
		/// </summary>
		public void appendFrame(dxFrame frame)
		{
			myChildFrames.Add(frame);
		}

		public void setvisible(bool visible)
		{
			myFrame.setvisible(visible);
		}



		/// <summary>
		/// Translates the frame on screen
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void translate(double x, double y)
		{
			myFrame.translate(x, y);
		}

		/// <summary>
		/// Shifts the frame on screen position from its current location
		/// </summary>
		/// <param name="x"></param>
		public void shiftX(double x)
		{
			myFrame.shiftX(x);
		}

		/// <summary>
		/// Shifts the frame on screen position from its current location
		/// </summary>
		/// <param name="y"></param>
		public void shiftY(double y)
		{
			myFrame.shiftY(y);
		}

		/// <summary>
		/// scales the frame and its contents uniformly by the amount specified
		/// </summary>
		/// <param name="scaled"></param>
		public void scalor(double scaled)
		{
			myFrame.scalor(scaled);
		}

		/// <summary>
		/// scales the frame and its contents by the x- and y- amount specified
		/// </summary>
		/// <param name="scaleX"></param>
		/// <param name="scaleY"></param>
		public void scalor(double scaleX, double scaleY)
		{
			myFrame.scalor(scaleX, scaleY);
		}

		/// <summary>
		/// Applies a rotation to a frame
		/// </summary>
		/// <param name="angle"></param>
		public void rotate(int angle)
		{
			myFrame.rotate(angle);
		}

		/// <summary>
		/// Appends a node to the frame.
		/// </summary>
		/// <param name="node"></param>
		public void append(IopenBELNONORXmlNode node)
		{
			myFrame.AppendNode(node);
		}

		/// <summary>
		/// Used to clear all objects from the frame.
		/// </summary>
		public void clearAll()
		{
			myFrame.ClearAll();
		}

		/// <summary>
		/// Used to create a new frame as part of the current frame.
		/// </summary>
		/// <returns>the newly created child frame</returns>
		public IopenBELNONORFrameControl createFrame()
		{
			return myFrame.createFrame();
		}
		#endregion
	}
}
