using lornedex;
using com.lornedex.driver.display.lcd;
using solvaria.alriTor.text;
using lornedex.target;

namespace solvaria.alriTor.display
{
    /*
     * LCD Display connected to
     *
     *    RS   <- arduino digital pin
     *    Enable <- arduino digital pin
     *    D0 : D3 unconnected
     *    D4   <- arduino digital pin
     *    D5   <- arduino digital pin
     *    D6   <- arduino digital pin
     *    D7   <- arduino digital pin
     */
    public class LiquidCrystal : PrintFormatter
    {
        /// <summary>
        /// Character LCD front end: keeps the display-control and entry-mode bits and resends a
        /// full command byte after each change.
        /// </summary>
        private LCDPrinter lcd;

        private int ptyCursor = 0;

        private int ptyBlink = 0;

        private int ptyDisplayOn = 0x04;

        private int ptyIncDec = 0x02;

        private int ptyShiftDisplay = 0;

        private LornedexRunnable _parent;

        /// <summary>
        /// Pin order is rs, enable, d4, d5, d6, d7.
        /// </summary>
        public static int[] configPins;

        //Places the pin configuration for rs, enable, d4-d7 into the LornedexConfig
        public static void configurePins(LornedexConfig config, int[] pins) {
            config.SetConfig("LiquidCrystal", pins);
        }
        //Each instantiation can use a different LCD character display attached to different pins.
        public LiquidCrystal(LornedexRunnable runnable) {
            _parent = runnable;
            // Copies the pins stored by configurePins under the key LCDPrinter reads, so
            // configurePins must be called before construction.
            int[] lcPins = (int[]) runnable.LornedexConfig.GetConfig("LiquidCrystal");
            runnable.LornedexConfig.SetConfig("LCDPrinter.PINS", lcPins);
            lcd = new LCDPrinter(runnable);
        }

        public override void write(byte[] buf, int len)
        {
            for(int i=0; i<len; i++){
                lcd.write((sbyte)(buf[i]));
            }
        }

        /// <summary>
        /// The len and row sizes are ignored.
        /// </summary>
        public virtual void begin(int len, int row) {
            lcd.start();
        }

        public virtual void clear() {
            lcd.writeCommand(0x01);
        }

        public virtual void home() {
            lcd.writeCommand(0x02);
        }

        public virtual void setCursor(int col, int row){
            // Row 1 starts at DDRAM offset 0x40, so column 3 of row 1 adds 0x43 to the address
            // command. Only rows 0 and 1 map to addresses this way.
            lcd.writeCommand( (sbyte) (((int)LCDPrinter.COMMAND_DDRAM_ADDRESS) + 0x40*row +col) );
        }

        public override void write(int c){
            lcd.write( (sbyte)c);
        }

        public override void write(string writeMe){
            for(int i=0; i<writeMe.Length; i++){
                // Characters above 0xFF lose their high bits in the cast.
                lcd.write( (sbyte) writeMe[i] );
            }
        }

        //Alterations of display mode
        private void writeEntryModeOptions(){
            // Entry mode command 0x04: bit 0x02 increments the address after each character, bit
            // 0x01 shifts the display.
            lcd.writeCommand((sbyte)(0x04 + ptyShiftDisplay + ptyIncDec));
        }
        private void writeDisplayOptions(){
            // Display control command 0x08: 0x04 display on, 0x02 cursor shown, 0x01 cursor
            // blinks. All three flags go out together, so each setter changes only its own bit.
            lcd.writeCommand((sbyte)(0x08 + ptyDisplayOn + ptyCursor + ptyBlink));
        }

        /*LCDPRINTER CMD*/
        public virtual void cursor() {
            ptyCursor = 0x02;  //no blink
            writeDisplayOptions();
        }
        /*LCDPRINTER CMD*/
        public virtual void noCursor() {
            ptyCursor = 0; //no blink
            writeDisplayOptions();
        }
        /*LCDPRINTER CMD*/
        public virtual void blink() {
            ptyBlink = 0x01;
            writeDisplayOptions();
        }
        /*LCDPRINTER CMD*/
        public virtual void noBlink() {
            ptyBlink = 0;
            writeDisplayOptions();
        }
        
        public virtual void display() {
            ptyDisplayOn = 0x04;
            writeDisplayOptions();
        }
        public virtual void noDisplay() {
            ptyDisplayOn = 0;
            writeDisplayOptions();
        }

        public virtual void scrollDisplayLeft() {  //LCDPrinter CMD
            lcd.writeCommand(0x18);
            // Resends the display control bits after the shift; the shift does not change them.
            writeDisplayOptions();
        }
        public virtual void scrollDisplayRight() {
            lcd.writeCommand(0x1C);
            writeDisplayOptions();
        }
        
        //These commands are only sent the LCD controller.
        public virtual void autoscroll() {
            ptyIncDec = 0x02;   //common between left and right settings - sets "previous"/"next" char address.
            ptyShiftDisplay = 0x01;    // scroll display will occur
            writeEntryModeOptions();
        }

        public virtual void noAutoscroll() {
            ptyIncDec = 0x02;  //common between left and right settings - sets "previous"/"next" char address.
            ptyShiftDisplay = 0; //No "scroll" - cursor handled internally
            writeEntryModeOptions();
        }

        public virtual void leftToRight() {
            ptyIncDec = 0x02;  
            writeEntryModeOptions();
        }
        public virtual void rightToLeft() {
            ptyIncDec = 0;
            writeEntryModeOptions();
        }
        public virtual void createChar() {
            // not implemented
        }
        public virtual void createChar(int c, byte[] bmp) {
            // not implemented
        }
    }
}
