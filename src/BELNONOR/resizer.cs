/*
 * Plain holder for position, limit, edge and flag fields. copyMe returns a new resizer with all
 * nine fields copied, and since each field is a value type, the copy shares nothing with the
 * original.
 */
namespace BELNONOR
{
    public class resizer
    {
        public double currentPosition;
        public int maxPosition;
        public int minPosition;
        public bool enabled;
        public int left_Renamed;
        public int top;
        public int right_Renamed;
        public int bottom;
        public bool Visible;

        public resizer()
        {

        }
        public resizer copyMe()
        {
            resizer ret = new resizer();
            ret.currentPosition = this.currentPosition;
            ret.maxPosition = this.maxPosition;
            ret.minPosition = this.minPosition;
            ret.enabled = this.enabled;
            ret.left_Renamed = this.left_Renamed;
            ret.top = this.top;
            ret.right_Renamed = this.right_Renamed;
            ret.bottom = this.bottom;
            ret.Visible = this.Visible;
            return ret;
        }
    }
}
