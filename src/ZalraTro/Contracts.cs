/*
 * Reports every object id as existing, whatever value is passed.
 */
namespace ZalraTro
{
    static class Contracts
    {
        public static bool ObjectExists_(int id)
        {
            return true;
        }
    }
}
