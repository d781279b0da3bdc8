/*
 * Emits a program in which Timer0 counts external pulses on the counter input pin and the main
 * loop copies the timer's low byte to the LED port. When that pin sits on the LED port itself, the
 * value is re-packed so that output bit 2 is always written as 0.
 */
namespace belnonor.componentImpl.PICMICROS
{
    internal class Timer0Counter : SampleGen
    {
        public Timer0Counter()
        {
        }

        public override string Description()
        {
            // Reads device, so it only works once generateSample has set it; printHeader calls it
            // during create.
            return "Increments " + device.StdPort + " by counting clock pulses arriving in TOKI";
        }

        public override string SampleName()
        {
            return "Timer0Counter";
        }

        public override void create()
        {
            const string COUNTER = "Counter";
            const string TEMP = "Temp";
            PrintStarRow();
            PrintCentered(SampleName());
            PrintStarRow();
            PrintTrucated(Description());
            PrintStarRow();
            printHeader();
            declareVariable(COUNTER);
            declareVariable(TEMP);
            ORG(0);
            PrintLn();
            PrintLn(";Configure the LED Port as all Output");

            if (device.TOCKI_TRIS == device.StdTris)
            {
                // The mask 1 << TOCKI_PIN makes only the counter pin an input; pin 4, for example,
                // gives 0x10.
                SetTRIS(device.StdTris, 1 << device.TOCKI_PIN);
            }
            else
            {
                SetTRIS(device.StdTris, 0);
                BSF(device.TOCKI_TRIS, device.TOCKI_PIN.ToString());
            }

            initTimer0(true, true, true, true, (int)T0PreScal._1_2);
            Label("MAIN");
            MOVF_W(device.SFR_TMRL);
            if (device.TOCKI_PORT != device.StdPort)
            {
                MOVWF(device.StdPort);
            }
            else
            {
                // Re-packs the count. Count 0x07 shifted left gives 0x0E (the carried-in bit is
                // masked off), and ANDed with 0xF8 gives 0x08. ORed with 0x07 & 3 = 3, that gives
                // 0x0B: count bits 0–1 stay, bits 2–6 move up one, output bit 2 is 0 and count bit
                // 7 is lost.
                MOVWF(COUNTER);
                RLF_W(COUNTER);
                ANDLW("0xF8");
                MOVWF(TEMP);
                MOVF_W(COUNTER);
                ANDLW("3");
                IORWF_W(TEMP);
                MOVWF(device.StdPort);
            }
            doGOTO("MAIN");
            doEnd();
        }
    }
}
