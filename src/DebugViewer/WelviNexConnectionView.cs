/*
 * Shows the debugee's standard output in a console tab and, when an exec target is given, sends
 * typed lines to it. Writers on any thread append sanitized text to a shared buffer under msgLock.
 * The first write after a flush starts a background thread that waits 500 ms and then moves the
 * buffer into the text box on the UI thread, so a burst of output costs one update. The box keeps
 * only its last 10000 characters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.solvaria.interfaces;
using System.Drawing;
using System.Threading;

namespace DebugViewer
{
    public class WelviNexConnectionView : IDebugView, IopenBELNONORExec
    {
	    TabPage tab;
	    TextBox txt;
	    TextBox txtSend;
	    Button btnSend;

	    /// <summary>
	    /// Guards the msg buffer and the waitingToUpdate flag between writer threads and
	    /// UpdateText.
	    /// </summary>
	    String msgLock = "lock";
	    String msg = "";
	    private Boolean waitingToUpdate = false;

	    IDebugee debugee;

	    IopenBELNONORExec stdIn;

	    public WelviNexConnectionView(IDebugee debugee, IopenBELNONORExec exec)
	    {
		    this.debugee = debugee;
		    this.stdIn = exec;
		    if (debugee != null)
		    {
			    debugee.StdOut = this;
		    }
	    }

        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        private Panel createSendMessagePanel()
	    {
		    Panel p = new Panel();

		    p.Height = 30;

		    // the send button before the txtMessage because otherwise it gets docked to the left.
		    btnSend = new Button();
		    btnSend.Text = "Send";
		    btnSend.Width = 100;
		    btnSend.Dock = DockStyle.Right;
		    btnSend.Click += new EventHandler(doSendMessage);

		    txtSend = new TextBox();
		    txtSend.Height = 30;
		    txtSend.Font = new Font("Courier New", 11f);
		    txtSend.Multiline = false;
		    txtSend.Dock = DockStyle.Fill;

		    txtSend.ScrollBars = ScrollBars.None;

		    p.Controls.Add(txtSend);
		    p.Controls.Add(btnSend);

		    p.Dock = DockStyle.Top;

		    return p;
	    }


	    public Object createTab()
	    {
		    // Returns the existing tab on repeated calls, so the controls are built once.
		    if (tab != null)
			    return tab;


		    tab = new TabPage();
		    tab.Text = "WelviNex ";
		    tab.Tag = this;


		    txt = new TextBox();
		    txt.Multiline = true;
		    txt.Dock = DockStyle.Fill;

			txt.ScrollBars = ScrollBars.Vertical;

		    txt.Font = new Font("Courier New", 11f);

		    tab.Controls.Add(txt);

		    if (stdIn != null)
		    {
                tab.Controls.Add(createSendMessagePanel());
		    }

		    return tab;
	    }


	    public void playTone(int f)
	    {
	    }

	    public void writeStdOut(String o)
	    {
		    // A {CLEAR} marker discards buffered text not yet shown, not what the box already
		    // holds. The marker is removed and the rest is still written, so abc{CLEAR}def writes
		    // abcdef.
		    if (o.Contains("{CLEAR}"))
		    {
			    msg = "";
			    o = o.Replace("{CLEAR}", "");
		    }
		    if (o != "")
		    {
			    writeSystemOut(o);
		    }
	    }

	    public void clear()
	    {
		    msg = "";
	    }

	    public void writeSystemOut(int o)
	    {
	    }

	    /// <summary>
	    /// Any character below 32, or 128 and above, other than CR and LF, is replaced throughout
	    /// the string by '!', so a tab becomes !.
	    /// </summary>
	    public void writeSystemOut(String o)
	    {
		    int i;
		    int c;

		    for (i = 0; i < o.Length; ++i)
		    {
			    c = (int)o[i];

			    if ((c < 32 || c >= 128) && c != 13 && c != 10)
			    {

				    o = o.Replace(((char)c).ToString(), "!");
			    }
		    }

		    lock (msgLock)
		    {
			    msg = msg + o;

			    // At most one delayed update thread is pending at a time; writes made meanwhile
			    // just extend msg.
			    if (!waitingToUpdate)
			    {
				    waitingToUpdate = true;
                    Thread t = new Thread(new ThreadStart(delayedUpdate));
                    t.Start();
			    }
		    }

	    }

        private void delayedUpdate()
        {
            Thread.Sleep(500);
            UpdateText();
        }

	    public delegate void DoUpdateText(); 
	    public void UpdateText()
	    {
            // When called from the delay thread, it re-invokes itself on the UI thread through
            // Invoke and waits; it needs the txt box that createTab builds.
            if (txt.InvokeRequired)
            {
                DoUpdateText m = new DoUpdateText(UpdateText);

                txt.Invoke(m, new object[0]);

            }
            else try
            {
                String newMsg = "";

                lock (msgLock)
                {
                    newMsg = txt.Text + msg; 
                    msg = "";
                    // Cleared together with taking msg, so a later write starts a new update.
                    waitingToUpdate = false;
                }
                // Keeps only the newest 10000 characters: a 10250-character result drops its first
                // 250.
                if (newMsg.Length > 10000)
                {
                    newMsg = newMsg.Substring(newMsg.Length - 10000);
                }
                txt.Text = newMsg;
                // Placing the caret at the last character and scrolling to it keeps the newest
                // output in view.
                txt.SelectionStart = Math.Max(0, newMsg.Length - 1);
                txt.ScrollToCaret();

            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
            }

	    }

	    public void writeWebResponse(String o)
	    {
	    }

	    public void refreshView(Boolean stepped)
	    {

	    }

        public object uniqueKey
	    {
		    get
		    {
			    return this;
		    }
	    }


	    /// <summary>
	    /// Sends the typed line to the exec through its writeStdOut and empties the box.
	    /// </summary>
	    private void doSendMessage(Object sender, EventArgs e)
	    {
		    stdIn.writeStdOut(txtSend.Text);
		    txtSend.Text = "";
	    }

	    public void writeStdIn(String dataToRecieve)
	    {
	    }

	    public void addStdInListener(IopenBELNONORExec listener)
	    {
	    }

	    public void addStdOutListener(IopenBELNONORExec listener)
	    {
	    }

	    public void RemoveStdOutListener(IopenBELNONORExec listener)
	    {
	    }
    }
}
