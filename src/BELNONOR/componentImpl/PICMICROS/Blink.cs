/*
 * Emits a PIC assembly program that makes the standard port all outputs and loads 15 into it, then
 * loops forever. Each pass increments the latch and calls a nested countdown delay, so the port
 * value counts up with bit 0 toggling fastest.
 */
namespace belnonor.componentImpl.PICMICROS
{
    internal class Blink : SampleGen
    {
        public Blink()
        {
        }

        public override string Description()
        {
            return "Blink is the about the simplest test to check the basics. The output port is incremented causing the output leds to flash on and off it if its working correctly";
        }

        public override string SampleName()
        {
            return "BLINK";
        }

        public override void create()
        {
            const string DELAY_INNNER = "DelayInner";
            const string DELAY_OUTTER = "DelayOuter";

            PrintStarRow();
            PrintCentered("BLINK");

            printHeader();
            PrintLn();

            declareVariable(DELAY_INNNER);
            declareVariable(DELAY_OUTTER);

            PrintLn();

            ORG(0);
            PrintLn();

            // A clear TRIS bit makes a PIC pin an output, so 0 configures the whole port for
            // driving.
            SetTRIS(device.StdTris, 0);

            MOVLW(15);
            MOVWF(device.StdPort);

            Label("MAIN");
            INCF_F(device.StdLat);
            doCall("DELAY");
            doGOTO("MAIN");

            Label("DELAY");
            // The outer counter starts at 100 and the inner at 255, so one call runs about 100 ×
            // 255 = 25,500 NOP passes. DECFSZ skips the following GOTO once its counter reaches
            // zero, and that is how each loop exits.
            MOVLW(100);
            MOVWF(DELAY_OUTTER);
            Label("DELAY_OUTER");
            MOVLW(255);
            MOVWF(DELAY_INNNER);
            Label("DELAY.Loop");
            NOP();
            DECFSZ_F(DELAY_INNNER);
            doGOTO("DELAY.Loop");
            DECFSZ_F(DELAY_OUTTER);
            doGOTO("DELAY_OUTER");
            doRETURN();

            doEnd();
        }
    }
}
