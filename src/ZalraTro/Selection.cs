/*
 * Keeps the editor's current selection of renderable objects and answers typed queries over it,
 * such as frames, their components, links and pins. The list mySelectedObjects is the shared
 * state. add, toggle, remove and RemoveLockedComponents change it and null the allPins cache, so
 * getAllSelectedPins rebuilds it on its next call. clear also moves the old list into
 * myPreviouslySelectedObjects for the same-object check. Bulk edits, such as moving flags, link
 * styling, rotation, scaling and property bags, fan out to each matching object, and draw paints
 * dotted boxes plus a resize grip.
 */
using System.Collections.Generic;
using System;
using ZalraTro.Interfaces;
using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.parameters;

namespace ZalraTro
{
    public class Selection
	{
		
		/// <summary>
		/// Distinct powers of two, so modes can be OR-ed into one int; for example SET | APPEND
		/// gives 12.
		/// </summary>
		public const int SELECTION_SINGLE = 1;
		public const int SELECTION_WINDOW = 2;
		public const int SELECTION_SET = 4;
		public const int SELECTION_APPEND = 8;
		public const int SELECTION_REMOVE = 16;


        /// <summary>
        /// Set only by clear, which moves the outgoing list here; read by
        /// isPreviousSelectedSameAsCurrentlySelected.
        /// </summary>
        private List<IDXRenderable> myPreviouslySelectedObjects;
        /// <summary>
        /// Lazy cache filled by getAllSelectedPins; members that change which objects are selected
        /// set it to null so it is rebuilt.
        /// </summary>
        private Dictionary<string, pinRef> allPins;

        /// <summary>
        /// Engine given at construction; used for undo entries in EditSelectedLinksColor and handed
        /// on to the Selection made by Copy.
        /// </summary>
        private GraphicEngine myDX;

        public Selection(GraphicEngine dx)
		{
			myDX = dx;
		}

		/// <summary>
		/// Insertion-ordered list of selected objects; add and toggle keep it free of duplicates.
		/// </summary>
		private List<IDXRenderable> mySelectedObjects = new List<IDXRenderable>();
		private Dictionary<string, pinRef> linkedPins_ = new Dictionary<string, pinRef>();
		public int Count
		{
			get
			{
				// Returns 0 when the list reference is null, which can happen if constructor was
				// passed null.
				if (mySelectedObjects == null)
				{
					return 0;
				}
				else
				{
					return mySelectedObjects.Count;
				}
			}
		}
		
		public int SelectionOperator {get; set;}
		
		public Dictionary<string, pinRef> LinkedPins
		{
			get
			{
				return linkedPins_;
			}
		}
		
		public bool IsEmpty
		{
			get
			{
				return mySelectedObjects.Count == 0;
			}
		}
		
		/// <summary>
		/// Despite its name this is an ordinary method: it adopts the caller's list by reference
		/// and starts a fresh linked-pin dictionary, while allPins and the previous selection stay
		/// as they were.
		/// </summary>
		public void constructor(List<IDXRenderable> c)
		{
			mySelectedObjects = c;
			linkedPins_ = new Dictionary<string, pinRef>();

        }

		public bool isPreviousSelectedSameAsCurrentlySelected()
		{
			// True only when both selections hold exactly one object and it is the same reference;
			// previous [A] and current [A] give true, while [A] and [A, B] give false.
			if (myPreviouslySelectedObjects != null && mySelectedObjects != null && myPreviouslySelectedObjects.Count == 1 && mySelectedObjects.Count == 1 && myPreviouslySelectedObjects[0] == mySelectedObjects[0])
			{
				return true;
			}
			return false;
		}
		
		public List<IDXComponentCallback> getSelectedComponents()
		{
			List<IDXComponentCallback> selectedComponents = new List<IDXComponentCallback>();
			
			// Only frame instances with a non-null component contribute; if two frames share a
			// component, it appears twice.
			foreach (IDXRenderable x in mySelectedObjects)
			{
				if (x is dxoFrameInstance)
				{
					if (((dxoFrameInstance) x).component != null)
					{
						selectedComponents.Add(((dxoFrameInstance) x).component);
					}
				}
			}
			
			return selectedComponents;
		}

