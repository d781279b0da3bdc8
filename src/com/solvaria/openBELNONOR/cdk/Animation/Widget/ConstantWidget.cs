/*
 * A widget without name or frame whose Value is set once from the given property, converted to a
 * double by BELNONORConverter.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    /// <summary>
    /// A ConstantWidget has a constant value.
    /// </summary>
    [ComVisible(true)]
    public class ConstantWidget : Widget
    {
        private double myConstant;

        public ConstantWidget(IopenBELNONORProperty prop)
            : base(null, null)
        {
            this.Value = BELNONORConverter.ToDouble(prop.Value);
        }
    }
}
