/*
 * Adapts a frame controller to the SVG frame interface by forwarding node appends, rotation,
 * scaling, translation, shifts, clearing, bounds and visibility unchanged to the controller in
 * myFrameRef. createFrame asks the controller for a child and wraps it in a new SVGFrame, so child
 * frames forward in the same way.
 */
using com.solvaria.interfaces;
using System;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.svg
{
	[ComVisible(true)]
	public class SVGFrame : IopenVBBSVGFrame
	{
		private IopenBELNONORFrameControl myFrameRef;

		public SVGFrame(IopenBELNONORFrameControl controller)
		{
			myFrameRef = controller;
		}

		void IopenVBBSVGFrame.appendFrame(IopenVBBSVGFrame frame)
		{
			try
			{
			}
			catch (Exception)
			{
			}
		}

		void IopenVBBSVGFrame.append(IopenBELNONORXmlNode node)
		{
			myFrameRef.append(node);
		}

		/// <summary>
		/// The returned wrapper owns the child controller and disposes it in its own Dispose.
		/// </summary>
		public IopenVBBSVGFrame IopenVBBSVGFrame_createFrame()
		{
			return new SVGFrame(myFrameRef.createFrame());
		}

		IopenVBBSVGFrame IopenVBBSVGFrame.createFrame()
		{
			return this.IopenVBBSVGFrame_createFrame();
		}

		public void IopenVBBSVGFrame_rotate(int angle)
		{
			myFrameRef.rotate(angle);
		}

		void IopenVBBSVGFrame.rotate(int angle)
		{
			this.IopenVBBSVGFrame_rotate(angle);
		}

		/// <summary>
		/// The one-factor and two-factor forms call the controller's matching scalor overloads.
		/// </summary>
		public void IopenVBBSVGFrame_scalor(float scaled)
		{
			myFrameRef.scalor(scaled);
		}

		void IopenVBBSVGFrame.scalor(float scaled)
		{
			this.IopenVBBSVGFrame_scalor(scaled);
		}

		public void IopenVBBSVGFrame_scalor(float scaleX, float scaleY)
		{
			myFrameRef.scalor(scaleX, scaleY);
		}

		void IopenVBBSVGFrame.scalor(float scaleX, float scaleY)
		{
			this.IopenVBBSVGFrame_scalor(scaleX, scaleY);
		}
		public void IopenVBBSVGFrame_translate(float x, float y)
		{
			myFrameRef.translate(x, y);
		}

		void IopenVBBSVGFrame.translate(float x, float y)
		{
			this.IopenVBBSVGFrame_translate(x, y);
		}

		public void IopenVBBSVGFrame_shiftX(float x)
		{
			myFrameRef.shiftX(x);
		}

		void IopenVBBSVGFrame.shiftX(float x)
		{
			this.IopenVBBSVGFrame_shiftX(x);
		}

		public void IopenVBBSVGFrame_shiftY(float y)
		{
			myFrameRef.shiftY(y);
		}

		void IopenVBBSVGFrame.shiftY(float y)
		{
			this.IopenVBBSVGFrame_shiftY(y);
		}

		public void IopenVBBSVGFrame_clearAll()
		{
			myFrameRef.clearAll();
		}

		void IopenVBBSVGFrame.clearAll()
		{
			this.IopenVBBSVGFrame_clearAll();
		}

		/// <summary>
		/// Disposes the controller once and clears the reference, so repeated calls do nothing. No
		/// other member may be used afterwards, because those members use myFrameRef without a null
		/// check.
		/// </summary>
		public void Dispose()
		{
			if (myFrameRef != null)
			{
				myFrameRef.Dispose();
				myFrameRef = null;
			}
		}

		public IRectangle Bounds
		{
			get 
			{ 
				return myFrameRef.Bounds; 
			}
		}

		/// <summary>
		/// Write-only: the value is passed to the controller's setvisible.
		/// </summary>
		public bool Visible
		{
			set
			{
				myFrameRef.setvisible(value);
			}
		}
	}
}
