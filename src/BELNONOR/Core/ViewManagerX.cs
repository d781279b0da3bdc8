/*
 * Abstract base whose subclasses must supply their own XML serialisation.
 */
namespace BELNONOR.Core
{
    public abstract class ViewManagerX
    {
        public abstract string ToXml();
    }
}
