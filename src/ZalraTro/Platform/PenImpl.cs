/*
 * Wraps a System.Drawing pen for IPen and decides whether IPen.Dispose releases it. Pens built
 * from a color are always owned, while wrapped pens follow the caller's flag.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZalraTro.Platform {
    public partial class PenImpl : com.solvaria.interfaces.IPen {
        bool disposable;
        double thickness_;
        bool dotted_;
	    public System.Drawing.Pen pen_;

        public PenImpl(System.Drawing.Pen p, bool disposable) {
            pen_ = p;
            this.disposable = disposable;
            // A wrapped pen reports a thickness of 1, whatever its own width.
            this.thickness_ = 1;
        }

	    public PenImpl(com.solvaria.interfaces.IColor c, double w){
		    pen_ = new System.Drawing.Pen(((ColorImpl)c)._Color, (float)w);
		    disposable = true;
            this.thickness_ = w;
	    }
	    public System.Drawing.Pen Pen {
		    get {return pen_;}
	    }
        public double Thickness {
            get { return thickness_; }
        }
	    void com.solvaria.interfaces.IPen.Dispose() {
		    if (disposable){
			    pen_.Dispose();
		    }
	    }

        public bool IsDotted {
            get { return dotted_;}
        }
    }
}