		public bool IsComponentSelected(IDXComponentCallback c)
		{
			// Matches either a frame whose component is c, or an entry that is itself c.
			foreach (IDXRenderable x in mySelectedObjects)
			{
				if (x is dxoFrameInstance)
				{
					if (((dxoFrameInstance) x).component != null && ((dxoFrameInstance) x).component == c)
					{
						return true;
					}
				}
				else if (x is IDXComponentCallback && c == x)
				{
					return true;
				}
			}
			
			return false;
		}
		
        /// <summary>
        /// Keeps the selected objects whose runtime type is T, in selection order.
        /// </summary>
        public List<T> Selected<T>() {
             List<T> selection = new List<T>();
            foreach (IDXRenderable o in mySelectedObjects) {
                if (o is T) {  selection.Add((T)o);  }
            }
            return selection;
        } 
		/// <summary>
		/// Same filter as getSelectedComponents, but it returns the frames themselves rather than
		/// their components.
		/// </summary>
		public List<dxoFrameInstance> SelectedRootComponents()
		{
			List<dxoFrameInstance> selectedComponents = new List<dxoFrameInstance>();
			
			foreach (IDXRenderable dx in mySelectedObjects)
			{
				if (dx is dxoFrameInstance)
				{
					dxoFrameInstance v = (dxoFrameInstance) dx;
					if (v.component != null)
					{
						selectedComponents.Add(v);
					}				
				}
			}
			return selectedComponents;
		}
		
		/// <summary>
		/// Used as a set of component Ids, with each Id stored as its own value; duplicate Ids
		/// collapse to one entry.
		/// </summary>
		public Dictionary<int, int> SelectedComponentsLookup()
		{
			Dictionary<int, int> selectedComponents = new Dictionary<int, int>();
			
			foreach (IDXRenderable dx in mySelectedObjects)
			{
				if (dx is dxoFrameInstance && ((dxoFrameInstance) dx).component != null)
				{
					int id = ((dxoFrameInstance) dx).component.Id;
					if (!selectedComponents.ContainsKey(id))
					{
						selectedComponents.Add(id, id);
					}
				}
			}
			return selectedComponents;
		}
		
		/// <summary>
		/// Collects the pins of every selected link without repeats; the Contains check scans the
		/// list, so the cost grows with the square of the pin count.
		/// </summary>
		public List<pinRef> SelectedLinksLookup()
		{
			List<pinRef> links = new List<pinRef>();
			
			foreach (IDXRenderable dx in mySelectedObjects)
			{
				if (dx is dxLink)
				{
					foreach (pinRef pin in ((dxLink) dx).LinkedPins())
					{
						if (!links.Contains(pin))
						{
							links.Add(pin);
						}
					}
				}
			}
			return links;
		}

		public List<dxoFrameInstance> getSelectedFrameInstances()
		{
			List<dxoFrameInstance> objs = new List<dxoFrameInstance>();
			foreach (IDXRenderable x in mySelectedObjects)
			{
				if (x is dxoFrameInstance)
				{
					objs.Add((dxoFrameInstance) x);
				}
			}
			return objs;
		}

		/// <summary>
		/// Null unless exactly one object is selected and it is a frame; also null when that frame
		/// has no component.
		/// </summary>
		public IDXComponentCallback getSingleSelectedComponent()
		{
			if (mySelectedObjects.Count == 1 && mySelectedObjects[0] is dxoFrameInstance)
			{
				return ((dxoFrameInstance) mySelectedObjects[0]).component;
			}
			else
			{
				return null;
			}
		}
		
		public dxoFrameInstance getSingleSelectedFrame()
		{
			if (mySelectedObjects.Count == 1 && mySelectedObjects[0] is dxoFrameInstance)
			{
				return (dxoFrameInstance) mySelectedObjects[0];
			}
			else
			{
				return null;
			}
		}
		
		public bool isSingleSelectedLink()
		{
			if (mySelectedObjects.Count == 1)
			{
				if (mySelectedObjects[0] is dxLink)
				{
					return true;
				}
			}
			return false;
		}
		
