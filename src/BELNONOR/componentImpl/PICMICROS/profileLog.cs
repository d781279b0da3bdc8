/*
 * Holds a name together with clock and depth counts as public fields.
 */
namespace belnonor.componentImpl.PICMICROS
{
    class profileLog
    {
        public string name;
        public int clocks;
        public int depth;
    }
}
