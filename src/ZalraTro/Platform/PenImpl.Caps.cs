using System.Drawing.Drawing2D;

namespace ZalraTro.Platform {
    public partial class PenImpl {
        public bool IsRoundCapped {
            // Both ends must be round; mixed caps give false.
            get { return pen_.StartCap == LineCap.Round && pen_.EndCap == LineCap.Round; }
        }
    }
}