		public dxLink getSingleSelectedLink()
		{
			if (mySelectedObjects.Count == 1 && mySelectedObjects[0] is dxLink)
			{
				return (dxLink) mySelectedObjects[0];
			}
			else
			{
				return null;
			}
		}
		
        public List<IDXRenderable> getSelectedObjects { get { return mySelectedObjects; } }
		
		/// <summary>
		/// Gathers the locked frames first and removes them afterwards, because removing from a
		/// List inside its own foreach throws InvalidOperationException.
		/// </summary>
		public void RemoveLockedComponents()
		{
			List<IDXRenderable> locked = new List<IDXRenderable>();
			
			foreach (IDXRenderable o in mySelectedObjects)
			{
				if (o != null && o is dxoFrameInstance && ((dxoFrameInstance) o).Locked)
				{
					locked.Add(o);
				}
			}

            foreach (IDXRenderable l in locked)
			{
				mySelectedObjects.Remove(l);
			}
			allPins = null;
		}
		
		/// <summary>
		/// Locked frames are skipped, and so are their components; selected objects that are not
		/// frames are always flagged.
		/// </summary>
		public void markAsMoving()
		{
			IDXRenderable o = null;
			
			foreach (IDXRenderable obj in mySelectedObjects)
			{
				o = obj;
                if (o != null)
				{
					if (o is dxoFrameInstance)
					{
						dxoFrameInstance dx = (dxoFrameInstance) o;
						if (!dx.Locked)
						{
							o.IsMoving = true;
							if (dx.component != null)
							{
								dx.component.IsMoving = true;
							}
						}
					}
					else
					{
						o.IsMoving = true;
					}
				}
			}
		}

