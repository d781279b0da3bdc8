/*
 * Provides a stopwatch tab that counts target clock cycles. Pressing Start records the debugee's
 * ElapsedClocks, and each refreshView shows the clocks elapsed since then in a label. Both the
 * button and the label exist only after createTab, which must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.solvaria.interfaces;
using System.Drawing;

namespace DebugViewer
{
    public class StopWatchView : IDebugView
    {
	    private IDebugee debugee;
	    private Label lblClocks;


	    /// <summary>
	    /// Clock count when Start was pressed; 0 means not started, so a start at clock 0 shows
	    /// nothing.
	    /// </summary>
	    private int clockStart;

	    public StopWatchView(IDebugee debugee)
	    {
		    this.debugee = debugee;
	    }

        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        public object uniqueKey
	    {
		    get
		    {
			    return this;
		    }
	    }

	    public object createTab()
	    {
		    TabPage tab = new TabPage();
		    tab.Text = "StopWatch   ";
		    tab.ImageKey = "Watch.bmp";

		    Panel consoleContainer = new Panel();
            Panel topPanel = new Panel();

		    consoleContainer.Dock = DockStyle.Fill;

		    Button startButton = new Button();
		    startButton.Text = "Start";
		    startButton.Bounds = new Rectangle(10, 10, 100, 20);
		    topPanel.Controls.Add(startButton);	

            topPanel.Size = new Size(10, 80);
		    topPanel.Dock = DockStyle.Top;

		    startButton.Click += new EventHandler(addWatchElement);

            
		    lblClocks = new Label();
            lblClocks.Bounds = new Rectangle(10, 40, 200, 40);


            topPanel.Controls.Add(lblClocks);

            tab.Controls.Add(topPanel);

            tab.Tag = this;
		    return tab;
	    }

	    private void addWatchElement(Object sender, EventArgs e)
	    {
		    clockStart = debugee.ElapsedClocks;
	    }
	    public void refreshView(bool stepped)
	    {
		    if (clockStart != 0)
		    {
			    lblClocks.Text = (debugee.ElapsedClocks - clockStart).ToString();
		    }
	    }
	    /// <summary>
	    /// Replaces the debugee that later Start presses and refreshes read from.
	    /// </summary>
	    public void attachDebugee(IDebugee debugee)
	    {
		    this.debugee = debugee;
	    }

	    private String getHexDigit(int i)
	    {
		    String hs;
		    if (i < 10)
			    hs = i.ToString();
		    else
			    hs = ((char)('A' + i - 10)).ToString();

		    return hs;
	    }

	    /// <summary>
	    /// Builds the value from the lowest hex digit upward, padded to exactly places digits, so
	    /// getHex(255, 4) gives 00FF. Digits beyond places are dropped.
	    /// </summary>
	    private String getHex(int v, int places)
	    {
		    String result = "";
		    for (int i = 0; i < places; i++)
		    {
			    result = getHexDigit(v % 16) + result;
			    v /= 16;
		    }

		    return result;
	    }

    }
}
