using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR.cdk.Animation.Expression
{
    /// <summary>
    /// This class handles construction and evaluation of expressions, which are constructed by the Compiler class.
    /// </summary>
    [ComVisible(true)]
    public class Evaluator
    {
        //CAUTION:Any changes you made to the constants must also be updated in the
        //        constant statements later in this file.

        /// <summary>
        /// Code indicating that the function represents a pin
        /// </summary>
        private const int FUNCTION_PIN = 0;

        /// <summary>
        /// Code indicating the AND function
        /// </summary>
        private const int FUNCTION_AND = 1;

        /// <summary>
        /// Code indicating the OR function
        /// </summary>
        private const int FUNCTION_OR = 2;

        /// <summary>
        /// Code indicating the NOT function
        /// </summary>
        private const int FUNCTION_NOT = 3;

        /// <summary>
        /// Code indicating that the function represents a widget.
        /// </summary>
        private const int FUNCTION_WIDGET = 4;

        /// <summary>
        /// Code indicating the RISING function
        /// </summary>
        private const int FUNCTION_RISING = 5;

        /// <summary>
        /// Code indicating the FALLING function
        /// </summary>
        private const int FUNCTION_FALLING = 6;

        /// <summary>
        /// Code indicating the ISHIGH function
        /// </summary>
        private const int FUNCTION_ISHIGH = 7;

        /// <summary>
        /// Code indicating the ISLOW function
        /// </summary>
        private const int FUNCTION_ISLOW = 8;

        /// <summary>
        /// Code indicating the multiplication function
        /// </summary>
        private const int FUNCTION_MUL = 9;

        /// <summary>
        /// Code indicating the division function
        /// </summary>
        private const int FUNCTION_DIV = 10;

        /// <summary>
        /// Code indicating the addition function
        /// </summary>
        private const int FUNCTION_ADD = 11;

        /// <summary>
        /// Code indicating the subtraction function
        /// </summary>
        private const int FUNCTION_SUB = 12;

        /// <summary>
        /// Code indicating the IF function.
        /// </summary>
        private const int FUNCTION_IF = 13;

        /// <summary>
        /// Code indicating the negation function
        /// </summary>
        private const int FUNCTION_NEG = 14;

        /// <summary>
        /// Code indicating the PWM function.
        /// </summary>
        private const int FUNCTION_PWM = 15;

        /// <summary>
        /// Code indicating the constant function
        /// </summary>
        private const int FUNCTION_CONST = 16;

        /// <summary>
        /// Code indicating the SIGN function.
        /// </summary>
        private const int FUNCTION_SIGN = 17;

        /// <summary>
        /// Code indicating the CSIGN function.
        /// </summary>
        private const int FUNCTION_CSIGN = 18;

        /// <summary>
        /// Code indicating the CEN function.
        /// </summary>
        private const int FUNCTION_CEN = 19;

        /// <summary>
        /// Code indicating the ABSDIFF function
        /// </summary>
        private const int FUNCTION_ABSDIFF = 20;

        /// <summary>
        /// Code indicating the MIN function.
        /// </summary>
        private const int FUNCTION_MIN = 21;

        /// <summary>
        /// Code indicating the MAX function.
        /// </summary>
        private const int FUNCTION_MAX = 22;

        /// <summary>
        /// Code indicating the RANGE function.
        /// </summary>
        private const int FUNCTION_RANGE = 23;

        /// <summary>
        /// Code indicating the NAND function.
        /// </summary>
        private const int FUNCTION_NAND = 24;

        /// <summary>
        /// Code indicating the NOR function.
        /// </summary>
        private const int FUNCTION_NOR = 25;

        /// <summary>
        /// Code indicating the XOR function.
        /// </summary>
        private const int FUNCTION_XOR = 26;

        /// <summary>
        /// Code indicating the XNOR function.
        /// </summary>
        private const int FUNCTION_XNOR = 27;
        
        /// <summary>
        /// Code indicating the GT function
        /// </summary>
        private const int FUNCTION_GT = 28;

        /// <summary>
        /// Code indicating the LT function
        /// </summary>
        private const int FUNCTION_LT = 29;

        /// <summary>
        /// Code indicating the CINT function
        /// </summary>
        private const int FUNCTION_CINT = 30;

        /// <summary>
        /// Code indicating the VOLTS function
        /// </summary>
        private const int FUNCTION_VOLTS = 31;

        /// <summary>
        /// Code indicating the DAC function
        /// </summary>
        private const int FUNCTION_DAC = 32;

        /// <summary>
        /// Code indicating the PULSEIN function
        /// </summary>
        private const int FUNCTION_PULSEIN = 33;

        /// <summary>
        /// Code indicating the GETX function
        /// </summary>
        private const int FUNCTION_GETX = 34;

        /// <summary>
        /// Code indicating the GETY function
        /// </summary>
        private const int FUNCTION_GETY = 35;

        /// <summary>
        /// Code indicating the MAP function
        /// </summary>
        private const int FUNCTION_MAP = 36;

        
        //For the following function keywords
        //CAUTION:Any changes you made must also be updated in the
        //        constant statements earlier in this file.

        /// <summary>
        /// Constant expression keyword.
        /// </summary>
        public const string Keyword_CONST = "CONST";

        /// <summary>
        /// Rising edge event detector keyword.
        /// </summary>
        public const string Keyword_RISING = "RISING";

        /// <summary>
        /// Falling edge event detector keyword.
        /// </summary>
        public const string Keyword_FALLING = "FALLING";

        /// <summary>
        /// Logical true value detector keyword.
        /// </summary>
        public const string Keyword_ISHIGH = "ISHIGH";

        /// <summary>
        /// Logical false value detector keyword.
        /// </summary>
        public const string Keyword_ISLOW = "ISLOW";

        /// <summary>
        /// Pulsewidth detector keyword.
        /// </summary>
        public const string Keyword_PULSIN = "PULSIN";

        /// <summary>
        /// NAND logic function keyword.
        /// </summary>
        public const string Keyword_NAND = "NAND";

        /// <summary>
        /// NOR logic function keyword.
        /// </summary>
        public const string Keyword_NOR = "NOR";

        /// <summary>
        /// XOR logic function keyword.
        /// </summary>
        public const string Keyword_XOR = "XOR";

        /// <summary>
        /// XNOR logic function keyword.
        /// </summary>
        public const string Keyword_XNOR = "XNOR";

        /// <summary>
        /// Mathmatical minimum operation keyword.
        /// </summary>
        public const string Keyword_MIN = "MIN";

        /// <summary>
        /// Mathmatical maximum operation keyword.
        /// </summary>
        public const string Keyword_MAX = "MAX";

        /// <summary>
        /// Absolute different operation keyword.
        /// </summary>
        public const string Keyword_ABSDIFF = "ABSDIFF";

        /// <summary>
        /// Clipped signum operation keyword.
        /// </summary>
        public const string Keyword_CSIGN = "CSIGN";

        /// <summary>
        /// Center baseline keyword.
        /// </summary>
        public const string Keyword_CEN = "CEN";

        /// <summary>
        /// Mathmatical signum operation keyword.
        /// </summary>
        public const string Keyword_SIGN = "SIGN";

        /// <summary>
        /// Pulsewidth modulation detector operation keyword.
        /// </summary>
        public const string Keyword_PWM = "PWM";

        /// <summary>
        /// Negative number keyword.
        /// </summary>
        public const string Keyword_NEG = "NEG";

        /// <summary>
        /// Conditional branching operation keyword.
        /// </summary>
        public const string Keyword_IF = "IF";

        /// <summary>
        /// Mathmatical multiplication operation keyword.
        /// </summary>
        public const string Keyword_MUL = "MUL";

        /// <summary>
        /// Mathemtical division operation keyword.
        /// </summary>
        public const string Keyword_DIV = "DIV";

        /// <summary>
        /// Mathmatical addition operation keyword.
        /// </summary>
        public const string Keyword_ADD = "ADD";

        /// <summary>
        /// Mathmatical subtraction operation keyword.
        /// </summary>
        public const string Keyword_SUB = "SUB";

        /// <summary>
        /// AND logic function keyword.
        /// </summary>
        public const string Keyword_AND = "AND";
        /// <summary>
        /// Mathmatical range filter operation keyword.
        /// </summary>
        public const string Keyword_RANGE = "RANGE";

        /// <summary>
        /// Proportional range filter operation keyword.
        /// </summary>
        public const string Keyword_MAP = "MAP";

        /// <summary>
        /// OR logic function keyword.
        /// </summary>
        public const string Keyword_OR = "OR";

        /// <summary>
        /// NOT logic function keyword.
        /// </summary>
        public const string Keyword_NOT = "NOT";

        /// <summary>
        /// Mathematical greater than operation keyword
        /// </summary>
        public const string Keyword_GT = "GT";

        /// <summary>
        /// Mathematical less than operation keyword
        /// </summary>
        public const string Keyword_LT = "LT";



        /// <summary>
        /// Voltage conversion operation keyword.
        /// </summary>
        public const string Keyword_VOLTS = "VOLTS";

        /// <summary>
        /// Digital-to-analog conversion operation keyword.
        /// </summary>
        public const string Keyword_DAC = "DAC";

        /// <summary>
        /// Mathemtical getX operator keyword, retrieving the x-coordinate of a 2d point.
        /// </summary>
        public const string Keyword_GETX = "GETX";


        /// <summary>
        /// Mathemtical getY operator keyword, retrieving the y-coordinate of a 2d point.
        /// </summary>
        public const string Keyword_GETY = "GETY";

        //The internal data member may reference a widget
        private Widget.Widget widget;
        //Or the widget name, until wirePins() is called.
        private string widgetName;
        //The internal data member may reference a pin
        private IOpenBELNONORVoltage pin;

        //Or the pin number, until wirePins() is called.
        private int pinNo;

        //The internal data member may reference these parameters
        private List<Evaluator> _params;

        //The function name, if we're dealing with a function
        private string functName = null;
        //The function code
        private int funct;
        //The number of parameters
        private int paramCount;


        //A backlink to the action or function. Seeing as some functions
        //are relative, they access their parent's time.
        private ActionOrFunction parentAction;

        //Performance Results
        private double previousDelta = 0.0;
        /// <summary>
        /// Holds the elapsed time passed to the previous PWM evaluation, so the next call can
        /// derive the step length pwmDelta from it.
        /// </summary>
        private double previousElapsedTime = 0.0;
        private double totalElapsed = 0.0;
        private double totalSignal = 0.0;
        /// <summary>
        /// Last measured PWM duty, kept between calls so the duty reported by evaluate stays the
        /// same until the next rising boundary finishes a period.
        /// </summary>
        private double currentDuty = 1.0;
        private double myConst = 0.0;
        private double mySign = 0.0;
        /// <summary>
        /// Holds the elapsed time of the last rising edge seen by PULSIN; ripup sets it to -1.
        /// </summary>
        private double pulsein_risingTime = 0.0;
        /// <summary>
        /// Holds the width of the last complete high pulse measured by PULSIN. It keeps its value
        /// until a later falling edge replaces it.
        /// </summary>
        private double pulsein_previous = 0.0;

        //Should we return 1.0 at all times?
        private bool isUnity;

        //As of PWM performance 1.4, this is the time of the 5th last change
        private double[] _pwmSamples = new double[5];
        /// <summary>
        /// Next write index into _pwmSamples. It wraps to 0 after the last slot, so the array
        /// behaves as a ring of the five most recent period lengths.
        /// </summary>
        private int _pwmSamplePos = 0;

        /// <summary>
        /// Construct a new Evaluator, catching user errors as early as possible.
        /// </summary>
        /// <param name="parent">The action with which the expression is associated.</param>
        /// <param name="expression">The expression to be evaluated.</param>
        public Evaluator(ActionOrFunction parent, string expression)
        {
            // This is set before any early return, so an empty expression still holds the link to
            // its parent.
            parentAction = parent;
            if (String.IsNullOrEmpty(expression))
            {
                // An empty or null expression evaluates to 1.0 everywhere. That way an empty
                // trigger or noise term does not change the product or condition it sits in.
                isUnity = true;
                return;
            }
            //If this is a simple token, it either represents a pin or a widget.
            if (!expression.Contains("("))
            {
                // The pin test runs before the numeric test. A token such as "P5" therefore
                // becomes a pin, while "5" becomes a constant.
                if (isAPinName(expression))
                {
                    pinNo = getPin(expression);
                    funct = FUNCTION_PIN;
                }
                else
                {
                    //If its purely numeric then it's a constant
                    if (IsNumericValue(expression))
                    {
                        funct = FUNCTION_CONST;
                        myConst = BELNONORConverter.ToDouble(expression);
                    }
                    else
                    {
                        // Any other bare token is stored by name only. wirePins later resolves it
                        // to a widget or a property, and it evaluates to 0 until then.
                        widgetName = expression;
                        funct = FUNCTION_WIDGET;
                    }
                }
            }
            else
            {
                // Only the first '(' separates the function name from its arguments; inner
                // parentheses stay inside the argument text.
                int i = expression.IndexOf('(');
                // Keyword matching is case sensitive, because the switch compares exact strings.
                functName = expression.Substring(0, i);
                //Strip off the function name and modify the expression
                expression = expression.Substring(i + 1, expression.Length - i - 2);

                // These forms take a single pin or constant argument, so they return before any
                // argument list is split up.
                switch (functName)
                {
                    //If it is one of the special keywords, handle it:
                    case Keyword_CONST:
                        funct = FUNCTION_CONST;
                        myConst = BELNONORConverter.ToDouble(expression);
                        return;
                    case "RISING":
                        funct = FUNCTION_RISING;
                        pinNo = getPin(expression);
                        return;
                    case "FALLING":
                        funct = FUNCTION_FALLING;
                        pinNo = getPin(expression);
                        return;
                    case "ISHIGH":
                        funct = FUNCTION_ISHIGH;
                        pinNo = getPin(expression);
                        return;
                    case "ISLOW":
                        funct = FUNCTION_ISLOW;
                        pinNo = getPin(expression);
                        return;
                    case Keyword_PULSIN:
                        funct = FUNCTION_PULSEIN;
                        pinNo = getPin(expression);
                        return;
                }

                //This section interprets the remainder of the keywords that are general purpose functions.
                switch (functName)
                {
                    case Keyword_XNOR:
                        funct = FUNCTION_XNOR;
                        break;
                    case Keyword_XOR:
                        funct = FUNCTION_XOR;
                        break;
                    case Keyword_MIN:
                        funct = FUNCTION_MIN;
                        break;
                    case Keyword_MAX:
                        funct = FUNCTION_MAX;
                        break;
                    case Keyword_ABSDIFF:
                        funct = FUNCTION_ABSDIFF;
                        break;
                    case Keyword_CSIGN:
                        funct = FUNCTION_CSIGN;
                        break;
                    case Keyword_CEN:
                        funct = FUNCTION_CEN;
                        break;
                    case Keyword_SIGN:
                        funct = FUNCTION_SIGN;
                        break;
                    case Keyword_PWM:
                        funct = FUNCTION_PWM;
                        break;
                    case Keyword_NEG:
                        funct = FUNCTION_NEG;
                        break;
                    case Keyword_IF:
                        funct = FUNCTION_IF;
                        break;
                    case Keyword_MUL:
                        funct = FUNCTION_MUL;
                        break;
                    case Keyword_DIV:
                        funct = FUNCTION_DIV;
                        break;
                    case Keyword_ADD:
                        funct = FUNCTION_ADD;
                        break;
                    case Keyword_SUB:
                        funct = FUNCTION_SUB;
                        break;
                    case Keyword_AND:
                        funct = FUNCTION_AND;
                        break;
                    case Keyword_RANGE:
                        funct = FUNCTION_RANGE;
                        break;
                    case Keyword_MAP:
                        funct = FUNCTION_MAP;
                        break;
                    case Keyword_OR:
                        funct = FUNCTION_OR;
                        break;
                    case Keyword_NOT:
                        funct = FUNCTION_NOT;
                        break;
                    case Keyword_GT:
                        funct = FUNCTION_GT;
                        break;
                    case Keyword_LT:
                        funct = FUNCTION_LT;
                        break;
                    case "CINT":
                        funct = FUNCTION_CINT;
                        break;
                    case Keyword_NAND:
                        funct = FUNCTION_NAND;
                        break;
                    case Keyword_NOR:
                        funct = FUNCTION_NOR;
                        break;
                    case Keyword_VOLTS:
                        funct = FUNCTION_VOLTS;
                        break;
                    case Keyword_DAC:
                        funct = FUNCTION_DAC;
                        break;
                    case Keyword_GETX:
                        funct = FUNCTION_GETX;
                        break;
                    case Keyword_GETY:
                        funct = FUNCTION_GETY;
                        break;
                    default:
                        // An unknown function name leaves funct at 0 and _params null. The
                        // evaluator then reads as a pin whose number was never set.
                        return;
                }

                //Break up the remaining parameters into individual expressions
                string[] e = pivot(expression).Split('|');

                //Construct an evaluator for each one, passing them down the chain.
                //Create the list as we parse
                _params = new List<Evaluator>();

                //Now recursively evaluate.
                foreach (String ex in e)
                {
                    // Each argument becomes a child evaluator that shares the same parent action.
                    // An empty argument, as in "ADD(1,)", becomes a unity child that evaluates to
                    // 1.0.
                    _params.Add(new Evaluator(parentAction, ex));
                }
            }//end function
        }

        public string[] SpecialFunctions
        {
            get
            {
                string[] functions = new string[] { Keyword_PULSIN, Keyword_PWM, Keyword_VOLTS, Keyword_DAC };
                // Array.Sort orders these names in place with the current culture, so the result
                // is alphabetical rather than in declaration order.
                Array.Sort(functions);
                return functions;
            }
        }

        public string[] MathFunctions
        {
            get
            {
                string[] functions = new string[] { Keyword_CONST, Keyword_MIN, Keyword_MAX, 
                Keyword_ABSDIFF, Keyword_CSIGN, Keyword_CEN, Keyword_SIGN, Keyword_NEG,
                Keyword_IF, Keyword_MUL, Keyword_DIV, Keyword_ADD, Keyword_SUB, Keyword_RANGE,
                Keyword_MAP, Keyword_GT, Keyword_LT, Keyword_GETX, Keyword_GETY};
                Array.Sort(functions);
                return functions;
            }
        }

        public string[] PinFunctions
        {
            get
            {
                return new string[] { Keyword_ISHIGH, Keyword_ISLOW, Keyword_RISING, Keyword_FALLING};
            }
        }

        public string[] LogicFunctions
        {
            get { return new string[] { Keyword_AND, Keyword_OR, Keyword_XOR, 
                Keyword_NOT, Keyword_NAND, Keyword_NOR, Keyword_XNOR}; }
        }

        /// <summary>
        /// Visitor pattern for debugging. Gets
        /// text representation of internal functions.
        /// </summary>
        /// <param name="visitor">the visitor callback.</param>
        /// <param name="depth">the current general.</param>
        public void Visit(IEvaluatorVistor visitor, int depth)
        {
            // A constant prints its value and nothing else, because it has no name, pin or
            // parameters.
            if(funct == FUNCTION_CONST)
            {
                visitor.Visit(new string(' ', 2*depth) + BELNONORConverter.ToString(myConst));
            } else
            {
                if (functName != null)
                {
                    visitor.Visit(new string(' ', 2*depth) + functName);
                    // Pin number 0 is taken to mean "no pin", so a pin that really is P0 is never
                    // printed.
                    if (pinNo != 0)
                    {
                        visitor.Visit(new string(' ', 2*(depth + 1)) + "P" + pinNo);
                    }
                }
                else if (pinNo != 0)
                {
                    visitor.Visit(new string(' ', 2*depth) + "P" + pinNo);
                }

                if (_params != null)
                {
                    foreach (Evaluator parameter in _params)
                    {
                        parameter.Visit(visitor, depth + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Does this internal function have any parameters that need evaluating?
        /// </summary>
        /// <returns>true if there are parameters; false otherwise.</returns>
        protected bool hasParameters
        {
            get { return _params != null; }
        }

        /// <summary>
        /// Returns true if the provided string is a numeric value.
        /// </summary>
        /// <param name="ex">The (potentially) numeric string.</param>
        /// <returns>true if the string is numeric. False otherwise.</returns>
        private bool IsNumericValue(String ex)
        {
            //Null isn't numeric
            if (ex == null)
            {
                return false;
            }

            //Check to see if this string contains any non-numeric characters
            if (ex.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < ex.Length; i++)
            {
                char c = ex[i];
                // This character check rejects exponents, '+' signs and whitespace before the
                // parser is tried, so "1e3" counts as a widget name and not as a number.
                if (!(c == '-' ||
                      c == '.' || c == '0' ||
                      c == '1' || c == '2' ||
                      c == '3' || c == '4' ||
                      c == '5' || c == '6' ||
                      c == '7' || c == '8' || c == '9'))
                {
                    return false;
                }
            }
            //This string only contained numeric characters,
            //but they may form, say "--.",
            //which is not a parsable number.  Ask the number parser.
            try
            {
                // The invariant culture makes '.' the decimal separator whatever the machine's
                // locale is.
                double.Parse(ex, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            } catch(Exception)
            {
                return false;
            }
        }// end function IsNumericValue

        /// <summary>
        /// Returns true if this evaluator is simply the number 1 (unity), which
        /// is usually the result of an empty stream trigger or noise expression.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return isUnity;
            }
        }

        /// <summary>
        /// Breaks mathematical expressions up into their relevent subexpressions.
        /// </summary>
        /// <param name="expression">A mathematical expression containing delimiters.</param>
        /// <returns>The mathematical expression with delimiters changed to a pipe character.</returns>
        private string pivot(string expression)
        {
            char[] chars = expression.ToCharArray();
            // len is the last valid index, not the count; the loop runs up to and including it.
            int len = chars.Length - 1;
            int level = 0;

            for (int i = 0; i <= len; i++)
            {
                switch (chars[i])
                {
                    case '(':
                        level++;
                        continue;
                    case ')':
                        level--;
                        continue;
                    // Only top-level commas become separators. For example, "ADD(1,2),3" turns
                    // into "ADD(1,2)|3", and that splits into two arguments.
                    case ',':
                        if (level == 0)
                        {
                            chars[i] = '|';
                        }
                        break;
                    default:
                        continue;
                }
            }

            //C# changes a char[] to a string with the following constructor:
            return new String(chars);
        } //end function pivot

        /// <summary>
        /// Clears internal memory to allow re-use of the expression.
        /// </summary>
        public void ripup()
        {
            // The rising time is reset to -1 so it can be told apart from a real edge at time 0.
            // Note that the last PULSIN width, the PWM samples and the SIGN latch are not cleared
            // here.
            pulsein_risingTime = -1;
            previousDelta = 0.0;
            // After ripup the reported duty starts at 0 instead of the constructor's 1.0.
            currentDuty = 0.0;
            previousElapsedTime = 0.0;
            totalElapsed = 0.0;
            totalSignal = 0.0;
            if (_params != null)
            {
                foreach (Evaluator param in _params)
                {
                    param.ripup();
                }
            }
        }

        /// <summary>
        /// Helper function to retrieve pin numbers from tokens.
        /// </summary>
        /// <param name="token">A string representing a pin number..</param>
        /// <returns>The pin number</returns>
        private int getPin(string token)
        {
            // Pin tokens are matched case-insensitively. "PIN12", "pin12", "P12" and "12" all give
            // 12.
            token = token.ToUpper();
            if (token.StartsWith("PIN"))
            {
                token = token.Substring("PIN".Length);
            }

            // This second strip also runs after "PIN" has been removed, so "PINP3" also gives 3.
            if (token.StartsWith("P"))
            {
                token = token.Substring("P".Length);
            }

            return BELNONORConverter.ToInt32(token);
        }

        /// <summary>
        /// Helper function determines if a name is a valid pin name
        /// </summary>
        /// <param name="name">The string representing a name.</param>
        /// <returns>True if the name is a pin (begins with 'P') and has numbers otherwise,
        /// False if the <code>name</code> is not a valid pin name.</returns>
        private bool isAPinName(string name)
        {
            // The first check is case sensitive, so a lowercase "p5" is not a pin name here,
            // although getPin would accept it.
            if (name.StartsWith("P"))
            {
                name = name.ToUpper();
                // Any name that begins with "PIN" counts as a pin, even if no digits follow.
                if (name.StartsWith("PIN"))
                {
                    return true;
                }

                name = name.Substring("P".Length);

                return BELNONORConverter.IsNumeric(name);
            }
            return false;
        }

        /// <summary>
        /// Examines the current function and all subfunctions for the presence of 
        /// PWM evaluation
        /// </summary>
        /// <returns>True if a PWM function is present. False otherwise</returns>
        public bool containsPWM()
        {
            if (funct == FUNCTION_PWM)
            {
                return true;
            }

            if (_params != null)
            {
                foreach (Evaluator sub in _params)
                {
                    if (sub.containsPWM())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determine if the current _pwmSamples array represents a pwm
        /// modulation period.
        /// 
        /// Faster signals may have the illusion of pwm modulation.
        /// </summary>
        /// <returns>True if this is a PWM signal. False otherwise.</returns>
        private bool IsPWM()
        {
            // Only four samples are checked: each one is compared with the one after it, so index
            // 4 is read but never tested on its own.
            for (int i = 0; i < 4; i++)
            {
                // some widgets report -100 or -50 
                // when there is a disconnect
                if (_pwmSamples[i] == 0.0)
                {
                    // A zero slot means fewer than five periods have been recorded, and a signal
                    // like that is not yet treated as PWM.
                    return false;
                }

                // A period longer than 0.05 s (below about 20 Hz) is treated as a slow signal, not
                // as PWM.
                if (_pwmSamples[i] > 0.05)
                {
                    return false;
                }

                // Adjacent periods must agree to within 10%. For example, 0.010 and 0.0105 differ
                // by 5% and pass, while 0.010 and 0.012 differ by 20% and fail.
                if ((Math.Abs(_pwmSamples[i] - _pwmSamples[i + 1]) / _pwmSamples[i]) > .1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Evaluate a function to get an instantaneous value.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time in seconds.</param>
        /// <returns>The signal value after executing.</returns>
        public double evaluate(double elapsedTime)
        {
            //Used many times
            double tmp = 0;
            //Used for RANGE and MAP ops
            double a = 0;
            double b = 0;
            double c = 0;

            //Used only in the PWM function
            double pwmInterval = 0;
            double pwmEvalFunct = 0;
            double pwmDelta = 0;

            //For this function, let each highly referenced object
            // return 1.
            if (isUnity)
            {
                // The unity check comes before the time check, so an empty expression gives 1.0
                // even before the parent has been triggered.
                return 1.0;
            }

            //We haven't been triggered yet, so return 0.
            if (elapsedTime == -1.0)
            {
                // -1 is the time value that means "not triggered yet", and every function returns
                // 0 for it.
                return 0.0;
            }

            //Otherwise, its really time to evaluate it.
            switch (funct)
            {
                case FUNCTION_PIN:
                    if (pin == null)
                    {
                        return 0.0;
                    }
                    return pin.Voltage;
                // AND is the minimum of its inputs, capped at 1. With no inputs it gives 1.0, so
                // AND(0.3,0.8) gives 0.3.
                case FUNCTION_AND:
                    tmp = 1.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = Math.Min(tmp, e.evaluate(elapsedTime));
                    }
                    return tmp;
                // OR is the maximum of its inputs, with a floor of 0. With no inputs it gives 0.0.
                case FUNCTION_OR:
                    tmp = 0.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = Math.Max(tmp, e.evaluate(elapsedTime));
                    }
                    return tmp;
                case FUNCTION_NOT:
                    tmp = _params[0].evaluate(elapsedTime);
                    // Only an exact 0.0 counts as false. Any other value, including small or
                    // negative ones, makes NOT return 0.
                    if (tmp == 0.0)
                    {
                        return 1.0;
                    } 

                    return 0.0;
                case FUNCTION_WIDGET:
                    if (widget == null)
                    {
                        return 0;//Any widget not connected returns a value of 0 (no error)
                    }
                    return widget.Value;
                case FUNCTION_RISING:
                    if (pin == null)
                    {
                        return 0.0;
                    }
                    if (pin.RisingEdge)
                    {
                        return 1.0;
                    } 
                    return 0.0;
                case FUNCTION_FALLING:
                    if (pin == null)
                    {
                        return 0.0;
                    }
                    if (pin.FallingEdge)
                    {
                        return 1.0;
                    }
                    return 0.0;
                case FUNCTION_ISHIGH:
                    if (pin == null)
                    {
                        return 0.0;
                    }
                    if (pin.isHigh())
                    {
                        return 1.0;
                    }
                    return 0.0;
                case FUNCTION_ISLOW:
                    if (pin == null)
                    {
                        return 0.0;
                    }
                    // ISLOW is true only when the voltage is exactly 0, so it is not simply the
                    // opposite of isHigh.
                    if (pin.Voltage == 0)
                    {
                        return 1.0;
                    }
                    return 0.0;
                case FUNCTION_MUL:
                    tmp = 1.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = tmp * e.evaluate(elapsedTime);
                    }
                    return tmp;
                case FUNCTION_DIV:
                    // A single argument gives 1.0, not that argument. Division by zero gives
                    // infinity or NaN, following IEEE rules, and does not throw.
                    if (_params.Count > 1)
                    {
                        tmp = _params[0].evaluate(elapsedTime);
                        for (int i = 1; i <= _params.Count - 1; i++)
                        {
                            tmp = tmp / _params[i].evaluate(elapsedTime);
                        }
                    }
                    else
                    {
                        tmp = 1.0;
                    }
                    return tmp;
                case FUNCTION_ADD:
                    tmp = 0.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = tmp + e.evaluate(elapsedTime);
                    }
                    return tmp;
                case FUNCTION_SUB:
                    if (_params.Count > 1)
                    {
                        tmp = _params[0].evaluate(elapsedTime);
                        for (int i = 1; i <= _params.Count - 1; i++)
                        {
                            tmp = tmp - _params[i].evaluate(elapsedTime);
                        }
                    }
                    else
                    {
                        // As with DIV, a single argument gives 1.0, so SUB(x) is not x or -x.
                        tmp = 1.0;
                    }
                    return tmp;
                case FUNCTION_IF:
                    // Only the branch that is chosen gets evaluated. Any stateful functions in the
                    // other branch, such as PWM or SIGN, do not update on this call.
                    if (_params[0].evaluate(elapsedTime) != 0.0)
                    {
                        return _params[1].evaluate(elapsedTime);
                    }
                    else
                    {
                        return _params[2].evaluate(elapsedTime);
                    }
                case FUNCTION_NEG:
                    return -(_params[0].evaluate(elapsedTime));
                case FUNCTION_PWM:
                    //Evalulate the function in this interval.
                    pwmDelta = elapsedTime - previousElapsedTime;
                    previousElapsedTime = elapsedTime;

                    //Execute the parameters
                    pwmEvalFunct = _params[0].evaluate(elapsedTime);
                    pwmInterval = 0;

                    if (_params.Count > 1)
                    {
                        //An alernate baseline
                        pwmInterval = _params[1].evaluate(elapsedTime);
                    }

                    //Has our signal crossed a boundery?
                    double signal = Math.Abs(pwmEvalFunct - pwmInterval);

                    //this protects against disconnects. no signal should ever be this high
                    if (signal > 50)
                    {
                        signal = 0;
                    }

                    totalElapsed += pwmDelta;

                    // A period boundary is the moment the signal turns non-zero after a zero
                    // sample. At that point the accumulated high time is divided by the period.
                    // For example, 0.004 s high out of a 0.010 s period gives a duty of 0.4.
                    if ((previousDelta == 0) && (signal != 0))
                    {
                        _pwmSamples[_pwmSamplePos++] = totalElapsed;
                        if (_pwmSamplePos == _pwmSamples.Length)
                        {
                            _pwmSamplePos = 0;
                        }

                        // If this is the first step of a period, the division would use a period
                        // of one step, so the duty is set to 1 instead.
                        if (totalElapsed <= pwmDelta)
                        {
                            currentDuty = 1;
                        }
                        else
                        {
                            //If we emit a 50% duty cycle, a potentiometer facing 100%
                            // phase should capture this
                            // when we're around the boundary, the ptuentiometer will sometimes show 100,
                            // sometimes 0, depending on where we are in the phase
                            currentDuty = totalSignal / totalElapsed;
                        }
                        totalElapsed = 0;
                        totalSignal = 0;
                    }
                    else
                    {
                        // This adds the previous level multiplied by the step length, as a
                        // rectangle rule for the integral. A non-binary level therefore weights
                        // the duty by its size.
                        totalSignal += previousDelta * pwmDelta;
                    }

                    previousDelta = signal;

                    // The measured duty is reported only once the last periods look regular and
                    // fast. Otherwise the raw signal level is passed through.
                    if (!IsPWM())
                    {
                        return signal;
                    }

                    //Return duty cycle in the range of 0 to 1.
                    return currentDuty;
                case FUNCTION_CONST:
                    return myConst;
                case FUNCTION_SIGN:
                    double dx = _params[0].evaluate(elapsedTime);
                    double dy = _params[1].evaluate(elapsedTime);

                    // A value of -100 on either input is ignored and the previous sign is kept.
                    // Equal inputs also keep the previous sign, so the result latches at 1 or 0
                    // instead of showing ties.
                    if ((dx != -100.0) && (dy != -100.0))
                    {
                        tmp = dx - dy;
                        if (tmp != 0)
                        {
                            if (tmp > 0)
                            {
                                mySign = 1;
                            }
                            else
                            {
                                mySign = 0;
                            }
                        }
                    }
                    return mySign;
                case FUNCTION_CSIGN:
                    if (_params[0].evaluate(elapsedTime) > 0.5)
                    {
                        return 1.0;
                    } 

                    return 0.0;
                case FUNCTION_CEN:
                    // CEN gives the distance from 0.5. For example, 0.2 and 0.8 both give 0.3.
                    return Math.Abs(_params[0].evaluate(elapsedTime) - 0.5);
                case FUNCTION_ABSDIFF:
                    dx = _params[0].evaluate(elapsedTime);
                    dy = _params[1].evaluate(elapsedTime);

                    if ((dx == -100.0) || (dy == -100.0))
                    {
                        return 0.0;
                    }
                    return Math.Abs(dx - dy);
                case FUNCTION_MIN:
                    // MIN starts at 1.0, so results are capped at 1. For example, MIN(3,5) gives
                    // 1.0.
                    tmp = 1.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = Math.Min(tmp, e.evaluate(elapsedTime));
                    }
                    return tmp;
                case FUNCTION_MAX:
                    // MAX starts at 0.0, so results never go below 0. For example, MAX(-3,-5)
                    // gives 0.0.
                    tmp = 0.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = Math.Max(tmp, e.evaluate(elapsedTime));
                    }
                    return tmp;
                case FUNCTION_RANGE:
                    a = _params[0].evaluate(elapsedTime);
                    b = _params[1].evaluate(elapsedTime);
                    c = _params[2].evaluate(elapsedTime);
                        // RANGE interpolates linearly from a to b by c. For example, a=10, b=20,
                        // c=0.25 gives 12.5, and c is not clamped.
                        tmp = a + ((b - a) * c);
                        return tmp;
                case FUNCTION_NAND:
                    tmp = 1.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = Math.Min(tmp, e.evaluate(elapsedTime));
                    }
                    // NAND gives 0 only when every input is exactly 1.0 (or there are no inputs);
                    // any value less than 1 gives 1.
                    if (tmp == 1.0)
                    {
                        return 0.0;
                    }
                    return 1.0;
                case FUNCTION_NOR:
                    tmp = 0.0;
                    foreach (Evaluator e in _params)
                    {
                        tmp = Math.Max(tmp, e.evaluate(elapsedTime));
                    }
                    // NOR gives 0 only when the largest input is exactly 1.0. Inputs above 1, such
                    // as a 5 V pin, make it return 1.
                    if (tmp == 1.0)
                    {
                        return 0.0;
                    }
                    return 1.0;
                case FUNCTION_XOR:
                    tmp = 0.0;
                    foreach (Evaluator e in _params)
                    { 
                        // This compares each input with the running result for exact equality.
                        // With 0/1 inputs it works as parity, but a value such as 5 always counts
                        // as different from both 0 and 1.
                        if (tmp == e.evaluate(elapsedTime))
                        {
                            tmp = 0.0;
                        }
                        else 
                        {
                            tmp = 1.0;
                        }
                    }
                    return tmp;
                case FUNCTION_XNOR:
                    tmp = 0.0;
                    foreach (Evaluator e in _params)
                    {
                        if (tmp == e.evaluate(elapsedTime))
                        {
                            tmp = 0.0;
                        }
                        else
                        {
                            tmp = 1.0;
                        }
                    }
                    if (tmp == 1.0)
                    {
                        return 0.0;
                    }
                    return 1.0;
                case FUNCTION_GT:
                    dx = _params[0].evaluate(elapsedTime);
                    dy = _params[1].evaluate(elapsedTime);

                    if (dx > dy)
                    {
                        return 1.0;
                    }

                    return 0.0;
                case FUNCTION_LT:
                    dx = _params[0].evaluate(elapsedTime);
                    dy = _params[1].evaluate(elapsedTime);

                    if (dx < dy)
                    {
                        return 1.0;
                    }

                    return 0.0;
                case FUNCTION_CINT:
                    // Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. Values
                    // out of range throw OverflowException.
                    return Convert.ToInt32(_params[0].evaluate(elapsedTime));
                case FUNCTION_VOLTS:
                    // This scales by 5, so 5 V gives 1.0.
                    tmp = _params[0].evaluate(elapsedTime)/5;
                    break;
                case FUNCTION_DAC:
                    // The first argument is the least significant bit, and an input above 0.5
                    // counts as a 1. For example, with inputs (1,0,1), tmp is 5 and 5/7 gives
                    // about 0.714.
                    int v = 1;
                    tmp = 0; 
                    foreach (Evaluator e in _params)
                    {
                        if (e.evaluate(elapsedTime) > .5)
                        {
                            tmp = tmp + v;
                        }
                        v = v << 1;
                    }
                    // The sum is divided by the full-scale value 2^n-1. With no arguments this
                    // divides 0 by 0 and gives NaN, and above 30 arguments the shift overflows.
                    tmp = tmp / ((1 << (_params.Count)) - 1);
                    break;
                case FUNCTION_PULSEIN:
                    if (pin == null)
                    {
                        return 0.0;
                    }
             
                    if (pin.RisingEdge)
                    {
                        pulsein_risingTime = elapsedTime;
                    }
                    else {
                        if (pin.FallingEdge)
                        {
                            pulsein_previous = elapsedTime - pulsein_risingTime;
                        }
                    }
                    // pulsein_previous starts at 0, so before the first complete pulse this
                    // returns 0 through the final return statement.
                    if (pulsein_previous == -1)
                    {
                        return 0.0;
                    }
                    return pulsein_previous;
                case FUNCTION_GETX:
                    tmp = _params[0].evaluate(elapsedTime);
                    // A point is packed as x.yy. The cast truncates toward zero, so 12.34 gives an
                    // x of 12.
                    return (int)tmp;
                case FUNCTION_GETY:
                    tmp = _params[0].evaluate(elapsedTime);
                    // For example, 12.34 gives a y of about 34. The result is not rounded, so
                    // floating-point error can make it 33.999…
                    return 100*(tmp - (int)tmp);
                case FUNCTION_MAP:
                    a = _params[0].evaluate(elapsedTime);
                    b = _params[1].evaluate(elapsedTime);
                    c = _params[2].evaluate(elapsedTime);

                    // MAP gives the fraction of the way a lies from b to c, clamped to [0,1]. For
                    // example, a=15, b=10, c=20 gives 0.5. If b equals c the division gives NaN or
                    // infinity before the clamp.
                    tmp = (a - b) / (c - b);

                    tmp = Math.Min(tmp, 1);
                    tmp = Math.Max(tmp, 0);
                    break;

            } //end switch

            // Only VOLTS, DAC and MAP reach this line; all other cases return directly.
            return tmp;
        }// end function evaluate

        /// <summary>
        /// Wires this evaluator to the pins in the portInterface argument.
        /// </summary>
        /// <param name="portInterface">A reference to the port interface owning all of the pins.</param>
        /// <param name="errors">A (potentially) uninstantiated error object.  If errors are generated, it will be instantiated through
        /// the IOpenBELNONORWiringErrors interface.</param>
        /// <param name="parent">The configurable action containing this expression.  If null, triggered actions will not present a link to themselves when widgets fire.</param>
        /// <param name="widgets">A hashtable of widgets, indexed by widget name.</param>
        /// <param name="properties">A collection of properties for the called program.</param>
        public void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent,
            Dictionary<string, Widget.Widget> widgets, IopenNorroTo properties)
        {
            // An empty expression has nothing to bind and no parameters, so nothing is done here.
            if (isUnity)
            {
                return;
            }

            switch (funct)
            {
                 case FUNCTION_WIDGET:
                    // Widgets on the worksheet take priority over properties that have the same
                    // name.
                    if (widgets.ContainsKey(widgetName))
                    {
                        widget = widgets[widgetName];
                        if (parentAction != null)
                            widget.addActionListener(parentAction);
                        return;
                    }
                    //else, if it cannot be found in the worksheet, it may be a property.

                    IopenBELNONORProperty prop = properties.getNamedProperty(widgetName);
                    if (prop != null)
                    {
                        //This allows dynamic updates of properties at runtime
                        widget = new ConstantWidget(prop);
                        return;
                    }
                    // If the name matches neither a widget nor a property, widget stays null and
                    // evaluates to 0. The errors argument is not used here.
                    break;
                case FUNCTION_PIN:
                case FUNCTION_RISING:
                case FUNCTION_FALLING:
                case FUNCTION_ISLOW:
                case FUNCTION_ISHIGH:
                case FUNCTION_PULSEIN:
                    // If the port has no such pin, pin stays null, and all of the pin functions
                    // then evaluate to 0.
                    pin = portInterface.getPin(pinNo);
                    if (pin != null)
                    {
                        pin.RegisterAsVoltageSink(parent);
                    }
                    return;
                default:
                    // Composite functions wire each of their argument trees in order; a constant
                    // has no parameters and does nothing here.
                    if (_params != null)
                    {
                        foreach (Evaluator e in _params)
                        {
                            e.wirePins(portInterface, errors, parent, widgets, properties);
                        }
                    }
                    break;
            } //end switch
        }//end member function wirePins
     }//end class Evaluator
}
