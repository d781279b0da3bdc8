/*
 * Shows compiler messages in a three-column SourceGrid tab: an icon column, a message column, and
 * hint rows taken from an embedded XML knowledge base. ShowErrors rebuilds the grid on the UI
 * thread. It rewrites each CompilerError with getFriendlyMessage and tags each cell with its
 * error. It also adds any tips whose regexes match the message and the source line fetched through
 * the IHighlightError callback. Clicking a message or tip parses the tagged error text with
 * ErrorLine and asks the callback to highlight that file, row and column. createTab must run
 * before ShowErrors, clear or refreshView, since they all use the grid it builds.
 */
namespace DebugViewer
{

	using com.solvaria.interfaces;
	using SourceGrid;
	using System;
	using System.Collections.Generic;
	using System.CodeDom.Compiler;
	using System.Xml;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Drawing;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	
	public class ErrorListView : IDebugView
	{
		
		/// <summary>
		/// Used to re-enter ShowErrors on the grid's own thread through Invoke.
		/// </summary>
		public delegate void DoShowErrors(CompilerErrorCollection errors, SourceMap sourceMap);
		public delegate void DoUpdate();
		
		private SourceGrid.Grid g;
		private IHighlightError callBack;
		
		private SourceMap sourceMap;
		
		private string language;
		private Bitmap imgError;
		private Bitmap imgWarning;
		private Bitmap imgSuggestion;
		
		
		private object collection;
		
		/// <summary>
		/// Shared by every instance and filled once by initialiseKB with ConversionTip objects in
		/// XML order, so findSuggestions prefers entries that appear earlier in the file.
		/// </summary>
		static Microsoft.VisualBasic.Collection KB;
		
		/// <summary>
		/// Set when ShowErrors receives null or an empty collection.
		/// </summary>
		private bool isCleared;
		private TabPage tab;
		
		/// <summary>
		/// Holds the message from AppendError until Update runs on the grid's thread.
		/// </summary>
		private string msg_;
		
		public ErrorListView(IHighlightError callBack, string language)
		{
			
			this.callBack = callBack;
			
			this.language = language;
			
			this.imgError = utils.getEmbeddedBitmap("DebugViewer.error.bmp");
			this.imgWarning = utils.getEmbeddedBitmap("DebugViewer.warning.bmp");
			this.imgSuggestion = utils.getEmbeddedBitmap("DebugViewer.suggestion.bmp");
			
		}
		
		public List<IDebugAssert> getAsserts()
		{
			return null;
		}
		
		public object createTab()
		{
			// Later calls return the same tab, so the grid is built only once.
			if (this.tab != null)
			{
				return this.tab;
			}
			
			tab = new TabPage();
			
			tab.Text = "Errors           ";
			
			tab.ImageKey = "errorList.bmp";
			
			this.g = new Grid();
			this.g = this.g;
			
			this.g.Rows.Clear();
			
			this.g.BorderStyle = BorderStyle.FixedSingle;
			
			this.g.ColumnsCount = 3;
			
			this.g.FixedRows = 1;
			
			this.g.Rows.Insert(0);
			
			this.g[0, 0] = new SourceGrid.Cells.ColumnHeader("Messages");
			
			this.g.AutoSizeCells();
			
			this.g.Dock = DockStyle.Fill;
			
			tab.Controls.Add(this.g);
			
			this.g.Visible = true;
			
			tab.Tag = this;
			return tab;
		}
		
		private string getFriendlyMessage(string msg, SourceMap sourceMap, ref Bitmap bmp)
		{
			
			if (Strings.StrComp(this.language, "PBASIC", CompareMethod.Binary) == 0)
			{
				int i = msg.IndexOf("(");
				int j = msg.IndexOf(",");
				// Without a '(' followed by a ',' the file and line cannot be split out, so the
				// text is shown unchanged with the error icon.
				if (i < 0 || j < i)
				{
					bmp = this.imgError;
					return msg;
				}
				string filename = msg.Substring(0, i);
				
				string lineNo = msg.Substring(i + 1, j - i - 1);
				
				string message = "";
				
				if (msg.Contains("Warning!"))
				{
					message = "WARNING [Line " + lineNo + "]: ";
					bmp = this.imgWarning;
				}
				else
				{
					message = "ERROR [Line " + lineNo + "]: ";
					bmp = this.imgError;
				}
				
				i = msg.IndexOf("***") + 3;
				// When no '***' exists, i is -1 + 3 = 2, so j becomes -1. The same happens when
				// only one '***' exists. In both cases the whole trimmed message is used.
				j = i >= 3 ? msg.IndexOf("***", i) : -1;
				
				string part1 = j >= 0 ? msg.Substring(i, j - i).Trim() : msg.Trim();
				
				message = message + part1 + "(" + filename + ")";
				
				return message;
			}
			else
			{
				bmp = this.imgError;
				
				int i = msg.IndexOf("***");
				if (i >= 0)
				{
					msg = msg.Substring(i);
					msg = msg.Replace("java.lang.String", "String");
				}
				
				return msg;
			}
			
		}
		
