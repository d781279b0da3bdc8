namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// A dual in-line package plugged into the breadboard. Pins are wired from the embedded pin
    /// description (FOOTPRINT/PIN), and the drawing is generated from the same description.
    /// </summary>
    class BreadboardDIP : DevicePackage
    {
        private string myDevice;
        private int myRowSpacing;
        private string myDefinition;

        /// <summary>
        /// rowSpacing is the distance between the two pin rows in 0.1" breadboard holes.
        /// </summary>
        public BreadboardDIP(string device, int pins, int rowSpacing, string xml)
            : base(xml)
        {
            myDevice = device;
            myPinCount = pins;
            myRowSpacing = rowSpacing;
            myDefinition = xml;
        }

        public override string FootprintName { get { return "DIP" + myPinCount; } }

        /// <summary>
        /// The pin description itself: a name ending in ".xml" is drawn from the pin data.
        /// </summary>
        public override string SVGFileName { get { return myDefinition; } }

        public override string Signature { get { return "-I/P"; } }
    }
}
