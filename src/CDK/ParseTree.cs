/*
 * Declares a COM-visible class in the CDK namespace that has no members.
 */
namespace CDK
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ParseTree
    {
    }
}
