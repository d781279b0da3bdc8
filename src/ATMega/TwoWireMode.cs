/*
 * Base for two-wire interface modes that share one device and advance each tick.
 */
namespace ATMega {
    internal abstract class TwoWireMode {
        protected TwoWire _device;
        internal TwoWireMode(TwoWire device) {
            _device = device;
        }
        internal abstract TwoWire.TWIMode Tick();
    }

}
