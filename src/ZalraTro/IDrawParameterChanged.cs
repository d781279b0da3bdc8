/*
 * Declares a single callback, parameterChanged, through which an implementer receives a
 * DrawParameter.
 */
namespace ZalraTro
{
    public interface IDrawParameterChanged
    {
        void parameterChanged(DrawParameter param);
    }
}
