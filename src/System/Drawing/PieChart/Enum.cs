/*
 * Two COM-visible enums choose how pie chart edges are colored and how shadows are drawn. Members
 * have no explicit values, so they number from 0 in order; FullContrast is 9.
 */
using System.Runtime.InteropServices;
namespace System.Drawing.PieChart
{
    [ComVisible(true)]
    public enum EdgeColorType
    {
        NoEdge,
        SystemColor,
        SurfaceColor,
        DarkerThanSurface,
        DarkerDarkerThanSurface,
        LighterThanSurface,
        LighterLighterThanSurface,
        Contrast,
        EnhancedContrast,
        FullContrast,
    }

    [ComVisible(true)]
    public enum ShadowStyle
    {
        NoShadow,
        UniformShadow,
        GradualShadow,
    }
}
