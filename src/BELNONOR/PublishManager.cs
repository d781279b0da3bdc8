/*
 * Declares a stateless class whose constructor and static publishUserComponent method both return
 * at once.
 */
namespace BELNONOR
{
    using System.Drawing.Drawing2D;
    using BELNONOR.Core;
    using static BELNONOR.BELNONORCore;


    public class PublishManager
    {
        public PublishManager()
        {
        }
        

        public static void publishUserComponent(BELNONOR.Core.Component c)
        {
        }


    }
}
