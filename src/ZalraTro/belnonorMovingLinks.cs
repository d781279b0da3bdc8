/*
 * Tracks links that are moved together: add flags each link as moving, and Release clears that
 * flag on all of them without emptying the list.
 */
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace ZalraTro
{
	public class belnonorMovingLinks
	{
		public belnonorMovingLinks()
		{
		}
		private List<dxLink> myLinks = new List<dxLink>();
		public void UndoSnapshot(IUndoManager undoManager)
		{
			foreach (dxLink link in myLinks)
			{
				link.UndoSnapShot(undoManager);
			}
		}

		public void AppendLinks(Selection selection)
		{
			// Pins are cleared first, so the selection holds only the pins of the current links.
			selection.ClearLinkedPins();
			foreach (dxLink link in myLinks)
			{
				selection.AddLinks(link.LinkedPins());
			}
		}

		public int Count
		{
			get
			{
				return myLinks.Count;
			}
		}

		public void draw(IGraphics g, DrawContext context)
		{
			foreach (dxLink v_Link in myLinks)
				v_Link.drawg(g, context);
		}

		public void Release()
		{
			foreach (dxLink link in myLinks)
			{
				link.IsMoving = false;
			}
		}

		public void add(dxLink link)
		{
			myLinks.Add(link);
			link.IsMoving = true;
		}

		/// <summary>
		/// Returns the live list, so changes made by callers affect this object.
		/// </summary>
		public List<dxLink> Links
		{
			get
			{
				return myLinks;
			}
		}
	}
}
