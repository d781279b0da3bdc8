/*
 * Adapts a WinForms control, its picture box and its two scroll bars to the abstract UIState.
 * Size, scroll position and scroll range are read from and written to those controls directly.
 * Cursor codes are mapped to WinForms cursors, some of which are loaded from embedded resources.
 * The constructor also builds the GraphicEngine that draws for this state.
 */
using System;
using System.Drawing;


using System.Windows.Forms;

using com.solvaria;
using com.solvaria.interfaces;

using ZalraTro.Platform;
using ZalraTro.xplatform;

namespace ZalraTro
{
	namespace Control
	{
		public class UIStateImpl : UIState
		{
			private Graphic control;
            private PictureBox canvas;

            private System.Windows.Forms.VScrollBar vscroll;
            private System.Windows.Forms.HScrollBar hscroll;

            private int _cursor;
            /// <summary>
            /// The code is shifted down by one, so codes 1 to 6 select a cursor. For example, 3
            /// selects the embedded pan cursor. Code 0 and any unknown code fall back to the
            /// default cursor.
            /// </summary>
            private System.Windows.Forms.Cursor getCursor(int cursor)
            {
                switch (cursor-1)
                {

                    case 0: return System.Windows.Forms.Cursors.Default;
                    case 1: return System.Windows.Forms.Cursors.Cross;
                    case 2: return UIStateImpl.GetEmbeddedCursor("panWindowCurser.cur");
                    case 3: return UIStateImpl.GetEmbeddedCursor("ZoomCursor.cur");
                    case 4: return System.Windows.Forms.Cursors.SizeAll;
                    case 5: return UIStateImpl.GetEmbeddedCursor("ZoomWindowCurser.cur");
                }
                return  System.Windows.Forms.Cursors.Default;
            }

            /// <summary>
            /// Lists the full manifest names, which shows what the prefixes added below must match.
            /// </summary>
            public System.Array GetListOfEmbeddedResources()
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
            }

            /// <summary>
            /// The control's first two children must be the horizontal and then the vertical scroll
            /// bar, or the casts throw InvalidCastException.
            /// </summary>
            public UIStateImpl(IVBBApp app, Graphic control, PictureBox canvas,IPlatformToolkit toolkit,bool pixelRendered)
                : base(app, control, control, toolkit.GetGraphics())
			{
				this.control = control;
                this.canvas = canvas;

                hscroll = (System.Windows.Forms.HScrollBar)control.Controls[0];
                vscroll = (System.Windows.Forms.VScrollBar)control.Controls[1];
                
                g = new GraphicEngine(this,toolkit,pixelRendered);
            }                     
			/// <summary>
			/// Width and Height come from the canvas, not from the surrounding control that holds
			/// the scroll bars.
			/// </summary>
			public override int Width
			{
				get { return canvas.Width; }
			}

			public override int Height
			{
				get { return canvas.Height; }
			}
		
            public override int VerticalScrollMax
            {
                get { return vscroll.Maximum; }
                set { vscroll.Maximum = value; }
            }
            public override int VerticalScroll
            {
                get { return vscroll.Value; }
                // WinForms throws ArgumentOutOfRangeException when the value is outside the bar's
                // Minimum to Maximum.
                set { vscroll.Value = value; }
            }
			
			
			public override int HorizontalScroll
			{
				get { return hscroll.Value;}
				set { hscroll.Value = value;}
			}

            public override int HorizontalScrollMax
            {
                get { return hscroll.Maximum; }
                set { hscroll.Maximum = value; }
            }


            /// <summary>
            /// PointToClient of the screen origin is the negated screen position of the client
            /// area. For example, a client area at screen (100,50) gives (-100,-50), which is
            /// negated back to (100,50).
            /// </summary>
            public override IRectangle ScreenRectangle
			{
				get 
				{
					System.Drawing.Point p = control.PointToClient(new System.Drawing.Point(0,0));
					System.Drawing.Rectangle r = control.ClientRectangle; 
					return Graphic.GX.createRectangle(-(p.X),-(p.Y),r.Width,r.Height);
				}
			}

            /// <summary>
            /// A new Cursor is built on every call, so each setting of MouseCursor that picks an
            /// embedded cursor loads it again.
            /// </summary>
            static public System.Windows.Forms.Cursor GetEmbeddedCursor(string name)
            {
                name = "ZalraTro.Control.cursors." + name;
                System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                return new System.Windows.Forms.Cursor(s);

            }

            /// <summary>
            /// Returns null on any failure, such as a missing resource name.
            /// </summary>
            static public System.Drawing.Bitmap getEmbeddedBitmap(string name)
            {
                name = "ZalraTro.Control.cursors." + name;
                try
                {
                    System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                    return new System.Drawing.Bitmap(s);
                }
                catch (System.Exception)
                {
                }
                return null;
            }

            /// <summary>
            /// The getter returns the stored code, not the cursor shown on the control.
            /// </summary>
            public override int MouseCursor
            {
                get 
                { 
                    return _cursor;
                }
                set
                {
                    _cursor = value;
                    control.Cursor = getCursor(_cursor);
                }
            }
		}
	}
}
