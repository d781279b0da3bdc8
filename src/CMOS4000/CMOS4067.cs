/*
 * Models a 16-way switch: each sweep reads four address inputs and an enable pin, then joins the
 * common pin Z to one of sixteen Y pins, or to none. DoWirePins must run first. It resolves every
 * pin by number, registers the five control pins as inputs, sets isWired and resets address to -1.
 * sweepPins compares the new address with the stored one and breaks and remakes the join only when
 * it changes, so a join persists across sweeps. address and connectedTo together record the
 * current join, with -1 meaning none is held.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4067 : CMOS4K
    {
        /// <summary>
        /// Physical pin numbers passed to getPin. Y0 to Y7 run down from pin 9 to pin 2 and Y8 to
        /// Y15 from pin 23 to pin 16, so channel index does not follow pin order.
        /// </summary>
        private const int CMOS4067_Y0 = 9;
        private const int CMOS4067_Y1 = 8;
        private const int CMOS4067_Y2 = 7;
        private const int CMOS4067_Y3 = 6;
        private const int CMOS4067_Y4 = 5;
        private const int CMOS4067_Y5 = 4;
        private const int CMOS4067_Y6 = 3;
        private const int CMOS4067_Y7 = 2;
        private const int CMOS4067_Y8 = 23;
        private const int CMOS4067_Y9 = 22;
        private const int CMOS4067_Y10 = 21;
        private const int CMOS4067_Y11 = 20;
        private const int CMOS4067_Y12 = 19;
        private const int CMOS4067_Y13 = 18;
        private const int CMOS4067_Y14 = 17;
        private const int CMOS4067_Y15 = 16;
        private const int CMOS4067_Z = 1;
        private const int CMOS4067_A0 = 10;
        private const int CMOS4067_A1 = 11;
        private const int CMOS4067_A2 = 14;
        private const int CMOS4067_A3 = 13;
        private const int CMOS4067_E = 15;
        internal IOpenBELNONORVoltage Y0;
        internal IOpenBELNONORVoltage Y1;
        internal IOpenBELNONORVoltage Y2;
        internal IOpenBELNONORVoltage Y3;
        internal IOpenBELNONORVoltage Y4;
        internal IOpenBELNONORVoltage Y5;
        internal IOpenBELNONORVoltage Y6;
        internal IOpenBELNONORVoltage Y7;
        internal IOpenBELNONORVoltage Y8;
        internal IOpenBELNONORVoltage Y9;
        internal IOpenBELNONORVoltage Y10;
        internal IOpenBELNONORVoltage Y11;
        internal IOpenBELNONORVoltage Y12;
        internal IOpenBELNONORVoltage Y13;
        internal IOpenBELNONORVoltage Y14;
        internal IOpenBELNONORVoltage Y15;
        internal IOpenBELNONORVoltage Z;
        internal IOpenBELNONORVoltage A0;
        internal IOpenBELNONORVoltage A1;
        internal IOpenBELNONORVoltage A2;
        internal IOpenBELNONORVoltage A3;
        internal IOpenBELNONORVoltage E;
        /// <summary>
        /// Set by DoWirePins only when the four address pins, E and Z all resolved to non-null
        /// pins.
        /// </summary>
        internal bool isWired;
        /// <summary>
        /// Channel 0 to 15 that Z is currently joined to, or -1 when no join is held (right after
        /// wiring, or while E is high).
        /// </summary>
        internal int address;
        /// <summary>
        /// The Y pin last passed to Z.makeJoin; sweepPins hands it to breakJoin before switching
        /// channels or when E goes high.
        /// </summary>
        internal IOpenBELNONORVoltage connectedTo;
        public CMOS4067(IVBBApp solutionInfo)
            : base(solutionInfo, "4067")
        {
        }
        public override int PinCount
        {
            get
            {
                return 24;
            }
        }
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            Y0 = portInterface.getPin(CMOS4067_Y0);
            Y1 = portInterface.getPin(CMOS4067_Y1);
            Y2 = portInterface.getPin(CMOS4067_Y2);
            Y3 = portInterface.getPin(CMOS4067_Y3);
            Y4 = portInterface.getPin(CMOS4067_Y4);
            Y5 = portInterface.getPin(CMOS4067_Y5);
            Y6 = portInterface.getPin(CMOS4067_Y6);
            Y7 = portInterface.getPin(CMOS4067_Y7);
            Y8 = portInterface.getPin(CMOS4067_Y8);
            Y9 = portInterface.getPin(CMOS4067_Y9);
            Y10 = portInterface.getPin(CMOS4067_Y10);
            Y11 = portInterface.getPin(CMOS4067_Y11);
            Y12 = portInterface.getPin(CMOS4067_Y12);
            Y13 = portInterface.getPin(CMOS4067_Y13);
            Y14 = portInterface.getPin(CMOS4067_Y14);
            Y15 = portInterface.getPin(CMOS4067_Y15);
            Z = portInterface.getPin(CMOS4067_Z);
            A0 = portInterface.getPin(CMOS4067_A0);
            A1 = portInterface.getPin(CMOS4067_A1);
            A2 = portInterface.getPin(CMOS4067_A2);
            A3 = portInterface.getPin(CMOS4067_A3);
            E = portInterface.getPin(CMOS4067_E);
            registerInputs(new IOpenBELNONORVoltage[] { A0, A1, A2, A3, E });
            // Computed for callers; sweepPins returns early when it is false.
            isWired = !AnyNull(new IOpenBELNONORVoltage[] { A0, A1, A2, A3, E, Z });
            // Starting at -1 makes the first enabled sweep see a changed address and make a join,
            // even when the address is 0.
            address = -1;
        }
        public override void sweepPins(double elapsedTime)
        {
            if (!isWired)
            {
                return;
            }
            // A high E disables the switch: any held join is broken once, and later sweeps with E
            // still high do nothing because address is already -1.
            if (E.isHigh())
            {
                if (address != -1)
                {
                    Z.breakJoin(connectedTo, this);
                    address = -1;
                }
                return;
            }
            // Builds the channel as a binary number with A0 as bit 0 and A3 as bit 3; for example
            // A0 and A2 high with A1 and A3 low gives 1 + 4 = 5, selecting Y5 on pin 4.
            int newAddress = 0;
            if (A0.isHigh()) ++newAddress;
            if (A1.isHigh()) newAddress += 2;
            if (A2.isHigh()) newAddress += 4;
            if (A3.isHigh()) newAddress += 8;
            // Rejoining only on a change avoids tearing down and remaking the same join on every
            // sweep.
            if (newAddress != address)
            {
                // The old join must be broken before connectedTo is overwritten, because
                // afterwards the previous Y pin is no longer held anywhere.
                Z.breakJoin(connectedTo, this);
                // newAddress is a sum of distinct values from 1, 2, 4 and 8, so it is always 0 to
                // 15 and every value has a case.
                switch (newAddress)
                {
                    case 0:
                        connectedTo = Y0;
                        break;
                    case 1:
                        connectedTo = Y1;
                        break;
                    case 2:
                        connectedTo = Y2;
                        break;
                    case 3:
                        connectedTo = Y3;
                        break;
                    case 4:
                        connectedTo = Y4;
                        break;
                    case 5:
                        connectedTo = Y5;
                        break;
                    case 6:
                        connectedTo = Y6;
                        break;
                    case 7:
                        connectedTo = Y7;
                        break;
                    case 8:
                        connectedTo = Y8;
                        break;
                    case 9:
                        connectedTo = Y9;
                        break;
                    case 10:
                        connectedTo = Y10;
                        break;
                    case 11:
                        connectedTo = Y11;
                        break;
                    case 12:
                        connectedTo = Y12;
                        break;
                    case 13:
                        connectedTo = Y13;
                        break;
                    case 14:
                        connectedTo = Y14;
                        break;
                    case 15:
                        connectedTo = Y15;
                        break;
                }
                Z.makeJoin(connectedTo, this);
            }
            // Stored after the join so that the next sweep compares against the channel now
            // joined.
            address = newAddress;
        }
    }
}
