/*
 * Simulates multi-input logic gates by folding the input levels with AND, OR or XOR and optionally
 * inverting the result. Each subclass fixes an input count and an operator. initSVGRenderer picks
 * the graphic and also splits an inverting operator into its base operator plus an inversion flag,
 * so it has to run before sweepPins. wirePins gathers pins 1..n as inputs and pin n+1 as the
 * output, and sweepPins evaluates the gate on every sweep.
 */
namespace com.solvaria.sim.components.Logic
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Logic : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
                int count = (inputPins + 1); // Output one pin +1
                return count;
			}
		}

        /// <summary>
        /// Holds only the input pins that exist, in pin order; the first entry seeds the fold in
        /// sweepPins.
        /// </summary>
        protected List<IOpenBELNONORVoltage> myInputPins;
        protected IOpenBELNONORVoltage myOutputPin;
		protected IopenBELNONORXmlNode myPinout;
		
		/// <summary>
		/// Set for NAND, NOR and XNOR so that sweepPins negates the folded result.
		/// </summary>
		private bool inverted;
        /// <summary>
        /// The operator actually folded in sweepPins; it starts equal to logicOperator and is
        /// reduced to AND, OR or XOR by initSVGRenderer.
        /// </summary>
        private int primaryOperator;
        private int inputPins;
        /// <summary>
        /// The operator as passed to the constructor, one of the OP_ constants; it selects the
        /// graphic name.
        /// </summary>
        private int logicOperator;

        /// <summary>
        /// Each inverting operator sits right after its base: AND 1, NAND 2, OR 3, NOR 4, XOR 5,
        /// XNOR 6.
        /// </summary>
        protected const int OP_AND = 1;
        protected const int OP_NAND = OP_AND + 1;
        protected const int OP_OR = OP_AND + 2;
        protected const int OP_NOR = OP_AND + 3;
        protected const int OP_XOR = OP_AND + 4;
        protected const int OP_XNOR = OP_AND + 5;

	    public Logic(int pinCount, int op)
        {
            inputPins = pinCount;
            logicOperator = op;
            primaryOperator = op; // default to primary (non-inverting operator)
	    }

        public override void initSVGRenderer()
        {
           IopenVBBSVG drawHere = SVG;
           String gate = "";

            switch (logicOperator)
            {
                case OP_AND:
                    {
                        gate = "AND";
                        break;
                    }
                case OP_NAND:
                    {
                        gate = "NAND";
                        primaryOperator = OP_AND;
                        inverted = true;
                        break;
                    }
                case OP_OR:
                    {
                        gate = "OR";
                        break;
                    }
                case OP_NOR:
                    {
                        gate = "NOR";
                        primaryOperator = OP_OR;
                        inverted = true;
                        break;
                    }
                case OP_XOR:
                    {
                        gate = "XOR";
                        break;
                    }
                case OP_XNOR:
                    {
                        gate = "XNOR";
                        primaryOperator = OP_XOR;
                        inverted = true;
                        break;
                    }
            }

            // The graphic name is the gate name plus the input count; e.g. NAND with 4 inputs
            // loads the "NAND4" group from Logic.svg.
            gate += Convert.ToString(inputPins);
            myPinout = drawHere.createGroup("Logic.svg", gate);
            drawHere.SetActiveGraphic(myPinout);
      }

		
		public override void  sweepPins(double elapsedTime)
		{

            bool first = true;
            bool temp = false;

            foreach (IOpenBELNONORVoltage In in myInputPins)
            {
                if (first)
                {
                    temp = In.BooleanVoltage;
                    first = false;
                    continue;
                }
                else
                {
                    bool x = In.BooleanVoltage;

                    // Only the three base operators are handled; a value not yet reduced by
                    // initSVGRenderer matches no case and leaves temp at the first input.
                    switch (primaryOperator)
                    {
                        case OP_AND:
                            {
                                temp = temp & x;
                                break;
                            }
                        case OP_OR:
                            {
                                temp = temp | x;
                                break;
                            }

                        case OP_XOR:
                            {
                                temp = temp ^ x;
                                break;
                            }
                    }
                }
            }

            // Inverting after the fold gives, e.g., XNOR2 with both inputs high: XOR yields false,
            // and inversion makes it true.
            if (inverted)
            {
                temp = !temp;
            }
            myOutputPin.BooleanVoltage = temp;
		}

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // The list is rebuilt on each wiring pass so pins from an earlier pass are dropped.
            myInputPins = new List<IOpenBELNONORVoltage>();
            
            for (int n = 1; n <= inputPins; n++)
            {
                IOpenBELNONORVoltage In = portInterface.getPin(n);
                if (In != null)
                    myInputPins.Add(In);
            }

            // At least two inputs are needed; otherwise neither the output source nor the input
            // sinks are registered, and myOutputPin keeps whatever it held.
            if (myInputPins.Count > 1)
            {
                myOutputPin = portInterface.getPin(inputPins + 1);
                if (myOutputPin != null)
                {
                    // Inputs become sinks only once the output pin exists, so the gate registers
                    // the output and every found input, or nothing.
                    myOutputPin.RegisterAsVoltageSource(this, 0);

                    foreach (IOpenBELNONORVoltage In in myInputPins)
                        In.RegisterAsVoltageSink(this);
                }
            }
        }
	}

	[System.Runtime.InteropServices.ComVisible(true)]
    public class NAND2 : Logic
	{
        /// <summary>
        /// Two-input NAND, which initSVGRenderer turns into AND with inversion.
        /// </summary>
        public NAND2()
            : base(2, OP_NAND)
		{
		}
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    public class NAND4 : Logic
	{
        public NAND4()
            : base(4, OP_NAND)
		{
		}
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    public class NAND8 : Logic
    {
        public NAND8()
            : base(8, OP_NAND)
        {
        }
    }
	
	[System.Runtime.InteropServices.ComVisible(true)]
    public class OR2 : Logic
	{
        /// <summary>
        /// Two-input OR with no inversion; the other subclasses follow the same pattern with 2, 4
        /// or 8 inputs.
        /// </summary>
        public OR2()
            : base(2, OP_OR)
		{
		}
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    public class OR4 : Logic
	{
        public OR4()
            : base(4, OP_OR)
		{
		}
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    public class OR8 : Logic
    {
        public OR8()
            : base(8, OP_OR)
        {
        }

    }

	[System.Runtime.InteropServices.ComVisible(true)]
    public class NOR2 : Logic
	{
        public NOR2()
            : base(2, OP_NOR)
		{
		}
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    public class NOR4 : Logic
    {
        public NOR4()
            : base(4, OP_NOR)
        {
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public class NOR8 : Logic
    {
        public NOR8()
            : base(8, OP_NOR)
        {
        }
    }
	
	[System.Runtime.InteropServices.ComVisible(true)]
    public class XOR2 : Logic
	{
        public XOR2()
            : base(2, OP_XOR)
		{
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
    public class XOR4 : Logic
    {
        public XOR4()
            : base(4, OP_XOR)
        {
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public class XOR8 : Logic
    {
        public XOR8()
            : base(8, OP_XOR)
        {
        }
    }
	
	[System.Runtime.InteropServices.ComVisible(true)]
    public class XNOR2 : Logic
	{
        /// <summary>
        /// XNOR folds with XOR and then inverts, so with 2 inputs the output is high when both
        /// inputs match.
        /// </summary>
        public XNOR2()
            : base(2, OP_XNOR)
		{
		}
	}

    [System.Runtime.InteropServices.ComVisible(true)]
    public class XNOR4 : Logic
    {
        public XNOR4()
            : base(4, OP_XNOR)
        {
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public class XNOR8 : Logic
    {
        public XNOR8()
            : base(8, OP_XNOR)
        {
        }
    }
}
