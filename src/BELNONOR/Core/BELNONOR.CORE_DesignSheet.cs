/*
 * Acts as the abstract base for a project's design sheets. It owns a breadboard (bdg) that
 * component queries and netlist import go through, a unique key from the app, and an undo/redo
 * system. Undo runs in three stages. AppendUndo records actions into a scratch pad. UndoSnapshot,
 * Undo or Dispose then flushes the pad as one group onto the undo stack, or onto the redo stack
 * while undoing. Undo and Redo pop a group and ask each action's source to reverse it. Most sheet
 * operations are empty virtuals for subclasses to override.
 */
using com.solvaria.interfaces;
using com.solvaria.parameters;
using System;
using System.Collections.Generic;
using OpenBELNONOR.Platform.Windows.DesignSheets;
using BELNONOR.Core.project;

namespace BELNONOR.Core
{
	public abstract class DesignSheet : BELNONORSolutionElement, IopenBELNONORPropertyChangedListener, IUndoManager
	{
		public abstract String SheetType { get; }

		public abstract int getDefaultViewSlot();

		public const String DESIGN_SHEET_TYPE_PINDIAGRAM = "PinDiagram";
		public const String DESIGN_SHEET_TYPE_SCHEMATIC = "Schematic";
		public const String DESIGN_SHEET_TYPE_STRIPBOARD = "Stripboard";
		public const String DESIGN_SHEET_TYPE_BREADBOARD = "Breadboard";
		public const String DESIGN_SHEET_TYPE_WELVINEX = "WelviNex";
		public const String DESIGN_SHEET_TYPE_PIPING = "GrapeVine";
		public const String DESIGN_SHEET_TYPE_ROBOTWORLD = "RobotWorld";
		public const String DESIGN_SHEET_TYPE_NOTES = "Notes";
		public const String DESIGN_SHEET_SOURCE_CODE = "SourceCode";
		public const String DESIGN_SHEET_NETLIST = "NetList";
		public const String DESIGN_SHEET_BROWSER = "Browser";
		public const String DESIGN_SHEET_MIDI_SEQUENCER = "Sequencer";
		public const String DESIGN_SHEET_TYPE_AUTOFAB = "AutoFAB";
		public const String DESIGN_SHEET_TYPE_XML = "Xml";

		public const String DESIGN_SHEET_TYPE_LORNEDEX_GEN = "LornedexCodeGen";
		public const String DESIGN_SHEET_TYPE_MICROCHIP_GEN = "MicrochipCodeGen";
		public const String DESIGN_SHEET_TYPE_ARDUINO_GEN = "ArduinoCodeGen";
		public const String DESIGN_SHEET_TYPE_ANDROID_RES = "AndroidRes";

		public const String DESIGN_SHEET_TYPE_SERIAL_MON = "SerialMonitor";

		public const String DESIGN_SHEET_TYPE_VIRTUAL_LAB_INSTRUMENT = "Instrument";
		public const String DESIGN_SHEET_TYPE_VIRTUAL_LOGGER = "Logger";
		public const String DESIGN_SHEET_TYPE_VIRTUAL_LCD = "LCD";
		public const String DESIGN_SHEET_TYPE_VIRTUAL_VGA = "VGA";

		protected BreadBoard bdg;
		protected Properties ptySheetProperties;
		protected IopenNorroTo myIProperties;
		private String myKey;

	  /// <summary>
	  /// The base is disposed first. The _disposed guard makes any later call skip the rest.
	  /// </summary>
	  public override void Dispose()
	  {
		  base.Dispose();
			if (!_disposed)
			{
				_disposed = true;
				if (bdg != null)
				{
					bdg.Dispose();
					bdg = null;
				}

				// Pending scratch-pad actions are flushed onto a stack before the stacks are
				// emptied, so their parameters get disposed too.
				AppendUndoScratchPad();

				DisposeStack(_undoStack);
				DisposeStack(_redoStack);

				_undoScratchPad = null;
				_undoStack = null;
				_redoStack = null;
			}
	  }

