/*
 * Loads a breadboard from an XML string into a UI state that is never shown, and answers lookups
 * over its components: by name, by property value, by name plus property, and by frame membership
 * for pin diagrams. The instance methods forward to static helpers that take the board directly,
 * so code holding only a BreadBoard can run the same searches. The factory builds the UI state and
 * its graphic engine, loads the board into it, then registers the query as the board's design
 * sheet. Close disposes the board.
 */
namespace BELNONOR.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ZalraTro;
	using ZalraTro.xplatform;
	using com.solvaria.interfaces;
	using BELNONOR;

	public class BreadboardQuery : BELNONOR.Core.DesignSheet, com.solvaria.interfaces.IBreadboardQuery
	{
		private BreadBoard bb;
		/// <summary>
		/// Only the three-argument constructor sets this, so getPinDiagramSVG needs a query built
		/// that way or by the factory.
		/// </summary>
		private UIState ui;
        private IVBBApp BELNONORApp;

		/// <summary>
		/// Constructor for open </summary>
		/// <param name="bb"> breadboard to query </param>
		public BreadboardQuery(IVBBApp BELNONORApp, BreadBoard bb)
            : base(null)
		{
			this.bb = bb;
            this.BELNONORApp = BELNONORApp;
		}

		/// <summary>
		/// Open constructor </summary>
		/// <param name="bb"> bread board </param>
		/// <param name="ui"> state </param>
		public BreadboardQuery(IVBBApp BELNONORApp, BreadBoard bb, UIState ui)
            : base(null)
		{
			this.bb = bb;
            this.BELNONORApp = BELNONORApp;
			this.ui = ui;
		}

        public static BreadboardQuery CreateBreadboardQuery(IVBBApp BELNONORApp, string xml)
		{
			UIState ui = new UIState();
            // The UI state gets its engine before the board loads, since LoadXML receives this
            // state.
            ui.g = new GraphicEngine(ui, BELNONORApp.PlatformToolkit, true);

            IopenBELNONORXmlDocument doc = BELNONORApp.PlatformToolkit.createXmlDocument();
			doc.LoadXml(xml);

            BreadBoard bb = new BreadBoard(BELNONORApp);
			bb.LoadXML(ui, doc, null);

            BreadboardQuery query = new BreadboardQuery(BELNONORApp, bb, ui);
            // Set after construction because the query itself needs the loaded board first.
            bb.DesignSheet = query;
			return query;
		}

		/// <summary>
		/// Adds the components whose names are in the list to results, most recently found first. </summary>
		public void FindComponents(List<string> ComponentNames, List<IDXComponentCallback> results)
		{
			BreadboardQuery.FindBBComponents(bb, ComponentNames, results);
		}

		public void FindComponent(string ComponentName, List<IDXComponentCallback> results)
		{
			BreadboardQuery.FindBBComponent(bb, ComponentName, results);
		}

		public static void FindBBComponentProperty(BreadBoard bb, string PropertyName, string PropertyValue, List<IDXComponentCallback> results)
		{
			if (bb != null)
			{
				foreach (Component component in bb.Components.ComponentList)
				{
					if (component != null)
					{
						var value = component.getPropertyValue(PropertyName);
						// A component whose property is unset never matches, and a null
						// PropertyValue matches nothing.
						if (value != null && value == PropertyValue)
						{
							results.Add(component);
						}
					}
				}
			}
		}

		public static void FindBBPropertyByComponent(BreadBoard bb, string ComponentName, string PropertyName, string PropertyValue, List<IDXComponentCallback> results)
		{
			// A null property name leaves results untouched.
			if (PropertyName == null)
			{
				return;
			}

			if (bb != null)
			{
				foreach (Component component in bb.Components.ComponentList)
				{
					if (component != null && component.Name == ComponentName)
					{
						var value = component.getPropertyValue(PropertyName);
						// A null PropertyValue means "unset": a component matches when its value
						// is null or empty. So a search for "Color" = null finds a component whose
						// Color is "", but not one whose Color is "red".
						if (PropertyValue == null)
						{
							if (value == null)
							{
								results.Add(component);
							}
							else if (string.IsNullOrEmpty(value))
							{
								results.Add(component);
							}
						}
						else if (value != null && value == PropertyValue)
						{
							results.Add(component);
						}
					}
				}
			}
		}

		public static void FindBBComponents(BreadBoard bb, List<string> ComponentName, List<IDXComponentCallback> results)
		{
			try
			{
				if (bb != null)
				{
					if ((bb.Components != null) && (bb.Components.ComponentList != null))
					{
						foreach (Component component in bb.Components.ComponentList)
						{
							// A null name list or a null component throws here. The catch below
							// ends the search quietly, keeping any matches already added.
							if (ComponentName.Contains(component.Name))
							{
								// Inserting at the front reverses board order. Matches A, B, C end
								// up as C, B, A.
								results.Insert(0, component);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public static void FindBBComponent(BreadBoard bb, string ComponentName, List<IDXComponentCallback> results)
		{
			try
			{
				if (bb != null)
				{
					if ((bb.Components != null) && (bb.Components.ComponentList != null))
					{
						foreach (Component component in bb.Components.ComponentList)
						{
							// Exact, case-sensitive match. Every component with this name is
							// added, in board order.
							if (component.Name == ComponentName)
							{
								results.Add(component);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public void FindComponentProperty(string PropertyName, string PropertyValue, List<IDXComponentCallback> results)
		{
			BreadboardQuery.FindBBComponentProperty(bb, PropertyName, PropertyValue, results);
		}

		public void FindPropertyByComponent(string ComponentName, string PropertyName, string PropertyValue, List<IDXComponentCallback> results)
		{
			BreadboardQuery.FindBBPropertyByComponent(bb, ComponentName, PropertyName, PropertyValue, results);
		}

		public Dictionary<IDXComponentCallback, IDXComponentCallback> FindPinDiagramMembers()
		{
			var pinDiagramMembers = new Dictionary<IDXComponentCallback, IDXComponentCallback>();

			try
			{
                // A null board throws here and yields an empty dictionary. Each member maps to
                // itself.
                foreach (Component component in bb.Components.ComponentList)
				{
					if (component.Name != "OpenBELNONORLibVB.Drawing.Frame")
					{
						// Keeps components that are not frames and whose Frame property is null or
						// empty.
						if (string.IsNullOrEmpty(component.getPropertyValue("Frame")))
						{
							pinDiagramMembers.Add(component, component);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return pinDiagramMembers;
		}

		public IPoint getOrigin()
		{
			var list = new List<IDXComponentCallback>();
			FindComponent("OpenBELNONORLibVB.Drawing.Origin", list);

			// Exactly one origin component is needed. With none or several, the origin falls back
			// to (0, 0).
			if (list.Count == 1)
			{
				var origin = (Component)list[0];
				// The int cast drops any fraction, so an x of 12.7 becomes 12.
				return BELNONORApp.PlatformToolkit.GetGraphics().createPoint((int)origin.x, (int)origin.y);
			}
			else
			{
				return BELNONORApp.PlatformToolkit.GetGraphics().createPoint(0, 0);
			}
		}

		public string getPinDiagramSVG(Dictionary<IDXComponentCallback, IDXComponentCallback> frame, double scale, IPoint origin)
		{
			return ui.exportPinDiagram(frame, scale, origin);
		}

		public void Close()
		{
			// The query should not be used after this.
			bb.Dispose();
		}

		public void PopulateMatchingComponentProperty(List<string> names, string component, string propertyname)
		{
			// This walks getComponents rather than Components.ComponentList, which the other
			// searches use.
			foreach (Component item in bb.getComponents)
			{
				if (item != null)
				{
					if (item.Name == component)
					{
						try
						{
							string name = item.getPropertyValue(propertyname);
							if (!string.IsNullOrEmpty(name))
							{
								// Each value gets an "@" prefix, so a property value "LED1" is
								// added as "@LED1". Empty values are skipped.
								names.Add("@" + name);
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		//
		// A query stands for a breadboard sheet that is not shown.
		//
		public override string SheetType
		{
			// The query presents itself to the rest of the program as a breadboard sheet.
			get { return DESIGN_SHEET_TYPE_BREADBOARD; }
		}

		public override int getDefaultViewSlot()
		{
			return 0;
		}

		public override string Extension
		{
			get { return ".BELNONOR"; }
		}

		public override string getTreeImage
		{
			get { return "BELNONOR"; }
		}

		public override string ToXml(bool snapShot)
		{
			// Serializes the underlying board tagged as a breadboard sheet, passing the snapshot
			// flag through.
			return bb.getXML(DESIGN_SHEET_TYPE_BREADBOARD, snapShot);
		}
    }
}
