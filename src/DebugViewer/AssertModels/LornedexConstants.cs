using System;
using System.Collections;

namespace DebugViewer.AssertModels
{
    /// <summary>
    /// RAM addresses of the uVM's runtime state, read from the compiler's symbol table (name to
    /// address). Each field is looked up under its own name; a symbol the table lacks reads as 0.
    /// </summary>
    public class LornedexConstants
    {
        public int FRAME_THE_CURRENT_PAGE;
        public int operandStackPointerBAK0;
        public int operandStackPointerBAK1;
        public int operandStackPointerBank0;
        public int operandStackPointerBank1;
        public int APTFIFO_STACK0;
        public int APTFIFOGetPointer;
        public int APTFIFOPutPointer;
        public int HeapBasePointer;

        public LornedexConstants(Hashtable sym)
        {
            FRAME_THE_CURRENT_PAGE = Convert.ToInt32(sym["FRAME_THE_CURRENT_PAGE"]);
            operandStackPointerBAK0 = Convert.ToInt32(sym["operandStackPointerBAK0"]);
            operandStackPointerBAK1 = Convert.ToInt32(sym["operandStackPointerBAK1"]);
            operandStackPointerBank0 = Convert.ToInt32(sym["operandStackPointerBank0"]);
            operandStackPointerBank1 = Convert.ToInt32(sym["operandStackPointerBank1"]);
            APTFIFO_STACK0 = Convert.ToInt32(sym["APTFIFO_STACK0"]);
            APTFIFOGetPointer = Convert.ToInt32(sym["APTFIFOGetPointer"]);
            APTFIFOPutPointer = Convert.ToInt32(sym["APTFIFOPutPointer"]);
            HeapBasePointer = Convert.ToInt32(sym["HeapBasePointer"]);
        }
    }
}