		/// <summary>
		/// Each ERROR element supplies an errMsg regex, an optional srcMsg regex, and child nodes
		/// whose first child's text becomes a tip.
		/// </summary>
		private void initialiseKB()
		{
			
			try
			{
				if (ErrorListView.KB == null)
				{
					
					System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DebugViewer.ConversionKB.xml");
					
					XmlDocument xmlDocument = new XmlDocument();
					// With a null resolver, external references in the XML are not fetched.
					xmlDocument.XmlResolver = null;
					xmlDocument.Load(stream);
					
					ErrorListView.KB = new Microsoft.VisualBasic.Collection();
					
					
					foreach (XmlNode node in xmlDocument.DocumentElement.SelectNodes("//ERROR"))
					{
						
						string reason = node.Attributes.GetNamedItem("errMsg").Value;
						string sourceReason = node.Attributes.GetNamedItem("srcMsg").Value;
						
						ConversionTip conversionTip = new ConversionTip(reason, sourceReason);
						
						foreach (XmlNode suggestNode in node.ChildNodes)
						{
							conversionTip.AddTip(suggestNode.FirstChild.Value);
						}
						
						ErrorListView.KB.Add(conversionTip, null, null, null);
						
					}
					
				}
			}
			catch (Exception ex)
			{
				
			}
			
		}
		
		/// <summary>
		/// One knowledge-base entry: its tips apply when the error text matches testErr and, if a
		/// source pattern was given, the source line matches testSrc.
		/// </summary>
		private class ConversionTip
		{
			
			private System.Text.RegularExpressions.Regex testErr;
			private System.Text.RegularExpressions.Regex testSrc;
			private string reason;
			private Collection tips_;
			
			public ConversionTip(string reason, string sourceReason)
			{
				this.tips_ = new Collection();
				
				this.reason = reason;
				this.testErr = new System.Text.RegularExpressions.Regex(reason);
				// An empty or missing srcMsg leaves testSrc null, which makes any source line
				// acceptable.
				if (!string.IsNullOrEmpty(sourceReason))
				{
					this.testSrc = new System.Text.RegularExpressions.Regex(sourceReason);
				}
			}
			
			public void AddTip(string tip)
			{
				this.tips_.Add(tip, null, null, null);
			}
			
			/// <summary>
			/// Returns the entry's own tip collection, or null when the patterns do not match.
			/// </summary>
			public Microsoft.VisualBasic.Collection Tips(string err, string src)
			{
				
				if (this.testErr.IsMatch(err))
				{
					if (this.testSrc == null)
					{
						return this.tips_;
					}
					else if (this.testSrc.IsMatch(src))
					{
						return this.tips_;
					}
				}
				
				return null;
			}
			
		}
		
		public void clear()
		{
			this.g.Rows.Clear();
		}
		
		
		/// <summary>
		/// The first matching entry wins and later entries are not consulted; KB must already be
		/// filled by initialiseKB.
		/// </summary>
		private Collection findSuggestions(string errMsg, string srcLine)
		{
			foreach (ConversionTip conversionTip in KB)
			{
				Collection suggestions = conversionTip.Tips(errMsg, srcLine);
				if (suggestions != null)
				{
					return suggestions;
				}
			}
			
			return null;
		}
		

		/// <summary>
		/// Wraps a bare message in a one-item collection and shows it, replacing whatever the grid
		/// held.
		/// </summary>
		public void AddError(string msg)
		{
			this.ShowErrors(this.createErrorCollection(msg), null);
			
		}
		