		/// <summary>
		/// Clears the flag on every object, locked frames included, and marks each frame's
		/// component dirty so it is redrawn or recomputed.
		/// </summary>
		public void markAsNotMoving()
		{
			foreach (IDXRenderable o in mySelectedObjects)
			{
				if (o != null)
				{
					o.IsMoving = false;
					if (o is dxoFrameInstance)
					{
						dxoFrameInstance dx = (dxoFrameInstance) o;
						if (dx.component != null)
						{
							dx.component.IsMoving = false;
							dx.component.IsDirty = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// A non-empty cache is returned as is, even if a different engine is passed; an empty
		/// result is rebuilt on every call. Only direct children that are frame instances are
		/// scanned, and the engine's globalPins adds their pins.
		/// </summary>
		public Dictionary<string, pinRef> getAllSelectedPins(GraphicEngine g)
		{
            if (allPins != null && allPins.Count > 0)
            {
                return allPins;
            }

            List<IDXRenderable> childrenObj = null;
            allPins = new Dictionary<string, pinRef>();

			foreach (IDXRenderable o in mySelectedObjects)
			{
				if (o != null)
				{
					childrenObj = o.getChildren();
					if (childrenObj != null)
					{
						foreach (IDXRenderable child in childrenObj)
						{
							if (child is dxoFrameInstance)
							{
                                g.globalPins.appendPinsFromFrameInstance(child, allPins);
							}
						}
					}
				}
			}
            
			return allPins;
		}
		
		public Selection paste(GraphicEngine g)
		{
			return null;
		}
		
		/// <summary>
		/// Shallow copy: a new list holding the same object references and a fresh linked-pin
		/// dictionary; the previous selection and the pin cache are not carried over.
		/// </summary>
		public Selection Copy()
		{
			Selection newSelection = new Selection(myDX);
			newSelection.constructor(Clone(mySelectedObjects));
			return newSelection;
		}
		
		/// <summary>
		/// Forwards to each selected object in selection order; a null entry here would throw
		/// NullReferenceException.
		/// </summary>
		public void fillPropertyBag(int action, dxPropertyBag bag)
		{
			foreach (IDXRenderable o in mySelectedObjects)
			{
				o.fillPropertyBag(action, bag);
			}
		}
		
		public void emptyPropertyBag(int action, dxPropertyBag bag)
		{
			foreach (IDXRenderable o in mySelectedObjects)
			{
				o.emptyPropertyBag(action, bag);
			}
		}
		
		private Dictionary<string, dxoPin> getPinsSubSet()
		{
			Dictionary<string, dxoPin> pins = new Dictionary<string, dxoPin>();
			
			foreach (IDXRenderable dx in mySelectedObjects)
			{
				if (dx is dxoPin)
				{
					// Dictionary.Add throws ArgumentException if two selected pins share an object
					// key.
					pins.Add(dx.getObjectKey(), (dxoPin) dx);
				}
			}
			
			return pins;
		}
		
		public void extendSelectionToDependents(dxLinks links)
		{
		}	
		
        /// <summary>
        /// Copies the references only, so both lists point at the same objects.
        /// </summary>
        public List<IDXRenderable> Clone(List<IDXRenderable> a)
		{
			List<IDXRenderable> b = new List<IDXRenderable>();

            foreach (IDXRenderable dx in a)
			{
				b.Add(dx);
			}
			return b;
			
		}

        /// <summary>
        /// Keeps a's order and any duplicates within a, then appends the items of b that are not
        /// yet present.
        /// </summary>
        public List<IDXRenderable> union(List<IDXRenderable> a, List<IDXRenderable> b)
		{
			List<IDXRenderable> c = Clone(a);

            foreach (IDXRenderable dx in b)
			{
				if (! c.Contains(dx))
				{
					c.Add(dx);
				}
			}
			
			return c;
		}
		
		/// <summary>
		/// Records the old color as an undo entry before overwriting it; links already in the
		/// target color are skipped. Returns true if any link changed.
		/// </summary>
		public bool EditSelectedLinksColor(String color)
		{
			bool changes = false;
            changes = false;
			foreach (IDXRenderable x in mySelectedObjects)
            {
				if (x is dxLink)
				{
					dxLink link = (dxLink) x;
					if (link.ColorName != color)
					{
						myDX.UndoManager.AppendUndo(UndoableAction.LinkColor, link, link.ColorName);
						link.ColorName = color;
						changes = true;
					}
				}
			}
			return changes;
		}
		
		/// <summary>
		/// Changes width in place for links that differ, and records no undo entry.
		/// </summary>
		public bool editSelectedLinksWidth(int w)
		{
			bool changes = false;
			object o = null;
            changes = false;
            foreach (IDXRenderable x in mySelectedObjects)
            {
                o = x;
                if ((o is dxLink) && (((dxLink) o).width != w))
				{
					((dxLink) o).width = w;
					changes = true;
				}
			}
			return changes;
		}
		
		/// <summary>
		/// Same pattern as the width edit, applied to the shape code.
		/// </summary>
		public bool editSelectedLinksShape(int shape)
		{
			bool changes = false;
            object o = null;
            changes = false;
			foreach (IDXRenderable x in mySelectedObjects)
			{
                o = x;
                if ((o is dxLink) && (((dxLink) o).shape != shape))
				{
					((dxLink) o).shape = shape;
					changes = true;
				}
			}
			return changes;
		}

		public void addAll(List<IDXRenderable> c)
		{
			foreach (IDXRenderable dx in c)
			{
				add(dx);
			}
		}

		/// <summary>
		/// == on the interface type compares references, so an equal but separate object is not
		/// found.
		/// </summary>
		public bool exists(IDXRenderable obj)
		{
			foreach (IDXRenderable dx in mySelectedObjects)
			{
				if (dx == obj)
				{
					return true;
				}
			}

			return false;

		}
		
		/// <summary>
		/// Resets the pin cache even when obj was not selected.
		/// </summary>
		public void remove(IDXRenderable obj)
		{
			mySelectedObjects.Remove(obj);
			allPins = null;
		}
		
		/// <summary>
		/// Adds obj if absent and removes it if present; the cache is reset even when obj is null,
		/// and any exception is swallowed.
		/// </summary>
		public void toggle( IDXRenderable obj)
		{
			 try {
				 if (obj != null)
				{
					if (mySelectedObjects.Contains(obj))
					{
						mySelectedObjects.Remove(obj);
					}
					else
					{
						mySelectedObjects.Add(obj);
					}
				}
				//forces a recompute lazzy thinkin laternative
				allPins = null;
			} catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Null and already-selected objects are ignored, and the cache is reset only when
		/// something is actually added.
		/// </summary>
		public void add(IDXRenderable obj)
		{
            if (obj != null && !mySelectedObjects.Contains(obj))
            {
                mySelectedObjects.Add(obj);
			//forces a recompute lazzy thinkin laternative
				allPins = null;
            }
		}
		
		public void ClearLinkedPins()
		{
			linkedPins_ = new Dictionary<string, pinRef>();
		}		
		
		/// <summary>
		/// Keyed by each pin's object key; the first pin seen for a key is kept.
		/// </summary>
		public void AddLinks(List<pinRef> pins)
		{
			foreach (pinRef pin in pins)
			{
				if (!linkedPins_.ContainsKey(pin.getObjectKey))
				{
					linkedPins_.Add(pin.getObjectKey, pin);
				}
			}
		}		
		
		/// <summary>
		/// A new list is created instead of calling Clear, so the reference saved as the previous
		/// selection keeps its contents.
		/// </summary>
		public void clear()
		{
			myPreviouslySelectedObjects = mySelectedObjects;
			mySelectedObjects = new List<IDXRenderable>();
			allPins = null;
			ClearLinkedPins();
		}
		
		/// <summary>
		/// Throws ArgumentOutOfRangeException when i is outside 0 to Count - 1.
		/// </summary>
		public IDXRenderable getSelectedObject(int i)
		{
			return mySelectedObjects[i];
		}
		
        public void draw(GraphicEngine parent, IGraphics drawOnto, double dx, double dy)
		{
			dxWindow range = null;
			int i = 0;
			IDXRenderable obj = null;
			// The dotted pen takes the engine's selection color; both pens are reused for every
			// object.
			IPen penDotted = GraphicEngine.GX.createdPenDotted(parent.SelectedBoxColor, 1);
			IPen penBlack = GraphicEngine.GX.PensBlack;

            foreach (IDXRenderable x in mySelectedObjects)
			{
				obj = x;
                if (obj != null)
				{
					if (obj is dxLink)
					{
						range = ((dxLink) obj).createWindow(parent);
					}
					else
					{
						range = new dxWindow();
						range.constructorRECT(obj.getScreenRECT(), parent);
					}

					// Offsets each box by dx, dy before drawing.
					range.Shift(dx, dy);

					bool showResize = false;
					// The resize grip appears only when the whole selection is one frame whose
					// component is resizable.
					if (mySelectedObjects.Count == 1)
					{
						if (obj is dxoFrameInstance)
						{
							showResize = ((dxoFrameInstance) obj).component != null && ((dxoFrameInstance) obj).component.IsResizable;
						}
					}

					if (range.count == 1)
					{
						// Pads the box outwards: left 10, top 20, width 30 draws from x 8 with
						// width 32.
						drawOnto.DrawRectangle(penDotted, Convert.ToInt32(range.left - 2), Convert.ToInt32(range.top - 2), Convert.ToInt32(range.width + 2), Convert.ToInt32(range.Height + 2));
						if (showResize)
						{
                            // Grip anchor near the bottom-right corner; with left 10 and width 30,
                            // x_ is 38 and the 14-pixel white square spans x 27 to 41.
                            int x_ = (int)(range.left + range.width - 2);
                            int y_ = (int)(range.top + range.Height - 1);
							drawOnto.FillRectangle(drawOnto.BrushesWhite, x_ - 11, y_ - 11, 14, 14);
							drawOnto.DrawRectangle(penBlack, x_ - 11, y_ - 11, 14, 14);

							// Each arrowhead has legs of length d; the second one is drawn after
							// shifting the anchor 9 pixels up and left.
							int d = 7;
							drawOnto.DrawLine(penBlack, x_ - d, y_, x_, y_ - d);
							drawOnto.DrawLine(penBlack, x_ - d, y_, x_, y_);
							drawOnto.DrawLine(penBlack, x_, y_, x_, y_ - d);
							x_ -= 9;
							y_ -= 9;
							drawOnto.DrawLine(penBlack, x_, y_ + d, x_ + d, y_);
							drawOnto.DrawLine(penBlack, x_, y_ + d, x_, y_);
							drawOnto.DrawLine(penBlack, x_, y_, x_ + d, y_);
						}
					}
					else
					{
						// Multi-box windows are walked by setting currentBox, which makes left,
						// top, width and Height describe box i.
						i = 0;
						while (i <= range.count - 1)
						{
							range.currentBox = i;
							drawOnto.DrawRectangle(penDotted, Convert.ToInt32(range.left - 2), Convert.ToInt32(range.top - 2), Convert.ToInt32(range.width + 4), Convert.ToInt32(range.Height + 4));
							i +=1;
						}
					}
				}

			}
		}
		
		public Dictionary<string, dxLink> getSelectedLinksLookup()
		{
			Dictionary<string, dxLink> links = new Dictionary<string, dxLink>();
			IDXRenderable obj = null;

            foreach (IDXRenderable x in mySelectedObjects)
			{
				obj = x;
                if (obj is dxLink)
				{
					// Dictionary.Add throws if two selected links share an object key.
					links.Add(obj.getObjectKey(), (dxLink) obj);
				}
			}
			
			return links;
		}
		
		public string getSelectedLinksXML()
		{
			IDXRenderable obj = null;
			// Links go into one group, and junctions go into a second group that is appended only
			// when at least one junction is present; a single link and no junction gives the links
			// group alone inside the links element.
			String vXML = "<links><g id=\"NETLIST_REPRESENTATION\" stroke=\"blue\" stroke-width=\"1\">";
			String vXMLjunctions = "<g id =\"JUNCTIONS\" stroke=\"black\" fill=\"black\">";
			int nr_junctions = 0;

            foreach (IDXRenderable x in mySelectedObjects)
			{
				obj = x;
                if (obj is dxLink)
				{
					vXML += obj.exportXML(0, null);
				}
				if (obj is dxJunction)
				{
					vXMLjunctions += obj.exportXML(0, null);
					nr_junctions +=1;
				}
			}

			vXML += "</g>";
			if (nr_junctions != 0)
			{
				vXML += vXMLjunctions + "</g>";
			}
			vXML += "</links>";
			
			return vXML;
		}
		
		public void rotateLeft()
		{
			object o = null;
			// Only frame instances are rotated; other selected objects are left as they are.
			foreach (IDXRenderable obj in mySelectedObjects)
			{
				o = obj;
                if (o is dxoFrameInstance)
				{
					((dxoFrameInstance) o).rotateLeft();
				}
			}
		}

		public void rotateRight()
		{
			object o = null;
			foreach (IDXRenderable obj in mySelectedObjects)
			{
				o = obj;
                if (o is dxoFrameInstance)
				{
					((dxoFrameInstance) o).rotateRight();
				}
			}
		}

		/// <summary>
		/// The first frame sets the bounds and later frames expand them; with no frames selected,
		/// the new dxRECT is returned untouched.
		/// </summary>
		private dxRECT computeSelectedxRECT()
		{
			dxRECT r = new dxRECT();
			bool firstTime = true;
			
			foreach (IDXRenderable x in mySelectedObjects)
			{
				if (x is dxoFrameInstance)
				{
					if (firstTime)
					{
						((dxoFrameInstance) x).SetBoundary(r);
						firstTime = false;
					}
					else
					{
						((dxoFrameInstance) x).ExpandBoundary(r);
					}
				}
			}
			return r;
		}

		public void scale(bool grow)
		{
			object o = null;
			dxRECT rect = null;
			// The bounds are computed once before any frame changes, so every frame scales against
			// the same rectangle.
			rect = computeSelectedxRECT();

			foreach (IDXRenderable obj in mySelectedObjects)
			{
				o = obj;
                if (o is dxoFrameInstance)
				{
					((dxoFrameInstance) o).scale(rect, grow);
				}
			}
		}
    }
}
