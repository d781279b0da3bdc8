using com.solvaria.sim;
using com.solvaria.interfaces;

namespace TTL74XX
{
    /// <summary>
    /// Shared base for the 16-pin chips: one delayed first sweep, after which updates are driven by
    /// pin changes rather than timed steps.
    /// </summary>
    public class TTL74XX : OpenBELNONORComponent
    {
        private double delay = 1 / 1000.0;
        private double time = 0.0;
        public override double step(double elapsed, com.solvaria.interfaces.IopenBELNONORStepInfo info)
        {
            // The first sweep waits 1 ms of simulated time; the return value tells the runner how
            // long until the next step.
            delay -= elapsed;
            time += elapsed;
            if (delay <= 0.0)
            {
                // The run's time so far, the time the run loop's sweep after this step passes, so
                // a chip that counts an edge once per time (7490) sees both sweeps as one.
                sweepPins(time);

                //We never sweep, therefore, tell the runner that it can sleep until a pin interrupt happens.
                info.notifyNeverChanges();
            }
            return delay;
        }

        public override void ripUp()
        {
            // Re-arms the startup delay so the chip sweeps again after being rewired, and the
            // run's time starts again from 0.
            delay = 1 / 1000.0;
            time = 0.0;
        }

        public override void initSVGRenderer()
        {
            string name = this.GetType().Name; //Gets class name (e.g., TTL74XX.TTL74139 -> TTL74139)
            
            //Creates a renderer for a package type ("74XX")
            var def = com.solvaria.openBELNONOR.common.PinDef.Component(PlatformToolkit,
                "74XX", name.Substring(3));  //Trim "TTL" off the class name to get the part number for the renderer

            SVG.createDIP(def.PinCount,3, def.Name, "", def.PinOut, null, IsSchematic);
        }

        public void setBit(IOpenBELNONORVoltage v, int bit)
        {
            if (v != null)
            {
                if (bit == 0) v.setLow();
                else v.setHigh();
            }
        }
    }
}
