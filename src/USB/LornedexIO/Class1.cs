/*
 * Declares an empty public class with no fields or methods.
 */
namespace USB.LornedexIO
{
    public class Class1
    {
    }
}
