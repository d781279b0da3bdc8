/*
 * Acts as the local, computer-bound license provider and also hosts the static licensing screen.
 * Activation runs on a background thread. That thread registers this provider and any
 * device-enumerated providers with the app's license manager, then sets checkComplete, which
 * Activate polls. License strings are kept as one comma-separated value in the per-user settings
 * store, or through the Mono helper on that runtime; ReadLicenses, Append and RemoveAt all read
 * and rewrite that single value. DrawView draws one card per available or licensed feature and
 * rebuilds the buy-button list that Click hit-tests, so DrawView must run before Click.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using com.solvaria.interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using BELNONOR;

namespace BELNONOR
{
public class LicensingA : ILicenseProvider
{
    /// <summary>
    /// Card images shared by every DrawView call.
    /// </summary>
    private static Image imgOK;
    private static Image imgBuyNow;
    private static Image imgSubscribe;

    private const string imgFontName = "Veranda";

    /// <summary>
    /// Set false at the start of ActivateBackground and true at its end; Activate polls it to stop
    /// waiting early.
    /// </summary>
    public static bool checkComplete;
    private static bool googleSuccess;

    /// <summary>
    /// Hit areas of the buy buttons from the last DrawView call; null until DrawView first runs.
    /// </summary>
    private static Collection buttons;

    /// <summary>
    /// Last seen shield connection state, compared by IsICEShieldStateChanged and refreshed while
    /// drawing.
    /// </summary>
    static bool ICEShieldState;

    public LicensingA()
	{
	}

    /// <summary>
    /// Activate licensing without UI
    /// </summary>
    static public void ActiveSilent(){
        

        // Returns at once; activation proceeds on the new thread, so callers that need the outcome
        // must watch checkComplete.
        new System.Threading.Thread(ActivateBackground).Start();
    }

	/// <summary>
	/// Call back method fromLicenseManager when activating this license provider
	/// </summary>
	public static void ActivateBackground()
	{
        checkComplete = false;

        //The manager is set, adding this provider as the default providder
        BELNONORCore.BELNONORApp.LicenseManager.RegisterDefaultProvider(new LicensingA());

        // The default provider is registered first, then every provider the device layer reports,
        // and only then is ActivateLicenses called so it sees all of them.
        BELNONORCore.BELNONORApp.LicenseManager.RegisterProviders(USB.LornedexIO.BelnonorIODevice.EnumerateBELNONORLicenseProviders(false));
        BELNONORCore.BELNONORApp.LicenseManager.ActivateLicenses();

		checkComplete = true;
	}


    /// <summary>
    /// Returns a CSV list of the available licenses sorted in order of preference
    /// </summary>
    public static string Licenses
    {
        // On Windows the value is trimmed and stored in section Licensing, key Transactions, of
        // the Visual Basic per-user settings store; the Mono branch stores it untrimmed under key
        // Licenses.
        set
        {

            if (BELNONORCore.IsRunningOnMono())
            {
                Mono.SaveSetting("Licenses", value);
                return;
            }

            Interaction.SaveSetting("BELNONOR.NET", "Licensing", "Transactions", (value).Trim());
        }
        get
        {
            // Any failure reading the store yields an empty string, the same result as having no
            // licenses saved.
            try
            {
                if (BELNONORCore.IsRunningOnMono())
                {
                    return Mono.GetSetting("Licenses", "");
                }

                return Interaction.GetSetting("BELNONOR.NET", "Licensing", "Transactions", "");
            }
            catch (Exception e)
            {
                return "";
            }
        }

    }

    /// <summary>
    /// Same storage pattern as Licenses under its own section; a missing value reads as
    /// "unlicenced" but a read failure reads as an empty string, so the two cases give different
    /// results.
    /// </summary>
    public static string LoraLicense
    {
        set
        {

            if (BELNONORCore.IsRunningOnMono())
            {
                Mono.SaveSetting("LoraLicense", value);
                return;
            }

            Interaction.SaveSetting("BELNONOR.NET", "LoraLicense", "Transactions", (value).Trim());
        }
        get
        {
            try
            {
                if (BELNONORCore.IsRunningOnMono())
                {
                    return Mono.GetSetting("LoraLicense", "unlicenced");
                }

                return Interaction.GetSetting("BELNONOR.NET", "LoraLicense", "Transactions", "unlicenced");
            }
            catch (Exception e)
            {
                return "";
            }
        }

    }

    /// <summary>
    /// Mirrors LoraLicense with its own section and key name, including the "unlicenced" default
    /// and the empty string on failure.
    /// </summary>
    public static string JarvisLicense
    {
        set
        {

            if (BELNONORCore.IsRunningOnMono())
            {
                Mono.SaveSetting("JarvisLicense", value);
                return;
            }

            Interaction.SaveSetting("BELNONOR.NET", "JarvisLicense", "Transactions", (value).Trim());
        }
        get
        {
            try
            {
                if (BELNONORCore.IsRunningOnMono())
                {
                    return Mono.GetSetting("JarvisLicense", "unlicenced");
                }

                return Interaction.GetSetting("BELNONOR.NET", "JarvisLicense", "Transactions", "unlicenced");
            }
            catch (Exception e)
            {
                return "";
            }
        }

    }

	/// <summary>
	/// Activates all licensing and waits up to five seconds for it to complete
	/// </summary>
	/// <returns>Always false</returns>
	public static bool Activate()
	{

        // The wait cursor stays up for the whole poll and is restored afterwards whether or not
        // activation finished.
        Cursor.Current = Cursors.WaitCursor;

        ActiveSilent();
        int s = 0;
        checkComplete = false;
        // Each pass sleeps 100 ms and s counts passes, so after the 50th pass the loop gives up
        // even if checkComplete is still false.
        while (s < 50 & !checkComplete)
        {
            Thread.Sleep(100);
            s++;
        }

        Cursor.Current = Cursors.Default;

        return false;

    }

    private static void loadImages(){

        // Only imgOK is tested, so all three images are loaded together on the first call and
        // never reloaded.
        if (imgOK == null){
            imgOK = BELNONORCore.getEmbeddedBitmap("OK.png");

            imgBuyNow = BELNONORCore.getEmbeddedBitmap("BuyNow.gif");
            imgSubscribe = BELNONORCore.getEmbeddedBitmap("Subscribe.gif");
        }

    }

    /// <summary>
    /// Handles click actions by the user
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void Click(int x, int y)
    {

        // The first button whose area contains the point wins, and the loop stops there.
        foreach (BuyButton bb in buttons)
        {
            if (bb.intersects(x,y))
            {
                // A url of "0" opens the store's main tab; any other feature id is passed as the
                // product in the purchase link.
                if (Operators.CompareString(bb.url, "0", false) == 0)
                {
                    BELNONORCore.OpenWithDesktop("http://www.store.example/Main.aspx?TAB=7");
                }
                else{
                    BELNONORCore.OpenWithDesktop("http://www.store.example/PayPayPal.aspx?Product=" + bb.url);
                }
                break;
            }
            
        }

    }

    public static bool IsICEShieldConnected()
    {
        return false;
    }

    /// <summary>
    /// Reports true only on the call where the connection result differs from the stored state, and
    /// stores the new result so the next call compares against it.
    /// </summary>
    public static bool IsICEShieldStateChanged()
    {
        bool connected = IsICEShieldConnected();
        if (connected != ICEShieldState)
        {
            ICEShieldState = connected;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Renders the licensing 
    /// </summary>
    /// <param name="g"></param>
    public static void DrawView(Graphics g, int scroll)
    {
        loadImages();

        // Rebuilt on every draw, so Click only sees the buttons of the latest frame.
        buttons = new Collection();
        IopenBELNONORXmlDocument settingsxml = BELNONORCore.getEmbeddedXMLDocument("LicenseFeatures.xml");

        // The view starts 6 pixels down and moves up by the scroll offset; for example, scroll 30
        // puts the first card at -24.
        int y = 6 - scroll;

        g.SmoothingMode = SmoothingMode.AntiAlias;
        Pen borderPen = new Pen(Color.FromArgb(164, 198, 57));
        borderPen.Width = 4;

        Font titleFont = new Font(imgFontName, 11, FontStyle.Bold);
        Color titleColor = Color.FromArgb(120, 154, 13);
        Brush titleBrush = new SolidBrush(titleColor);

        Font infoFont = new Font("Arial", 9, FontStyle.Bold);
        Brush infoBrush = new SolidBrush(Color.Gray);
        Font priceFont = new Font(imgFontName, 14, FontStyle.Bold);
        Color priceColor = Color.Black;
        Brush priceBrush = new SolidBrush(titleColor);
        Font shortInfoFont = new Font(imgFontName, 10, FontStyle.Bold);
        Brush shortInfoBrush = new SolidBrush(Color.FromArgb(60, 180, 180));

        StringFormat backwards = new StringFormat(StringFormatFlags.DirectionRightToLeft);

        int x2 = 105;

        // Each card is drawn into an offscreen 533x172 bitmap through g and then copied to the
        // real surface r at orig_y; g is swapped here so the drawing code below targets the
        // bitmap.
        Bitmap b = new Bitmap(533, 172);
        Graphics bg = Graphics.FromImage(b);
        Graphics r = g;
        g = bg;

        int orig_y = y;
        // Inside the bitmap every card is drawn at y 5, while orig_y carries the card's place on
        // screen.
        y = 5;
        bool doubleHeight = false;

        foreach (IopenBELNONORXmlNode node in settingsxml.SelectNodes("//FEATURE"))
        {
            int featureId = Conversions.ToInteger(node.Attributes.GetNamedItem("featureId").Value);
            bool isEnabled = BELNONORCore.BELNONORApp.LicenseManager.IsFeatureLicensed(featureId);
            
            // A feature is shown when its XML marks it available or the license manager already
            // licenses it.
            if (Conversions.ToBoolean(node.Attributes.GetNamedItem("available").Value) | isEnabled)
            {

                // The bitmap is reused from card to card, so it is cleared first.
                g.Clear(Color.White);
                Rectangle borderRect = new Rectangle(3, y, 524, 76);
                // Double-height cards use twice the border, icon and text heights and advance
                // orig_y by 168 instead of 84.
                if (doubleHeight)
                {
                    borderRect = new Rectangle(3, y, 524, 152);
                }
                DrawRoundedRectangle(g, borderRect, 15, borderPen);

                Image img = BELNONORCore.getEmbeddedBitmap(node.Attributes.GetNamedItem("icon").Value);
                if (doubleHeight)
                {
                    g.DrawImage(img, 8, y + 6, 96, 128);
                }
                else
                {
                    g.DrawImage(img, 8, y + 6, 96, 64);
                }

                string title = node.Attributes.GetNamedItem("name").Value;
                string info = node.Attributes.GetNamedItem("info").Value;
                string desc = BELNONOROptions.Translate(node.Attributes.GetNamedItem("description").Value);
                string price = node.Attributes.GetNamedItem("price").Value;

                g.DrawString(title, titleFont, titleBrush, (float)(x2), (float)(y + 8));
                // The right-to-left format anchors the short info text at x2 + 300 = 405, so it
                // extends leftwards from there.
                g.DrawString(info, shortInfoFont, shortInfoBrush, x2 + 300, y + 10, backwards);

                RectangleF rect = new RectangleF(x2, y + 25, 315, 56);
                if (doubleHeight)
                {
                    rect = new RectangleF(x2, y + 25, 315, 112);
                }
                g.DrawString(desc, infoFont, infoBrush, rect);

                bool licensed = false;
                // The ICEShield card takes its licensed state from the live connection check as
                // well; either that or the license manager shows the OK mark.
                if (Operators.CompareString(title, "ICEShield", false) == 0)
                {
                    ICEShieldState = IsICEShieldConnected();
                    licensed = ICEShieldState;
                }

                // Licensed features get the OK mark; otherwise a buy button is drawn and its hit
                // area is recorded with orig_y, the card's screen position, so Click can test raw
                // view coordinates.
                if (licensed | isEnabled)
                {
                    g.DrawImage(imgOK, 450, y + 6, 64, 64);
                }
                else
                {
                    //Buy Button
                    //Record the buy button position for click actions
                    buttons.Add(new BuyButton(410, orig_y + 20, 106, 25, Conversions.ToString(featureId)));

                    // A price beginning with $ gets the buy image and an "only" prefix; any other
                    // price text gets the subscribe image and is shown as is.
                    if (price.StartsWith("$"))
                    {
                        g.DrawImage(imgBuyNow, 410, y + 20, 106, 25);
                        g.DrawString("only " + price, priceFont, priceBrush, 410 + 10, y + 44);
                    }
                    else
                    {
                        g.DrawImage(imgSubscribe, 410, y + 20, 106, 25);
                        g.DrawString(price, priceFont, priceBrush, 410 + 10, y + 44);
                    }
                }

                // Copies the finished card onto the real surface; cards are 84 pixels apart, so
                // with scroll 0 they land at 6, 90, 174 and so on.
                r.DrawImage(b, 0, orig_y);

                if (doubleHeight)
                {
                    // After a double-height card, a smaller 533x86 bitmap replaces the first one
                    // for the cards that follow.
                    b = new Bitmap(533, 86);
                    g = Graphics.FromImage(b);
                    orig_y = orig_y + 168;
                    doubleHeight = false;
                }
                else
                {
                    orig_y = orig_y + 84;
                }

            }
        }
    }

    /// <summary>
    /// Builds the outline from four corner arcs of diameter d, clockwise from the top left, and
    /// GraphicsPath joins each arc to the previous one with a straight edge. The closing line goes
    /// up the left side: for r at (3,5,524,76) and d 15 it runs from (3,66) to (3,12), since
    /// Math.Round turns 12.5 into the even 12.
    /// </summary>
    public static void DrawRoundedRectangle(Graphics g, Rectangle r, int d, Pen p)
    {
        GraphicsPath gp = new GraphicsPath();

        gp.AddArc(r.X, r.Y, d, d, 180, 90);
        gp.AddArc(r.X + r.Width - d, r.Y, d, d, 270, 90);
        gp.AddArc(r.X + r.Width - d, r.Y + r.Height - d, d, d, 0, 90);
        gp.AddArc(r.X, r.Y + r.Height - d, d, d, 90, 90);
        gp.AddLine(r.X, r.Y + r.Height - d, r.X, (int)Math.Round(r.Y + d / 2.0));

        g.DrawPath(p, gp);
    }

    /// <summary>
    /// Returns a dynamic list of project directories to include as Examples
    /// </summary>
    /// <remarks>Used by BELNONOR.NET to decide which projects to include</remarks>
    public static List<string> OrderedExamples
    {
        get
        {

            List<string> examples = new List<string>();

            // Ten folders are always listed in this fixed order; the CDK folder is appended last,
            // and only when that license is active.
            examples.Add("Circuit Examples");
            examples.Add("BELNONOR4Arduino Examples");
            examples.Add("RPC Examples");
            examples.Add("ATMega328p Examples");
            examples.Add("COMM Examples");
            examples.Add("PICMICRO 12 Examples");
            examples.Add("PICMICRO 16 Examples");
            examples.Add("PICMICRO 18 Examples");
            examples.Add("ICE Shield Examples");
            examples.Add("Firmata Examples");

            if (BELNONORCore.BELNONORApp.LicenseManager.IsCDKLicensed)
            {
                examples.Add("CDK Examples");
            }

            return examples;
        }
    }

    /// <summary>
    /// Returns a dynamic list of project directories to exclude
    /// </summary>
    /// <remarks>Used by BELNONOR.NET to decide which projects to exclude</remarks>
    public static System.Collections.Hashtable ExcludedExamples
    {
        get
        {
            // No example folder is excluded; a new empty table is returned each time.
            Hashtable examples = new Hashtable();

            return examples;
        }
    }

    /// <summary>
    /// Returns a dynamic list of library (XML) files to exclude based on licensed features
    /// </summary>
    /// <remarks>Used by BELNONOR.NET to decide which libraries (belnonor.xml) to exclude</remarks>
    public static System.Collections.Hashtable ExcludedLibraries
    {
        get
        {
            // Keys and values are the same upper-case file names; EEPROM and SCHEMATIC are
            // excluded unconditionally, the other two only when their license is missing.
            Hashtable exclude = new Hashtable();
            exclude.Add("EEPROM.XML", "EEPROM.XML");
            exclude.Add("SCHEMATIC.XML", "SCHEMATIC.XML");

            if (!BELNONORCore.BELNONORApp.LicenseManager.IsFritzingLicensed){
                exclude.Add("FRITZING.XML", "FRITZING.XML");
            }

            if (!BELNONORCore.BELNONORApp.LicenseManager.IsCDKLicensed)
            {
                exclude.Add("CDK.XML", "CDK.XML");
            }

            return exclude;
        }
    }

    public static bool isLornedexProLicensed
    {
        get { return true; }
    }


    /// <summary>
    /// Runs on its own thread so the message box does not block the caller; it reads the static msg
    /// field set just before the thread starts.
    /// </summary>
    private static void messageThread()
    {
        Interaction.MsgBox("The " + msg +  " Feature requires the Arduino Toolkit. \r\n- See the Market Place Tab for more info", MsgBoxStyle.Information, msg);
    }

    private static string msg;
    /// <summary>
    /// When the license is missing, the message is stored for messageThread and shown in the
    /// background, and false comes back without waiting for the box to close.
    /// </summary>
    public static bool get_IsArduinoLicenseMessage(string msg)
    {
        if (BELNONORCore.BELNONORApp.LicenseManager.IsArduinoLicensed)
        {
            return true;
        }
        else
        {
            LicensingA.msg = msg;
            new System.Threading.Thread(messageThread).Start();
            return false;
        }
        
    }

    public byte[] EncodeLornedexApp()
    {
        return null;
    }

    //Representation pf the friendly name of this provider
    public string Name
	{
        get
        {
            return "This Computer";
        }
	}

	//Time unlimited used for perpetual licensing
	public string Token
	{
      
		// The token is read once and cached in the static activeToken_, so every instance shares
		// it. When the store has none, a new GUID joined by a comma to the computer name is
		// created and saved, so later runs reuse the same token.
		get
		{

            if (Operators.CompareString(activeToken_,"", false) == 0)
            {
                if (BELNONORCore.IsRunningOnMono())
                {
                    activeToken_ = Mono.GetSetting("Token", "");
                }

                else
                {
                    //Look for an existing license token
                    activeToken_ = Interaction.GetSetting("BELNONOR.NET", "Licensing", "Token", "");
                }
                //Generate a new token if there has never been one set
                if (Operators.CompareString(activeToken_, "", false) == 0)
                {

                    Guid g = Guid.NewGuid();
                    activeToken_ = g.ToString() + "," + BELNONOR.My.MyProject.Computer.Name;

                    if (BELNONORCore.IsRunningOnMono())
                    {
                        Mono.SaveSetting("Token", activeToken_);
                    }
                    else
                    {
                        //Save token for provider
                        Interaction.SaveSetting("BELNONOR.NET", "Licensing", "Token", activeToken_);
                    }
                }
            }

			return activeToken_;
		}
	}

	/// <summary>
	/// An empty value means the token is not loaded yet; Token fills it on first access.
	/// </summary>
	private static string activeToken_ = "";

    /// <summary>
    /// Splitting an empty Licenses value yields a list holding one empty string, not an empty list.
    /// </summary>
    public List<string> ReadLicenses()
    {
        List<string> licenses = new List<string>();
        licenses.AddRange(Licenses.Split(','));

        return licenses;

    }

	/// <summary>
	/// Contains is a substring test on the whole CSV, so a license found inside an existing entry
	/// is not appended; for example, with "AB,CD" stored, appending "B" changes nothing. Returns
	/// true in every case.
	/// </summary>
	public bool Append(string license)
	{
        string existing = Licenses;
        if (!existing.Contains(license))
        {
            if (existing.Length > 0)
            {
                existing = existing + ",";
            }
            existing = existing + license;
            Licenses = existing;
        }
        return true;
	}

    /// <summary>
    /// Rebuilds the list without the entry at index; for example, "a,b,c" with index 1 becomes
    /// "a,c". An index outside the list rewrites it unchanged and still returns true.
    /// </summary>
    public bool RemoveAt(int index)
    {
        string[] licenses = Licenses.Split(',');

        string newLicenses = "";
        for (int i = 0; i <= licenses.Length - 1; i++)
        {
            if(i != index){
                if (newLicenses.Length > 0) newLicenses = newLicenses + ",";
                newLicenses = newLicenses + licenses[i];
            }
        }
        Licenses = newLicenses;
        return true;
    }

    public string LicensesCSV
    {
        get {

            return Licenses;            
        }
    }

    /// <summary>
    /// Hit area of one drawn buy button; url holds the feature id as text, not an address.
    /// </summary>
    public class BuyButton
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public string url;


        public BuyButton(int x, int y, int width, int height, string url)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.url = url;
        }

        /// <summary>
        /// Both edges are inclusive, so a button at x 410 with width 106 accepts x from 410 to 516.
        /// </summary>
        public bool intersects(int x, int y)
        {
            return (x >= this.x & x <= this.x + width) & (y >= this.y & y <= this.y + height);
        }
    }

    /// <summary>
    /// No component is excluded; a fresh empty table is returned on each access.
    /// </summary>
    public static System.Collections.Hashtable ExcludedComponents
    {
        get
        {
            return new Hashtable();
        }
    }
}
}
