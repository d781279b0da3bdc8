/*
 * Declares an internal class with only an empty constructor.
 */
namespace BELNONOR
{

    class Replayer
    {
        public Replayer()
        {


        }



    }

}
