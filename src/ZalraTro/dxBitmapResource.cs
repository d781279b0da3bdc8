/*
 * Defines a class whose constructor only calls a private initializer with an empty body.
 */
using com.solvaria.interfaces;

namespace ZalraTro
{
    public class dxBitmapResource
    {
        private void Class_Initialize_Renamed()
        {
        }
        public dxBitmapResource()
        {
            Class_Initialize_Renamed();
        }
    }
}
