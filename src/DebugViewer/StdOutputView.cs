/*
 * Console tab that gathers program output and serial-port bytes into a fixed byte buffer and
 * mirrors it into a text box, with an input line for sending text. Writers go through writeStdOut
 * or writeSystemOut to WriteByte, which filters control and high bytes and sets dirty. A 200 ms
 * WinForms timer, created with the send panel, drains any open serial connection and repaints the
 * text box when dirty. The play, stop and clear buttons open the connection, close it and empty
 * the buffer, and enableStop raises the connection events. createTab must run before anything that
 * touches the text box or buttons.
 */
namespace DebugViewer
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO.Ports;
	using System.Text;
	using System.Windows.Forms;
	using Microsoft.VisualBasic;
	
	public class StdOutputView : com.solvaria.interfaces.IDebugView, com.solvaria.interfaces.IopenBELNONORExec
	{
		
		public delegate void DoUpdateText();
		/// <summary>
		/// Once writePos reaches this many bytes, WriteByte drops the oldest 1000 to make room.
		/// </summary>
		private const int BUFFER_SIZE = 10000;
		
		public event NotifyConnectionEstablishedEventHandler NotifyConnectionEstablished;
		public delegate void NotifyConnectionEstablishedEventHandler();
		public event NotifyConnectionLostEventHandler NotifyConnectionLost;
		public delegate void NotifyConnectionLostEventHandler();
		
		private TabPage tab;
		private TextBox txt;
		private TextBox txtSend;
		private Button btnSend;
		private Button btnClear;
		private Button btnPlay;
		private Button btnStop;
		private Timer pollTimer;
		
		/// <summary>
		/// Sized a few bytes above BUFFER_SIZE, so a tab expanded into four spaces at the last slot
		/// still fits; writePos counts the valid bytes.
		/// </summary>
		private byte[] buffer;
		private int writePos;
		private int cursorPos;
		private bool waitingToUpdate;
		
		private com.solvaria.interfaces.IDebugee debugee;
		private com.solvaria.interfaces.IopenBELNONORExec stdIn;
		private bool clearFlag_;
		
		private com.solvaria.interfaces.ISerialConnection connection;
		
		/// <summary>
		/// Set by each stored byte and cleared by UpdateText; TimerTick repaints only while it is
		/// set.
		/// </summary>
		private bool dirty=false;
		
		/// <summary>
		/// When a debugee is given, it receives this view as its StdOut.
		/// </summary>
		public StdOutputView(com.solvaria.interfaces.IDebugee debugee, com.solvaria.interfaces.IopenBELNONORExec exec, com.solvaria.interfaces.ISerialConnection connection)
		{
			this.debugee = debugee;
			this.stdIn = exec;
			this.buffer = new byte[10006];
			this.connection = connection;
			if (debugee != null)
			{
				debugee.StdOut = this;
			}
		}
		
		public void Close()
		{
			enableStop(false);
		}
		
		public List<com.solvaria.interfaces.IDebugAssert> getAsserts()
		{
			return null;
		}
		
		private Panel createSendMessagePanel()
		{
			Panel tmp = new Panel();
			tmp.Height = 25;
			
			btnSend = new Button();
			btnSend.Text = "Send";
			btnSend.Width = 100;
			btnSend.Height = 25;
			btnSend.Dock = DockStyle.Right;
			btnSend.Click += new System.EventHandler(this.doSendMessage);
			
			txtSend = new TextBox();
			txtSend.Height = 25;
			txtSend.Font = new System.Drawing.Font("Courier New", 11f);
			txtSend.Multiline = false;
			txtSend.Dock = DockStyle.Fill;
			txtSend.ScrollBars = ScrollBars.None;
			txtSend.PreviewKeyDown += this.doCheckEnter;
			
			btnStop = new Button();
			btnStop.Width = 25;
			btnStop.Height = 25;
			btnStop.Dock = DockStyle.Right;
			btnStop.Enabled = false;
			btnStop.Click += new System.EventHandler(this.doStopMessage);
			btnStop.Image = utils.getEmbeddedBitmap("DebugViewer.BELNONORStop.png");
			
			btnClear= new Button();
			btnClear.Width = 25;
			btnClear.Height = 25;
			btnClear.Dock = DockStyle.Right;
			btnClear.Click += new System.EventHandler(this.doDelete);
			btnClear.Image = utils.getEmbeddedBitmap("DebugViewer.DeleteHS.png");
			
			this.btnPlay = new Button();
			btnPlay.Width = 25;
			btnPlay.Height = 25;
			btnPlay.Dock = DockStyle.Right;
			btnPlay.Click += new System.EventHandler(this.doConnect);
			btnPlay.Image = utils.getEmbeddedBitmap("DebugViewer.PlayHS.png");
			
			// The timer is a WinForms timer, so TimerTick runs on the UI thread and can touch the
			// controls directly; it exists only after createTab has built this panel.
			this.pollTimer = new Timer();
			this.pollTimer.Enabled = true;
            this.pollTimer.Interval = 200;
            this.pollTimer.Tick += this.TimerTick;

			tmp.Controls.Add(this.txtSend);
			tmp.Controls.Add(this.btnSend);
			tmp.Controls.Add(this.btnClear);
			tmp.Controls.Add(this.btnStop);
			tmp.Controls.Add(this.btnPlay);
			
			tmp.Dock = DockStyle.Top;
			return tmp;
		}
		
		public object createTab()
		{
			if (this.tab != null)
			{
				return this.tab;
			}
			
			tab = new TabPage();
			tab.Text = "Console    ";
			tab.ImageKey = "Console.png";
			tab.Tag = this;
			
			txt = new TextBox();
			

			txt.Multiline = true;
			txt.Dock = DockStyle.Fill;
			txt.ScrollBars = ScrollBars.Vertical;
			txt.Font = new System.Drawing.Font("Courier New", 11f);

			tab.Controls.Add(txt);

			tab.Controls.Add(this.createSendMessagePanel());


			
			return tab;
		}
		
		public void playTone(int f)
		{
			// no action defined for Std Out Span
		}
		
		public void writeStdOut(string o)
		{
			if (o != null && o.Length > 0)
			{
				writeSystemOut(o);
			}
		}
		
		public void clear()
		{
			this.writePos = 0;
		}
		
		/// <summary>
		/// Zero is dropped and CR and LF are kept. A tab becomes four spaces, and other bytes below
		/// 32 or above 128 become '?'. At writePos 10000, the 9000 bytes from offset 1000 move to
		/// the front and writePos becomes 9000 before the new byte is stored.
		/// </summary>
		private void WriteByte(byte b)
		{
			if (writePos >= BUFFER_SIZE)
			{
				Array.Copy(buffer, 1000, buffer, 0, writePos - 1000);
				writePos -= 1000;
			}
			
			switch (b)
			{
				case 0:
					return;
				case 13:
				case 10:
					buffer[writePos] = b;
					break;
				case 9:
					buffer[writePos] = 32;
					buffer[writePos + 1] = 32;
					buffer[writePos + 2] = 32;
					buffer[writePos + 3] = 32;
					// Adds 3 here and 1 more below, stepping past all four spaces.
					writePos += 3;
					break;
			
				default:
					if ((b < 32))
					{
						buffer[writePos] = 63;
					}
					else if (b > 128)
					{
						buffer[writePos] = 63;
					}
					else
					{
						buffer[writePos] = b;
					}
					break;
			}
			dirty = true;
			writePos++;
		}
		
		public void writeSystemOut(int o)
		{
			WriteByte((byte)o);
		}
		
		/// <summary>
		/// Each character becomes one byte through Strings.Asc and a byte cast.
		/// </summary>
		public void writeSystemOut(string o)
		{
			for (int i = 0; i <= o.Length - 1; i++)
			{
				WriteByte((byte) Strings.Asc(o[i]));
			}
		}
		
		private void refreshView()
		{
			if (this.waitingToUpdate == false)
			{
				this.waitingToUpdate = true;
				System.Threading.Thread th = new System.Threading.Thread(this.delayedUpdate);
				th.Start();
			}
		}
		
		private void delayedUpdate()
		{
			System.Threading.Thread.Sleep(500);
			this.UpdateText();
		}
		
		/// <summary>
		/// Re-invokes itself on the text box's thread. Under a lock on the buffer it copies the
		/// valid bytes as ASCII, then replaces the whole text and scrolls to the end.
		/// </summary>
		public void UpdateText()
		{
			
			if(this.txt.InvokeRequired)
			{
				this.txt.Invoke(new DoUpdateText(this.UpdateText));
				return;
			}
			
			
			try
			{
				string txt = "";
				lock(buffer)
				{
					txt =System.Text.Encoding.ASCII.GetString(this.buffer, 0, this.writePos);
				}
				this.txt.Text = txt;
				
				if(txt.Length > 0)
				{
					this.txt.SelectionStart = txt.Length - 1;
					this.txt.ScrollToCaret();
				}
				
				this.dirty = false;
				this.waitingToUpdate = false;
			}
			catch(Exception ex)
			{
				
			}
		}
		
		public void writeWebResponse(string o)
		{
			// no action defined for Std Out Span
		}
		
		public void refreshView(bool stepped)
		{
			
		}
		
		
		public Object uniqueKey
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// Sends the typed line with CR LF appended to the exec given at construction, then empties
		/// the input box.
		/// </summary>
		private void doSendMessage(object sender, System.EventArgs e)
		{
			stdIn.writeStdIn(txtSend.Text + "\r\n");
			this.txtSend.Text = "";
		}
		
		public void doCheckEnter(object sender, System.EventArgs e)
		{
			// Key value 13 is Enter.
			if(((PreviewKeyDownEventArgs)e).KeyValue ==13)
			{
				this.doSendMessage(null, null);

			}
		}
		
		/// <summary>
		/// Does nothing without a connection; otherwise the false path of enableStop closes it and
		/// re-enables play.
		/// </summary>
		public void doStopMessage(object sender, System.EventArgs e)
		{
			
			if(this.connection != null)
			{
				enableStop(false);
			}
		}
		
		/// <summary>
		/// Resets writePos under the same lock UpdateText reads with, then repaints an empty box;
		/// old bytes remain in the array but are no longer shown.
		/// </summary>
		public void doDelete(object sender, System.EventArgs e)
		{
			lock(this.buffer)
			{
				this.writePos = 0;
			}
			
			UpdateText();
		}
		
		
		
		/// <summary>
		/// Reads only the bytes the port reports as waiting at this tick, so data arriving later
		/// waits for the next tick.
		/// </summary>
		public void TimerTick(object sender, System.EventArgs e)
		{
			if(this.connection != null && this.connection.IsOpen == true)
			{
				int nBytes = this.connection.BytesToRead;
				for(int i=1;i<=nBytes;i++)
				{
					WriteByte((byte)this.connection.ReadByte());
				}
			}
			
			if(dirty == true)
			{

				UpdateText();
			}
		}
		
		public void writeStdIn(string dataToRecieve)
		{
			
		}
		
		public void addStdInListener(com.solvaria.interfaces.IopenBELNONORExec listener)
		{
			
		}
		
		public void addStdOutListener(com.solvaria.interfaces.IopenBELNONORExec listener)
		{
			
		}
		
		public void doConnect(object sender, System.EventArgs e)
		{
			this.OpenTerminal();
		}
		
		
		/// <summary>
		/// An open connection is closed and given 250 ms before reopening. Stop is enabled, which
		/// announces the connection, only if the port reports open after Open. Play is disabled in
		/// both cases.
		/// </summary>
		public void OpenTerminal()
		{
			if(this.connection != null)
			{
				if(this.connection.IsOpen == true)
				{
					this.connection.Close();
					System.Threading.Thread.Sleep(250);
				}
				
				this.connection.Open();
				
				if(this.connection.IsOpen == true)
				{
					enableStop(true);
				}
				enablePlay(false);

			}
		}
		
		public void detachProcess()
		{
			
			enableStop(false);
			
		}
		
		
		
		public delegate void doPlayEnable(bool enable);
		/// <summary>
		/// Off the UI thread, this marshals through the text box's Invoke before setting the play
		/// button.
		/// </summary>
		private void enablePlay(bool enable)
		{
			if(this.btnPlay.InvokeRequired)
			{
				this.txt.Invoke(new doPlayEnable(this.enablePlay), enable);
				return;
			}
			
			
			this.btnPlay.Enabled = enable;
		
		}
		
		
		public delegate void doStopEnable(bool enable);
		/// <summary>
		/// True enables stop, writes 'Connection Established' and raises
		/// NotifyConnectionEstablished. False closes any connection, writes 'Connection Closed',
		/// raises NotifyConnectionLost and re-enables play. Close, detachProcess and the stop
		/// button all use the false path.
		/// </summary>
		private void enableStop(bool enable)
		{
			if(this.btnStop.InvokeRequired)
			{
				this.txt.Invoke(new doStopEnable(this.enableStop), enable);
				return;
			}
			
			
			this.btnStop.Enabled = enable;
			
			if(enable == true)
			{
				this.writeStdOut("Connection Established\r\n");
				if (NotifyConnectionEstablished != null) 
				{
					NotifyConnectionEstablished();
				}
			}
			else
			{
				if(this.connection != null)
				{
					this.connection.Close();
					this.writeStdOut("Connection Closed\r\n");
					
					if (NotifyConnectionLost != null) 
					{
						NotifyConnectionLost();
					}
				}
				
				this.btnPlay.Enabled = true;
					
			}

		}
		

		// Nothing to do in this implementation
		public void RemoveStdOutListener(com.solvaria.interfaces.IopenBELNONORExec listener)
		{
			
		}
		
	}
}