	  public bool IsPublishing
		{
			set
			{
				// Write-only and forwarded to the breadboard, so it needs bdg to be non-null.
				bdg.IsPublishing = value;
			}
		}

		public DesignSheet(BELNONORProjectX parent) : base(parent)
		{
			// Without an app no key is created and Key returns null.
			if (BELNONORApp != null)
				myKey = BELNONORApp.CreateUniqueKey();
		}

		public override String Key
		{
			get { return myKey; }
		}

		#region Undo

		private Stack<List<IUndoAction>> _undoStack = new Stack<List<IUndoAction>>();
		private Stack<List<IUndoAction>> _redoStack = new Stack<List<IUndoAction>>();

		/// <summary>
		/// A List&lt;IDisposable&gt; parameter has each element disposed and is then cleared. Any
		/// other IDisposable is disposed directly, and anything else is left alone.
		/// </summary>
		private void DisposeIfDisposable(object data)
		{
			if (data is List<IDisposable>)
			{
				List<IDisposable> list = (List<IDisposable>)data;
				foreach (IDisposable disposable in list)
				{
					disposable.Dispose();
				}
				list.Clear();
			}
			else if (data is IDisposable)
			{
				((IDisposable)data).Dispose();
			}
		}

		private void DisposeStack(Stack<List<IUndoAction>> stack)
		{
			while (stack.Count > 0)
			{
				foreach (IUndoAction action in stack.Pop())
				{
					DisposeIfDisposable(action.ActionParam);
				}
			}
		}
		public override void Save(Uri projectDirectory)
		{
			// SaveToURI may assign DesignFile as a side effect before the XML is written.
			Uri outputfile = this.SaveToURI(projectDirectory);
			this.BELNONORApp.PlatformToolkit.WriteStringToUri(outputfile, this.ToXml(false));
		}

		public virtual void UpdatePropertyValues(List<String> propertyValues)
		{

		}
		public virtual void UpdateLanguage()
		{

		}
		public virtual bool IsLicensed
		{
			get
			{
				return (true);
			}
		}

		public virtual void allocateGlobals()
		{

		}
		public virtual void UpdatePreferences()
		{

		}
		//
		// Methods for manipulating the netlist 
		//
		private int maxPinId(string[] pins)
		{
			// Scans from 1000 down and returns the highest index holding a non-empty name, or 0
			// when none does. Index 0 is never checked, and the array needs at least 1001 entries.
			for (int id = 1000; id >= 1; id--)
			{
				if ((!String.IsNullOrEmpty(pins[id])))
					return (id);
			}
			return (0);
		}
		/// <summary>
		/// Emits one field per pin 1..count, each followed by a comma, with empty pins leaving
		/// empty fields. For example, count 3 with pins[1]="A" and pins[3]="B" gives "A,,B,".
		/// </summary>
		protected String createNetlist(int count, string[] pins)
		{
			string netlist = "";
			for (int id = 1; id <= count; id++)
			{
				if (!String.IsNullOrEmpty(pins[id]))
					netlist = netlist + pins[id];
				netlist = netlist + ",";
			}
			return (netlist);
		}
		/// <summary>
		/// Works in two passes. The first validates net names and pin ids and builds a 1001-slot
		/// pin array per component. The second checks each component and writes its netlist
		/// property. Every failure ends with a toast. Components already updated in the second pass
		/// before a failure stay updated.
		/// </summary>
		public void ImportNetlist(string netlistXml)
		{
			var doc = BELNONORApp.PlatformToolkit.createXmlDocument();
			Dictionary<String, String> netnames = new Dictionary<string, string>();
			try
			{
				doc.LoadXml(netlistXml);

				Dictionary<string, string[]> components = new Dictionary<string, string[]>();

				//
				// 1st pass. Validate 
				//
				foreach (IopenBELNONORXmlNode netnode in doc.SelectNodes("//NET"))
				{
					var netname = netnode.Attributes.GetNamedItem("name").Value;
					// A duplicate net name stops the import before any component is touched.
					if (netnames.ContainsKey(netname))
					{
						BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("NetName = " + netname + " is not unique ", "/Assets/Toasts/Warning.png"));
						return;
					}
					else netnames.Add(netname, netname);

					foreach (IopenBELNONORXmlNode connectNode in netnode.ChildNodes)
					{
						var componentId = connectNode.Attributes.GetNamedItem("componentId").Value;
						string pinId = connectNode.Attributes.GetNamedItem("pin").Value;
						string[] pins = null;
						if (components.ContainsKey(componentId))
							pins = components[componentId];
						else
						{
							// 1001 slots make pins 1..1000 indexable. A pin outside 0..1000 throws
							// and ends in the generic error toast.
							pins = new string[1001];
							components.Add(componentId, pins);
						}
						if (com.solvaria.openBELNONOR.common.BELNONORConverter.IsNumeric(pinId))
						{
							// If two nets name the same pin, the later net overwrites the earlier
							// one.
							pins[Int32.Parse(pinId)] = netname;
						}
						else
						{
							BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("Net = " + netname + " ComponentId = " + componentId + " pinId = " + pinId + " - Pin Id's must be numeric ", "/Assets/Toasts/Warning.png"));
							return;
						}
					}
				}

