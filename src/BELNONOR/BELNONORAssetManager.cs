namespace BELNONOR
{
    using BELNONOR.Core;
    using static BELNONOR.BELNONORCore;
    using System.Drawing.Drawing2D;


    /// <summary>
    /// BELNONORAssetManager holds no state; its constructor performs no work.
    /// </summary>
    public class BELNONORAssetManager
    {
        public BELNONORAssetManager()
        {
           
        }
    }
}
