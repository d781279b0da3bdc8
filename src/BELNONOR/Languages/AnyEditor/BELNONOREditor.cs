/*
 * A WinForms user control that wraps one syntax-highlighting editor bound to a single file and
 * keeps debugger markers in its bookmarks and line styles: breakpoints, the current execution line
 * and a caller line. Public line numbers are one-based, while the editor's bookmarks and line
 * styles, and the fields that track them, are zero-based. The Language setter must run before any
 * marker is drawn, because it registers the gutter images and line styles that the markers use.
 * The file's last write time is recorded on load and save, so the GotFocus handler reloads the
 * text only when the file on disk is newer. Gutter clicks toggle breakpoints and notify the
 * registered IBreakpointChangedListener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using com.solvaria.exceptions;
using com.solvaria.interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VelneNo.Editor;
using FileSystem = Microsoft.VisualBasic.FileIO.FileSystem;

using System.ComponentModel;
using System.Drawing;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax.Lexer;

namespace BELNONOR.Languages.AnyEditor
{
	public partial class BELNONOREditor : IBreakpointProvider	{
		public delegate void EditorLoadedEventHandler(BELNONOREditor editor);

		public delegate void EditorSelectedEventHandler(BELNONOREditor editor);

		public delegate void GotEditorFocusEventHandler();
		/// <summary>
		/// Bookmark index for the current-line marker when the line has no breakpoint. The Language
		/// setter puts currentLine.gif at the same gutter image index.
		/// </summary>
		private const int PREVIOUS_CURRENT_LINE = 9;

		/// <summary>
		/// Bookmark index used when the current line also has a breakpoint. The breakpoint bookmark
		/// is swapped out for this one while the line is current, and breakpointAndCurrent.gif sits
		/// at this gutter image index.
		/// </summary>
		private const int PREVIOUS_CURRENT_LINE_WITH_BREAKPOINT = 8;

		private const int CALLER_LINE = 11;

		private string filename;

		/// <summary>
		/// These three hold the line style handles that AddLineStyle returns in the Language
		/// setter.
		/// </summary>
		private int bookmarkLineStyle;

		private int currentLineStyle;

		private int callerLineStyle;

		/// <summary>
		/// Zero-based index of the line that shows the current-line marker, or -1 when there is
		/// none.
		/// </summary>
		private int theCurrentLine;

		/// <summary>
		/// The bookmark index (8 or 9) that the CurrentLine setter placed on theCurrentLine, so the
		/// same index can be toggled off again on the next change.
		/// </summary>
		private int previousMarker;

		private IBreakpointChangedListener listener;

		private ILanguageProvider theLanguage;

		private EditorLoadedEventHandler EditorLoadedEvent;

		private EditorSelectedEventHandler EditorSelectedEvent;

		private GotEditorFocusEventHandler GotEditorFocusEvent;

		/// <summary>
		/// The bookmark index that doRefresh should scroll to, or -1 once it has been used.
		/// </summary>
		private int moveToBookmark;

		/// <summary>
		/// Last write time of the file as this editor last loaded or saved it. SyntaxEdit1_GotFocus
		/// compares against it to detect changes made outside the editor.
		/// </summary>
		private DateTime lastWritten;

		private object sourceContainter;

		/// <summary>
		/// Zero-based caller line, or -1 when no caller marker is shown.
		/// </summary>
		private int currentCallerLine;

		/// <summary>
		/// Set on mouse-down when the press lands in the gutter. A breakpoint is toggled only if
		/// the matching mouse-up is also in the gutter.
		/// </summary>
		private bool mouseDownInGetter;
		public delegate void DoRefreshCallback();		public event EditorLoadedEventHandler EditorLoaded
		{
			add
			{
				// Lock-free subscribe: the combined delegate is published only if the field still
				// holds the snapshot. Otherwise the loop retries with the newer value, so
				// concurrent adds and removes are not lost. The other two events use the same
				// pattern.
				EditorLoadedEventHandler editorLoadedEventHandler = EditorLoadedEvent;
				EditorLoadedEventHandler previousHandler;
				do
				{
					previousHandler = editorLoadedEventHandler;
					var value2 = (EditorLoadedEventHandler)Delegate.Combine(previousHandler, value);
					editorLoadedEventHandler = System.Threading.Interlocked.CompareExchange(ref EditorLoadedEvent, value2, previousHandler);
				} while (editorLoadedEventHandler != previousHandler);
			}
			remove
			{
				EditorLoadedEventHandler editorLoadedEventHandler = EditorLoadedEvent;
				EditorLoadedEventHandler previousHandler;
				do
				{
					previousHandler = editorLoadedEventHandler;
					var value2 = (EditorLoadedEventHandler)Delegate.Remove(previousHandler, value);
					editorLoadedEventHandler = System.Threading.Interlocked.CompareExchange(ref EditorLoadedEvent, value2, previousHandler);
				} while (editorLoadedEventHandler != previousHandler);
			}
		}		public event EditorSelectedEventHandler EditorSelected
		{
			add
			{
				EditorSelectedEventHandler editorSelectedEventHandler = EditorSelectedEvent;
				EditorSelectedEventHandler previousHandler;
				do
				{
					previousHandler = editorSelectedEventHandler;
					var value2 = (EditorSelectedEventHandler)Delegate.Combine(previousHandler, value);
					editorSelectedEventHandler = System.Threading.Interlocked.CompareExchange(ref EditorSelectedEvent, value2, previousHandler);
				} while (editorSelectedEventHandler != previousHandler);
			}
			remove
			{
				EditorSelectedEventHandler editorSelectedEventHandler = EditorSelectedEvent;
				EditorSelectedEventHandler previousHandler;
				do
				{
					previousHandler = editorSelectedEventHandler;
					var value2 = (EditorSelectedEventHandler)Delegate.Remove(previousHandler, value);
					editorSelectedEventHandler = System.Threading.Interlocked.CompareExchange(ref EditorSelectedEvent, value2, previousHandler);
				} while (editorSelectedEventHandler != previousHandler);
			}
		}		public event GotEditorFocusEventHandler GotEditorFocus
		{
			add
			{
				GotEditorFocusEventHandler gotEditorFocusEventHandler = GotEditorFocusEvent;
				GotEditorFocusEventHandler previousHandler;
				do
				{
					previousHandler = gotEditorFocusEventHandler;
					var value2 = (GotEditorFocusEventHandler)Delegate.Combine(previousHandler, value);
					gotEditorFocusEventHandler = System.Threading.Interlocked.CompareExchange(ref GotEditorFocusEvent, value2, previousHandler);
				} while (gotEditorFocusEventHandler != previousHandler);
			}
			remove
			{
				GotEditorFocusEventHandler gotEditorFocusEventHandler = GotEditorFocusEvent;
				GotEditorFocusEventHandler previousHandler;
				do
				{
					previousHandler = gotEditorFocusEventHandler;
					var value2 = (GotEditorFocusEventHandler)Delegate.Remove(previousHandler, value);
					gotEditorFocusEventHandler = System.Threading.Interlocked.CompareExchange(ref GotEditorFocusEvent, value2, previousHandler);
				} while (gotEditorFocusEventHandler != previousHandler);
			}
		}

		public object Source
		{
			get
			{
				return sourceContainter;
			}
			set
			{
				sourceContainter = RuntimeHelpers.GetObjectValue(value);
			}
		}

		public BELNONOREditor()
		{
			// The Load handler is attached before InitializeComponent, and the designer-generated
			// SyntaxEdit1 setter wires the editor's own event handlers.
			Load += BELNONOREditor_Load;
			currentCallerLine = -1;
			InitializeComponent();
		}

		/// <summary>
		/// Only the line number is used. It goes through the one-based CurrentLine setter.
		/// </summary>
		public void SetCurrentLine(string className, int lineNo)
		{
			CurrentLine = lineNo;
		}

		public void SetBreakpointListener(IBreakpointChangedListener listener)
		{
			this.listener = listener;
		}

		public int[] GetBreakpoints(string className)
		{
			// The collection holds one-based line numbers, so the array has exactly Count entries,
			// filled in enumeration order.
			Microsoft.VisualBasic.Collection collection = Breakpoints();
			int[] array = new int[unchecked(collection.Count - 1 + 1)];
			checked
			{
				int index = 0;
				foreach (object item in collection)
				{
					int num = Conversions.ToInteger(item);
					array[index] = num;
					index++;
				}
				return array;
			}
		}

		public Microsoft.VisualBasic.Collection Breakpoints()
		{
			// Clearing the current line first puts back any breakpoint bookmark that the
			// CurrentLine setter swapped out on that line, so that breakpoint is counted. The
			// current-line marker is not restored afterwards.
			CurrentLine = -1;
			Microsoft.VisualBasic.Collection collection = new Microsoft.VisualBasic.Collection();
			foreach (IBookMark bookMark in SyntaxEdit1.Source.BookMarks)
			{
				// Only breakpoint bookmarks count; the caller-line mark (index 11) is not one.
				if (bookMark.Line >= 0 && bookMark.Index == 2147483647)
				{
					// The bookmark line is zero-based and is reported one-based, so a bookmark on
					// line index 4 is returned as 5.
					collection.Add(checked(bookMark.Line + 1));
				}
			}
			return collection;
		}

		public void ClearBreakpoints()
		{
			// This drops every bookmark, not only breakpoints, and then removes any line style
			// from each line from 0 to Lines.Count - 1, so the current-line and caller highlights
			// also go.
			SyntaxEdit1.Source.BookMarks.ClearAllBookMarks();
			int num = checked(SyntaxEdit1.Lines.Count - 1);
			int i = 0;
			while (i <= num)
			{
				SyntaxEdit1.Source.LineStyles.RemoveLineStyle(i);
				checked
				{
					i++;
				}
			}
		}

		public ILanguageProvider Language
		{
			set
			{
				// The value must not be null, because its Lexer is read at once. Each gutter image
				// index matches the bookmark index of its marker: int.MaxValue for breakpoints, 9
				// for the current line, 8 for current plus breakpoint, and 11 for the caller.
				theLanguage = value;
				SyntaxEdit1.Lexer = (ILexer)value.Lexer;
				SyntaxEdit1.Gutter.Images.Images[10] = getEmbeddedBitmap("breakpoint.gif");
				SyntaxEdit1.Gutter.Images.Images[9] = getEmbeddedBitmap("currentLine.gif");
				SyntaxEdit1.Gutter.Images.Images[8] = getEmbeddedBitmap("breakpointAndCurrent.gif");
				SyntaxEdit1.Gutter.Images.Images[11] = getEmbeddedBitmap("Caller.png");
				// The fifth argument is the same index as the bookmark each style goes with:
				// int.MaxValue for breakpoint, 9 for currentLine and 11 for callerLine.
				bookmarkLineStyle = SyntaxEdit1.LineStyles.AddLineStyle("breakpoint", Color.White, Color.Red, Color.Empty, 2147483647, LineStyleOptions.BeyondEol);
				currentLineStyle = SyntaxEdit1.LineStyles.AddLineStyle("currentLine", Color.Black, Color.Yellow, Color.Empty, 9, LineStyleOptions.BeyondEol);
				callerLineStyle = SyntaxEdit1.LineStyles.AddLineStyle("callerLine", Color.Black, Color.FromArgb(180, 228, 180), Color.Empty, 11, LineStyleOptions.BeyondEol);
				_ = SyntaxEdit1.Gutter.Width;
			}
		}

		public bool ShowLines
		{
			set
			{
				if (value)
				{
					SyntaxEdit1.Gutter.Width = 35;
					SyntaxEdit1.Gutter.Options |= GutterOptions.PaintLineNumbers;
					return;
				}
				SyntaxEdit1.Gutter.Width = 16;
				// OR followed by XOR clears PaintLineNumbers whatever its previous state. If the
				// flag was set, OR keeps it and XOR clears it; if it was clear, OR sets it and XOR
				// clears it.
				SyntaxEdit1.Gutter.Options = (SyntaxEdit1.Gutter.Options | GutterOptions.PaintLineNumbers) ^ GutterOptions.PaintLineNumbers;
			}
		}

		private void BELNONOREditor_Load(object sender, EventArgs e)
		{
			// Both markers reset to "none" each time the control loads.
			theCurrentLine = -1;
			previousMarker = -1;
			SyntaxEdit1.Dock = DockStyle.Fill;
			// This adds a second GotFocus handler, next to SyntaxEdit1_GotFocus from the designer,
			// so focusing the editor raises both EditorSelected and GotEditorFocus.
			SyntaxEdit1.GotFocus += EditorFocus;
		}

		private void EditorFocus(object sender, EventArgs e)
		{
			GotEditorFocusEventHandler gotEditorFocusEvent = GotEditorFocusEvent;
			if (gotEditorFocusEvent != null)
			{
				gotEditorFocusEvent();
			}
		}

		public void Delete()
		{
			SyntaxEdit1.Selection.DeleteRight();
		}

		public void Undo()
		{
			((IUndo)SyntaxEdit1.Source).Undo();
		}

		public void Redo()
		{
			SyntaxEdit1.Source.Redo();
		}

		public void Copy()
		{
			SyntaxEdit1.Selection.Copy();
		}

		public void Paste()
		{
			SyntaxEdit1.Selection.Paste();
		}

		public void Cut()
		{
			SyntaxEdit1.Selection.Cut();
		}

		public void SelectAll()
		{
			SyntaxEdit1.Selection.SelectAll();
		}

		public int LineCount => SyntaxEdit1.Lines.Count;

		public Bitmap getEmbeddedBitmap(string name)
		{
			// The resource name is the namespace prefix plus the file name given. A missing
			// resource gives a null stream, which the Bitmap constructor does not accept.
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BELNONOR.Languages.AnyEditor." + name);
			return new Bitmap(manifestResourceStream);
		}

		public int CurrentCaller
		{
			get
			{
				// Returns the stored zero-based line plus one, so "none" (-1) comes out as 0.
				return checked(currentCallerLine + 1);
			}
			set
			{
				try
				{
					// Values above 0 are one-based and are shifted down. Values 0 and 1 both
					// become line index 0, and -1 stays -1, which means clear.
					if (value > 0)
					{
						value = checked(value - 1);
					}
					if (value == -1)
					{
						if (currentCallerLine != -1)
						{
							SyntaxEdit1.Source.BookMarks.ClearBookMark(currentCallerLine, CALLER_LINE);
							SyntaxEdit1.Source.LineStyles.RemoveLineStyle(currentCallerLine);
						}
					}
					else
					{
						// A new caller line is marked without first clearing the line that was
						// stored before.
						SyntaxEdit1.Source.BookMarks.SetBookMark(value, CALLER_LINE);
						SyntaxEdit1.Source.LineStyles.SetLineStyle(value, callerLineStyle);
					}
					currentCallerLine = value;
					moveToBookmark = CALLER_LINE;
					doRefresh();
				}
				catch (Exception ex)
				{
					// Any failure, such as an out-of-range line, is swallowed here, so the marker
					// state may be only partly updated.
					ProjectData.SetProjectError(ex);
					Exception ex2 = ex;
					ProjectData.ClearProjectError();
				}
			}
		}

		public int CurrentLine
		{
			get
			{
				// One-based view of theCurrentLine. Returns 0 when there is no current line.
				return checked(theCurrentLine + 1);
			}
			set
			{
				try
				{
					if (value > 0)
					{
						value = checked(value - 1);
					}
					// Undoes exactly the toggles made last time. For example, if line index 4 had
					// a breakpoint when it became current, marker 8 is toggled off here, and the
					// breakpoint bookmark and style are toggled back on.
					if (theCurrentLine != -1)
					{
						SyntaxEdit1.Source.BookMarks.ToggleBookMark(theCurrentLine, previousMarker);
						SyntaxEdit1.Source.LineStyles.ToggleLineStyle(theCurrentLine, currentLineStyle);
						if (previousMarker == PREVIOUS_CURRENT_LINE_WITH_BREAKPOINT)
						{
							SyntaxEdit1.Source.BookMarks.ToggleBookMark(theCurrentLine, 2147483647);
							SyntaxEdit1.Source.LineStyles.ToggleLineStyle(theCurrentLine, bookmarkLineStyle);
						}
					}
					theCurrentLine = value;
					if (theCurrentLine != -1)
					{
						_ = theCurrentLine;
						// Any bookmark already on the line counts here. When one is present, the
						// breakpoint bookmark and style are toggled off and marker 8 takes their
						// place, so each line carries one marker image at a time.
						if (SyntaxEdit1.Source.BookMarks.GetBookMark(theCurrentLine) != -1)
						{
							previousMarker = PREVIOUS_CURRENT_LINE_WITH_BREAKPOINT;
							SyntaxEdit1.Source.BookMarks.ToggleBookMark(theCurrentLine, 2147483647);
							SyntaxEdit1.Source.LineStyles.ToggleLineStyle(theCurrentLine, bookmarkLineStyle);
						}
						else
						{
							previousMarker = PREVIOUS_CURRENT_LINE;
						}
						SyntaxEdit1.Source.BookMarks.ToggleBookMark(theCurrentLine, previousMarker);
						SyntaxEdit1.Source.LineStyles.ToggleLineStyle(theCurrentLine, currentLineStyle);
						// doRefresh then scrolls to this bookmark.
						moveToBookmark = previousMarker;
					}
					doRefresh();
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception ex2 = ex;
					ProjectData.ClearProjectError();
				}
			}
		}




		private void doRefresh()
		{
			// Setting the markers can happen off the UI thread, so the refresh is re-run through
			// Invoke on the control's thread.
			if (SyntaxEdit1.InvokeRequired)
			{
				DoRefreshCallback method = doRefresh;
				Invoke(method);
			}
			else
			{
				if (moveToBookmark != -1)
				{
					SyntaxEdit1.Source.BookMarks.GotoBookMark(moveToBookmark);
				}
				// moveToBookmark is used once. After this, later refreshes do not scroll until a
				// setter sets it again.
				moveToBookmark = -1;
				SyntaxEdit1.Refresh();
			}
		}

		public void SaveFile()
		{
			SyntaxEdit1.SaveFile(filename);
			// filename must already be set, for example by LoadFile or SaveFile(string). Recording
			// the new write time stops the next GotFocus from reloading this editor's own save.
			lastWritten = FileSystem.GetFileInfo(filename).LastWriteTime;
		}

		public void SaveFile(string fname)
		{
			filename = fname;
			SyntaxEdit1.SaveFile(filename);
			if (File.Exists(filename))
			{
				lastWritten = FileSystem.GetFileInfo(filename).LastWriteTime;
			}
		}

		/// <summary>
		/// Re-reads the disk timestamp so that the current file version counts as known and does
		/// not trigger a reload on focus.
		/// </summary>
		public void UpdateSave()
		{
			lastWritten = FileSystem.GetFileInfo(filename).LastWriteTime;
		}

		public string SourceText
		{
			get
			{
				return SyntaxEdit1.Text;
			}
			set
			{
				SyntaxEdit1.Text = value;
			}
		}

		public string LineText(int line)
		{
			try
			{
				// The line is one-based. An index out of range throws, is swallowed, and gives an
				// empty string.
				return SyntaxEdit1.Lines[checked(line - 1)];
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
			return "";
		}

		public SyntaxEdit Editor => SyntaxEdit1;

		public string build(string lornedex, bool targetEmbedded)
		{
			// Without a file name, nothing is saved and nothing is built.
			if (filename == null)
			{
				return null;
			}
			SaveFile();
			try
			{
				string[] filenames = { filename };
				return theLanguage.Build(lornedex, filenames, targetEmbedded);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				if (ex2 is CompilerError)
				{
					// The build error's Position and Length are applied as the editor selection to
					// highlight the failing span. The message box appears for every exception
					// type.
					SyntaxEdit1.Selection.SelectionStart = ((CompilerError)ex2).Position;
					SyntaxEdit1.Selection.SelectionLength = ((CompilerError)ex2).Length;
				}
				Interaction.MsgBox(ex2.ToString(), MsgBoxStyle.Information);
				ProjectData.ClearProjectError();
			}
			return null;
		}

		public void LoadFile()
		{
			// A missing file is silently ignored. filename keeps its value, and EditorLoaded is
			// not raised.
			if (FileSystem.FileExists(filename))
			{
				// The timestamp is taken before loading, so a later write by another program shows
				// up as newer.
				lastWritten = FileSystem.GetFileInfo(filename).LastWriteTime;
				SyntaxEdit1.LoadFile(filename);
				EditorLoadedEventHandler editorLoadedEvent = EditorLoadedEvent;
				if (editorLoadedEvent != null)
				{
					editorLoadedEvent(this);
				}
			}
		}

		public void LoadFile(string filename)
		{
			this.filename = filename;
			LoadFile();
		}

		private void SyntaxEdit1_GotFocus(object sender, EventArgs e)
		{
			if (FileSystem.FileExists(filename))
			{
				DateTime t = FileSystem.GetFileInfo(filename).LastWriteTime;
				// The file is reloaded only if the disk copy is newer than the last load or save,
				// and any unsaved edits are replaced. EditorSelected is raised either way.
				if (t.CompareTo(lastWritten) > 0)
				{
					LoadFile(filename);
				}
			}
			EditorSelectedEventHandler editorSelectedEvent = EditorSelectedEvent;
			if (editorSelectedEvent != null)
			{
				editorSelectedEvent(this);
			}
		}

		private void SyntaxEdit1_KeyDown(object sender, KeyEventArgs e)
		{
		}

		private void SyntaxEdit1_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		private void SyntaxEdit1_Click(object sender, EventArgs e)
		{
		}

		private void SyntaxEdit1_MouseDown(object sender, MouseEventArgs e)
		{
			HitTestInfo hitTestInfo = new HitTestInfo();
			Point point = SyntaxEdit1.PointToClient(Control.MousePosition);
			SyntaxEdit1.GetHitTest(point, hitTestInfo);
			// The hit test uses the current cursor position rather than the event arguments.
			mouseDownInGetter = (hitTestInfo.HitTest & HitTest.Gutter) != 0;
		}

		private void SyntaxEdit1_MouseUp(object sender, MouseEventArgs e)
		{
			HitTestInfo hitTestInfo = new HitTestInfo();
			Point point = SyntaxEdit1.PointToClient(Control.MousePosition);
			SyntaxEdit1.GetHitTest(point, hitTestInfo);
			// The current line (zero-based) is boxed here before any toggling, so it can be
			// restored after CurrentLine is cleared.
			object obj = theCurrentLine;
			if (mouseDownInGetter & ((hitTestInfo.HitTest & HitTest.Gutter) != 0))
			{
				if (Operators.ConditionalCompareObjectNotEqual(obj, -1, TextCompare: false))
				{
					// The current-line marker is removed before toggling, since it changes the
					// bookmark on that line, then restored afterwards on the same line (the setter
					// is one-based).
					CurrentLine = -1;
				}
				// The breakpoint is toggled on the caret's line, Position.Y, which is zero-based,
				// not on the clicked point's line.
				SyntaxEdit1.Source.BookMarks.ToggleBookMark(SyntaxEdit1.Position.Y, 2147483647);
				SyntaxEdit1.Source.LineStyles.ToggleLineStyle(SyntaxEdit1.Position.Y, bookmarkLineStyle);
				if (Operators.ConditionalCompareObjectNotEqual(obj, -1, TextCompare: false))
				{
					CurrentLine = Conversions.ToInteger(obj) + 1;
				}
				if (listener != null)
				{
					// The listener is told only after a gutter toggle. Changes made through
					// ClearBreakpoints do not notify it.
					listener.breakpointsChanged(this);
				}
			}
		}
	}
}