		/// <summary>
		/// Can be called from any thread: the message is parked in msg_ and Update moves to the
		/// grid's thread before showing it.
		/// </summary>
		public void AppendError(string msg)
		{
			this.msg_ = msg;
			this.Update();
		}
		
		private void Update()
		{
			if (this.g.InvokeRequired)
			{
				this.g.Invoke(new DoUpdate(this.Update));
			}
			else
			{
				this.AddError(this.msg_);
			}
		}
		
		private CompilerErrorCollection createErrorCollection(string msg)
		{
			
			CompilerErrorCollection c = new CompilerErrorCollection();
			
			// With an empty file name, err.ToString() carries no 'file(line,col)' prefix, so
			// ErrorLine finds a location only if the message text itself names one.
			CompilerError err = new CompilerError("", 0, 0, Conversions.ToString(0), msg);
			c.Add(err);
			
			return c;
			
		}
		
		/// <summary>
		/// Rebuilds the grid from scratch. A null collection shows a timestamped 'No Messages.' row
		/// and returns early. An empty collection still gets a '0 Error messages' header. In both
		/// cases the callback clears the highlight with row -1.
		/// </summary>
		public void ShowErrors(CompilerErrorCollection errors, SourceMap sourceMap)
		{
			
			if (this.g.InvokeRequired)
			{
				DoShowErrors d = new DoShowErrors(this.ShowErrors);
				this.g.Invoke(d, new object[] {errors, sourceMap});
			}
			else
			{
				
				this.sourceMap = sourceMap;
				
				this.g.Rows.Clear();
				
				this.g.BorderStyle = BorderStyle.FixedSingle;
				
				this.g.ColumnsCount = 3;
				
				this.g.Rows.Insert(0);
				
				// Column 0 holds the 20-pixel icon and column 1 takes the rest of the parent's
				// width, so the grid must already sit in its tab.
				this.g.Columns[0].Width = 20;
				
				this.g.Columns[1].Width = this.g.Parent.Width - 20;
				
				this.g.FixedRows = 1;
				
				this.g[0, 1] = new SourceGrid.Cells.ColumnHeader("Messages");
				this.g[0, 0] = new SourceGrid.Cells.ColumnHeader("");
				
				int rowNo = 1;
				
				if (errors == null)
				{
					this.isCleared = true;
					
					this.g.Rows.Insert(rowNo);
					this.g[rowNo, 0] = new SourceGrid.Cells.Cell("");
					this.g[rowNo, 1] = new SourceGrid.Cells.Cell("No Messages. " + DateTime.Now.ToString());
					
					if (callBack != null)
					{
						callBack.highlightError("", -1, 0);
					}
					
					return;
				}
				
				if (errors.Count == 0)
				{
					this.isCleared = true;
					if (callBack != null)
					{
						callBack.highlightError("", -1, 0);
					}
				}
				
				
				// One button controller serves every message and tip cell; CellClick finds the
				// error through the clicked cell's Tag.
				var clickController = new SourceGrid.Cells.Controllers.Button();
				clickController.Executed += this.CellClick;
				
				System.Drawing.Bitmap bmp = null;
				
				
				this.g.Rows.Insert(rowNo);
				this.g[rowNo, 0] = new SourceGrid.Cells.Cell("");
				this.g[rowNo, 1] = new SourceGrid.Cells.Cell(errors.Count.ToString() + " Error messages " + DateTime.Now.ToString());
				rowNo++;
				
				foreach (CompilerError err in errors)
				{
					
					this.g.Rows.Insert(rowNo);
					
					string msg = "";
					if (err.FileName == null)
					{
						err.FileName = "";
					}
					
					// getFriendlyMessage sets bmp for this error, and it is used just below for
					// the icon in column 0.
					msg = getFriendlyMessage(err.ToString(), sourceMap, ref bmp);
					
					var c = new SourceGrid.Cells.Cell(msg);
					c.Tag = err;
					
					c.ToolTipText = err.ToString();
					
					this.g[rowNo, 1] = c;
					this.g[rowNo, 1].AddController(clickController);
					this.g[rowNo, 0] = new SourceGrid.Cells.Image(bmp);
					
					// Only the first call loads anything; later calls see KB already set.
					this.initialiseKB();
					
					rowNo++;
					
					//suggestions
					
					var errorLine = new ErrorLine();
					string srcLine = "";
					
					// The friendly message is parsed for a file and row so the callback can return
					// the source line that srcMsg patterns test; if parsing fails srcLine stays
					// empty.
					if (errorLine.Parse(sourceMap, msg))
					{
						srcLine = this.callBack.getSourceLine(errorLine.Filename, errorLine.Row);
					}
					
					var suggestions = this.findSuggestions(msg, srcLine);
					
					if (suggestions != null)
					{
						foreach (string suggestion in suggestions)
						{
							this.g.Rows.Insert(rowNo);
							
							var c2 = new SourceGrid.Cells.Cell(suggestion);
							// Tip rows carry their error as the tag, so clicking a tip highlights
							// the error it belongs to.
							c2.Tag = err;
							
							this.g[rowNo, 1] = c2;
							this.g[rowNo, 1].AddController(clickController);
							
							this.g[rowNo, 0] = new SourceGrid.Cells.Image(imgSuggestion);
							rowNo++;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Parses the text of the clicked cell's CompilerError and, when a location is found, asks
		/// the callback to highlight that file, mapped row and column.
		/// </summary>
		private void CellClick(object sender, System.EventArgs e)
		{
			
			try
			{
				
				string txt = ((SourceGrid.CellContext) sender).Cell.Tag.ToString();
				var errorLine = new ErrorLine();
				
				if (errorLine.Parse(this.sourceMap, txt))
				{
					this.callBack.highlightError(errorLine.Filename, errorLine.Row, errorLine.CursorPos);
				}
				
			}
			catch (Exception ex)
			{
				
			}
			
		}
		
		private class ErrorLine
		{
			private int rowNo_;
			private string filename_;
			private int cursorPos_;
			private bool parsed;
			
			public ErrorLine()
			{
				
			}
			
			/// <summary>
			/// Extensions are tried in the listed order. The file name runs to the end of the
			/// extension. The row lies between the next character and the following comma, and the
			/// column lies between that comma and ')'. For 'x.ino(14,7): msg' this gives file
			/// 'x.ino', row 14 and column 7. The row is then remapped through the SourceMap when
			/// one is given.
			/// </summary>
			public bool Parse(SourceMap map, string txt)
			{
				string[] exts = new string[]{".java", ".belnonor", ".ino"};
				
				try
				{
					foreach (string ext in exts)
					{
						int i = txt.IndexOf(ext);
						
						if (i >= 0)
						{
							i = i + ext.Length;
							
							this.filename_ = txt.Substring(0, i);
							
							i = i + 1;
							
							var j = txt.IndexOf(",", i);
							
							
							// Conversion.Val reads the leading number and stops at other text, so
							// '14abc' still yields 14.
							this.rowNo_ = checked((int) System.Math.Round(Conversion.Val(txt.Substring(i, j - i))));
							
							
							j = j + 1;
							
							var k = txt.IndexOf(")", j);
							
							cursorPos_ = checked((int) System.Math.Round(Conversion.Val(txt.Substring(j, k - j))));
							
							
							if (map != null)
							{
								this.rowNo_ = map.MapRow(this.filename_, this.rowNo_);
							}
							
							return true;
						}
					}
					
					// Assembler messages give the file, row and column; no source mapping is
					// applied.
					int indx = txt.IndexOf(".asm(");
					// The file name keeps '.asm', and the text up to the first ')' is split on
					// commas; 'm.asm(20,5)' gives file 'm.asm', row 20, column 5.
					if (indx > 0)
					{
						this.filename_ = txt.Substring(0, indx + 4);
						txt = txt.Substring(indx + 5, txt.IndexOf(")", indx) - indx - 5);
						string[] parts = txt.Split(',');
						this.rowNo_ = Conversions.ToInteger(parts[0]);
						this.cursorPos_ = Conversions.ToInteger(parts[1]);
						return true;
					}
					
				}
				catch (Exception ex)
				{
					
				}
				
				// Reached when neither a listed extension nor '.asm(' is found, or when extracting
				// the numbers throws.
				return false;
			}
			
			public int Row
			{
				get
				{
					return this.rowNo_;
				}
			}
			
			public string Filename
			{
				get
				{
					return this.filename_;
				}
			}
			
			public int CursorPos
			{
				get
				{
					return this.cursorPos_;
				}
			}
		}
		
		public void refreshView(bool stepped)
		{
			this.g.Refresh();
		}




		public Object uniqueKey
		{
			get
			{
				return this;
			}
		}
		
	}
}