				//
				// 2nd Pass Update the components
				//
				foreach (String key in components.Keys)
				{
					List<IDXComponentCallback> result = new List<IDXComponentCallback>();
					// Exactly one component must carry this value in its ID property. Zero or
					// several matches abort.
					FindComponentProperty("ID", key, result);
					if (result.Count == 0)
					{
						BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("Component " + key + " Not found", "/Assets/Toasts/Error.png"));
						return;

					}
					else if (result.Count > 1)
					{
						BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("More than one Component with ID = " + key + " found", "/Assets/Toasts/Error.png"));
						return;
					}
					Component c = (Component)result[0];
					int maxpins = c.pinCount;
					// For example, a component with pinCount 8 whose highest listed pin is 9 is
					// rejected.
					if (maxpins < maxPinId(components[key]))
					{
						BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("Pin out of Range with ID = " + key + " max pins = " + Convert.ToString(maxpins), "/Assets/Toasts/Error.png"));
						return;
					}
					// The stored netlist has exactly pinCount fields, and pins with no net are
					// left empty.
					c.Properties.getNamedProperty("netlist").Value = createNetlist(maxpins, components[key]);
				}
				BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage(netnames.Count + " nets successfully imported", "/Assets/Toasts/Sucess.png"));
				return;
			}
			catch (Exception)
			{

			}
			// Reached only when an exception was caught, since every other path returns earlier.
			BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("Unknown error importing netlist", "/Assets/Toasts/Error.png"));
		}

		public virtual String ExportSVG()
		{
			return ("");
		}

		//
		// used to populate a set of overlaying properties 
		//
		public virtual void PopulateMatchingComponentProperty(List<String> names, String component, String propertyname)
		{

		}
		public object SelectedComponent
		{
			get
			{
				// Returns null unless exactly one component is selected.
				if (bdg.selectedComponentCount == 1)
					return (bdg.selectedComponent);
				else return (null);
			}
		}

		#endregion

		public virtual bool IsRunnable
		{
			get
			{
				return (false);
			}
		}
		public virtual IopenNorroTo SheetProperties
		{
			get { return ptySheetProperties; }
		}

		public void FindComponentProperty(String PropertyName, String PropertyValue, List<IDXComponentCallback> results) { BreadboardQuery.FindBBComponentProperty(bdg, PropertyName, PropertyValue, results); }

		public void FindPropertyByComponent(String ComponentName, String PropertyName, String PropertyValue, List<IDXComponentCallback> results) { BreadboardQuery.FindBBPropertyByComponent(bdg, ComponentName, PropertyName, PropertyValue, results); }
		public void FindType(System.Type componentType, List<IDXComponentCallback> results)
		{
			try
			{
				// Compares the exact runtime type of each component's IVBBInterface, so subclasses
				// of componentType do not match. Exceptions are swallowed, so results may be
				// partly filled.
				if (((bdg != null) && (bdg.Components != null)) && (bdg.Components.ComponentList != null))
				{
					#region iterate components
					foreach (Component component in bdg.Components.ComponentList)
					{
						if (component.IVBBInterface.GetType() == componentType)
							results.Add(component);
					}
					#endregion
				}
			}
			catch (Exception)
			{
			}
		}
		public void FindComponent(String ComponentName, List<IDXComponentCallback> results) { BreadboardQuery.FindBBComponent(bdg, ComponentName, results); }

		//
		// rename everything that's associated with my old filename to the new one
		//
		public virtual bool Rename(String newName)
		{
			Uri oldname, newname;
			try
			{
				oldname = DesignFile;
				// Every occurrence of the display name in the whole local path is replaced, not
				// only the file name. DesignFile is reassigned before RenameUri runs, so it keeps
				// the new value even if RenameUri returns false. Any exception, such as a null
				// DesignFile, returns false.
				newname = new Uri(oldname.LocalPath.Replace(this.DisplayName, newName));
				DesignFile = newname;
				return (RenameUri(oldname,newname));
			}
			catch (Exception) { }
			return (false);
		}

		public virtual Uri SaveToURI(Uri projectDirectory)
		{
			String filename = this.DisplayName;
			if (this.DesignFile == null)
			{
				// With no file yet, candidate names are probed until one does not exist. For
				// DisplayName "Main.sch" with Extension ".sch", the probes are Main.sch,
				// Main0.sch, Main1.sch and so on; a name without the extension gets the count
				// appended ("Main0").
				int count = 0;
				Uri outputfile = new Uri(projectDirectory, filename);
				while (true)
				{
					if (!BELNONORApp.PlatformToolkit.FileExists(outputfile.LocalPath))
					{
						DesignFile = outputfile;
						return outputfile;
					}
					outputfile = new Uri(projectDirectory, filename.EndsWith(Extension) ? filename.Replace(Extension, Convert.ToString(count) + Extension) : filename + Convert.ToString(count));
					count++;
				}
			}
			else if (!BELNONORApp.PlatformToolkit.MatchDirectory(projectDirectory, DesignFile))
			{
				// A file that lives in another directory is moved into projectDirectory. The
				// extension is added unless it is already present, ignoring case. A name ending
				// ".APP" loses those four characters and gains a "Java" prefix first, so
				// "Demo.APP" becomes "JavaDemo" plus Extension.
				if (!filename.ToUpper().EndsWith(Extension.ToUpper()))
				{
					if (filename.EndsWith(".APP"))
					{
						filename = "Java" + filename.Substring(0, filename.Length - 4);
					}
					filename = filename + Extension;
				}
				DesignFile = new Uri(projectDirectory, filename);
			}
			// A file already in projectDirectory keeps its DesignFile unchanged.
			return (DesignFile);
		}
		public virtual void updateSourceProjectPointers(String newSrcProjectName, String oldSrcProjectName)
		{
		}
		public virtual void updateNewProjectPointers(String newProjectName, String oldProjectName)
		{
		}
		public String getProjectExtendedName
		{
			// Uses Project.Name, whereas ProjectExtendedName uses the project's DisplayName.
			get { return ("[" + Project.Name + "]" + this.DisplayName); }
		}

		public virtual void LostFocus()
		{
		}

		public virtual void Delete()
		{
		}

		public void ClearUndoBuffers()
		{
			// Drops the stacks and scratch pad without disposing action parameters, unlike
			// Dispose.
			_undoStack.Clear();
			_redoStack.Clear();
			if (_undoScratchPad != null)
			{
				_undoScratchPad.Clear();
				_undoScratchPad = null;
			}
			_undoing = false;
			_redoing = false;
		}

		public void UndoSnapshot()
		{
			//
			// If there's anything on the redo stack and we're not redoing, we should
			// clear the redo stack because we just broke that line of redos
			//
			if ((!_redoing & _redoStack.Count != 0))
			{
				// A new edit discards the redo history. During Redo, _redoing keeps the remaining
				// redo groups.
				this._redoStack.Clear();
			}
			AppendUndoScratchPad();
		}

		private void AppendUndoScratchPad()
		{
			if (_undoScratchPad != null)
			{
				// Flattens the pad into one group, slot by slot for each source. The group goes to
				// the redo stack while _undoing is set and to the undo stack otherwise. Clearing
				// the pad makes the next AppendUndo start a new group.
				List<IUndoAction> snapshot = new List<IUndoAction>();
					foreach(var actions in _undoScratchPad.Values)
				{
					for (int j = 0; j < actions.Length; ++j)
					{
						if (actions[j] != null)
							snapshot.Add(actions[j]);
					}
				}
				if (_undoing)
				{
					_redoStack.Push(snapshot);
				}
				else
				{
					_undoStack.Push(snapshot);
				}

				_undoScratchPad = null;
			}
		}

		public void RedoSnapshot()
		{
		}

		Dictionary<Object, IUndoAction[]> _undoScratchPad;
		bool _undoing;
		bool _redoing;
		bool _disposed;

		public void AppendUndo(UndoableAction action, IUndoActionListener source, Object stateData)
		{
			IUndoAction undo = new BELNONOR.Core.designSheets.UndoAction(action, source, stateData);

			// Create scratch pad if it doesn't exist
			if (_undoScratchPad == null)
			{
				// The pad is keyed by action source. Each source gets a 16-slot array indexed by
				// the action kind, so the kind cast to int must lie in 0..15.
				_undoScratchPad = new Dictionary<object, IUndoAction[]>();
			}
			IUndoAction[] actions = null;
			if (!_undoScratchPad.TryGetValue(undo.ActionSource, out actions))
			{
				// Allocation
				actions = new IUndoAction[16];
				_undoScratchPad.Add(undo.ActionSource, actions);
			}
			// Only the first action of a given kind per source is kept until the next snapshot;
			// later ones are ignored.
			if (actions[(int)undo.ActionToUndo] == null)
			{
				actions[(int)undo.ActionToUndo] = undo;
			}
		}

		public virtual void Redo()
		{
			if (_redoStack.Count != 0)
			{
				// With _redoing set, whatever the sources record through AppendUndo while
				// reversing is pushed by UndoSnapshot onto the undo stack, and the rest of the
				// redo stack survives.
				_redoing = true;
				foreach (IUndoAction action in _redoStack.Pop())
				{
					action.ActionSource.Undo(this, action);
				}
				UndoSnapshot();
				StaticAnalysis();
				Refresh();
				_redoing = false;
			}
		}

		public virtual void StaticAnalysis() { }

		public virtual void Undo()
		{
			// Pending edits are first flushed as their own group onto the undo stack, so they are
			// the group popped and reversed below.
			AppendUndoScratchPad();
			_undoing = true;
			if (_undoStack.Count != 0)
			{
				foreach (IUndoAction action in _undoStack.Pop())
				{
					action.ActionSource.Undo(this, action);
				}
			}
			// Actions recorded during the reversal are flushed onto the redo stack while _undoing
			// is still true. StaticAnalysis and Refresh run even when there was nothing to undo.
			AppendUndoScratchPad();
			_undoing = false;
			StaticAnalysis();
			Refresh();
		}
		#region IopenDesignSheetAble

		public virtual void Cut() { }
		public virtual void Copy() { }
		public virtual void Paste() { }
		public virtual void SelectNone() { }
		public virtual void SelectAll() { }
		public virtual void Refresh() { }
		public virtual void ShortCutKey(BELNONORShortcutCommands key) { }

		/// <summary>
		/// Defaults to success, so a sheet without a build step reports true.
		/// </summary>
		public virtual bool BuildRuntime(BuildInfo info) { return true; }

		public virtual void Reload(IopenBELNONORXmlDocument doc) { }
		public virtual void AddComponent(string className) { }
		public virtual void LaunchRuntime(IDebugController master) { }
		public virtual void StopSim() { }
		public virtual void DisposeRuntime() { }
		public virtual void propertyChanged() { }
		public virtual void Show() { }
		public virtual void PostLoad() { }

		#endregion
	}
}
