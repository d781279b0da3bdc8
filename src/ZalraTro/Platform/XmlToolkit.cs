/*
 * Declares a class with no members beyond an empty constructor.
 */
namespace ZalraTro.Platform
{
    public class XmlToolkit
    {
        public XmlToolkit()
        {
        }
    }
}
