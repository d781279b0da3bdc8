/*
 * Turns SVG-style transform attributes, positions, rotations and scales into matrix instances,
 * converts length strings that end in "in", and adds pin nodes to a component's XML tree from its
 * Pin- groups. The transform builders compose with multiply so that rotation and scale act first
 * and translation last, which leaves the offset unscaled. appendPins scans a component's g groups,
 * uses isPin and getPinNumber to read each id, and passes the coordinates to createSVGPin. Inch
 * conversion divides by the static scalors, which initScalor restores.
 */
using System;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
    using IMatrix = com.solvaria.interfaces.IMatrix;
    using IopenBELNONORXmlNodeList = com.solvaria.interfaces.IopenBELNONORXmlNodeList;
    using IopenBELNONORXmlNode = com.solvaria.interfaces.IopenBELNONORXmlNode;
    using IopenBELNONORXmlDocument = com.solvaria.interfaces.IopenBELNONORXmlDocument;



    static class modSVG
    {
        /// <summary>
        /// setRotateSpecial(0) is the identity, so the result is a plain translation, e.g. x 3, y 4
        /// maps (1, 2) to (4, 6).
        /// </summary>
        public static IMatrix createMatrixFromXY(double x, double y)
        {
            IMatrix mFLIP = null;
            IMatrix mTRANS = null;
            mFLIP = new ZalraTro.matrix();
            mFLIP.setRotateSpecial(0);
            mTRANS = new ZalraTro.matrix();
            mTRANS.setTranslate(x, y);
            return mFLIP.multiply(mTRANS);
        }

        public const short XMLNODE_ELEMENT = 1;
        public const short XMLNODE_TEXT = 3;
        /// <summary>
        /// These orientation angles are among the values setRotateSpecial writes with exact
        /// entries.
        /// </summary>
        public const short ORIENTATION_UP = 180;
        public const short ORIENTATION_DOWN = 0;
        public const short ORIENTATION_LEFT = 270;
        public const short ORIENTATION_RIGHT = 90;

        /// <summary>
        /// Divisor for inch lengths in calcX and calcY, e.g. a converted value of 2 gives 2 /
        /// 0.0108695… = 184.
        /// </summary>
        static double myInchScalorX = 0.010869565217391304d;
        static double myInchScalorY = 0.010869565217391304d;

        public static IMatrix createMatrixFromAttributeStringByVal(string matrixString, double myX, double myY, int myRotation, double myScalorX, double myScalorY)
        {
            // Copies into locals so the ref version's writes never reach the caller's variables;
            // only the returned matrix carries the result.
            double loc_myX = myX;
            double loc_myY = myY;
            int loc_myRotation = myRotation;
            double loc_myScalorX = myScalorX;
            double loc_myScalorY = myScalorY;

            return createMatrixFromAttributeString(matrixString, ref loc_myX, ref loc_myY, ref loc_myRotation, ref loc_myScalorX, ref loc_myScalorY); 
        }

        /// <summary>
        /// Reads a transform attribute on its own: no offset, no rotation and unit scale to start from.
        /// </summary>
        public static IMatrix createMatrixFromAttributeStringByVal(string matrixString)
        {
            return createMatrixFromAttributeStringByVal(matrixString, 0, 0, 0, 1, 1);
        }

        //Creates a matrix with a move and rotation
        public static IMatrix createMatrixFromAttributeString(string matrixString, ref double myX, ref double myY, ref int myRotation, ref double myScalorX, ref double myScalorY)
        {

            int i = 0;
            int prePTR = 0;
            string sub_str_tmp = null;
            IMatrix matrix = null;
            IMatrix matrixTransform = null;
            IMatrix matrixScale = null;
            double scalorTmpX = myScalorX;
            double scalorTmpY = myScalorY;

            // Rotation is reset on each call, so a string without rotate yields 0 whatever angle
            // the caller passed, while myX, myY and the scales keep the caller's values unless the
            // string sets them.
            myRotation = 0;

            i = matrixString.IndexOf('(');

            // Example "translate(10,20) rotate(90)": the first pass reads translate and sets myX
            // 10, myY 20; the second reads rotate and sets 90; then no '(' remains and the loop
            // ends.
            do
            {
                // The name is the trimmed text between the end of the previous transform and this
                // '('.
                sub_str_tmp = matrixString.Substring(prePTR, i - prePTR).Trim();
                prePTR = i + 1;


                switch (sub_str_tmp)
                {
                    case "matrix":
                        {
                            i = matrixString.IndexOf(')', prePTR);
                            // Values may be separated by spaces, commas or both; if that split
                            // does not give six, the text is split on commas alone.
                            string[] array_val = matrixString.Substring(prePTR, i - prePTR).Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                            if (array_val.Length != 6)
                                array_val = matrixString.Substring(prePTR, i - prePTR).Split(',');


                            double[,] m = new double[3, 3];
                            // matrix(a,b,c,d,e,f) lands as a[0,0]=a, a[0,1]=b, a[1,0]=c, a[1,1]=d,
                            // a[2,0]=e, a[2,1]=f, so computeX gives a*x + c*y + e; the Inkscape
                            // example below scales by 1.971037 and then shifts by (-1820.327,
                            // -1131.5918).
                            m[0, 0] = BELNONORConverter.ToDouble(array_val[0]);
                            m[0, 1] = BELNONORConverter.ToDouble(array_val[1]);
                            m[1, 0] = BELNONORConverter.ToDouble(array_val[2]);
                            m[1, 1] = BELNONORConverter.ToDouble(array_val[3]);
                            m[2, 0] = BELNONORConverter.ToDouble(array_val[4]);
                            m[2, 1] = BELNONORConverter.ToDouble(array_val[5]);
                            m[2, 2] = 1;
                            // Returns at once: a translate, rotate or scale earlier in the string
                            // only changes the ref outputs, and nothing after this matrix is read.
                            return new ZalraTro.matrix(m);
                        }

                    case "translate":
                        {
                            i = matrixString.IndexOf(')', prePTR);
                            string[] tr_val = matrixString.Substring(prePTR, i - prePTR).Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                            myX = BELNONORConverter.ToDouble(tr_val[0]);

                            // A single value means the Y translation is 0.
                            myY = tr_val.Length > 1 ? BELNONORConverter.ToDouble(tr_val[1]) : 0;
                            break;

                        }

                    case "rotate":
                        {
                            i = matrixString.IndexOf(')', prePTR);
                            // The cast truncates toward zero, e.g. 45.7 becomes 45.
                            myRotation = (int)BELNONORConverter.ToDouble(matrixString.Substring(prePTR, i - prePTR));
                            break;
                        }
                    case "scale":
                        {
                            i = matrixString.IndexOf(',', prePTR);
                            // With no comma before the closing ')', the single value is used for
                            // both axes, e.g. scale(2) gives 2 and 2.
                            if (i == -1 || i > matrixString.IndexOf(')', prePTR))
                            {
                                //cause by Adobe Illustrator

                                int q = matrixString.IndexOf(')', prePTR);

                                scalorTmpX = BELNONORConverter.ToDouble(matrixString.Substring(prePTR, q - prePTR).Trim());


                                i = q;
                                scalorTmpY = scalorTmpX;


                            }
                            else
                            {
                                // Two-value form: X up to the comma and Y up to ')', e.g.
                                // scale(2,3) gives 2 and 3.
                                scalorTmpX = BELNONORConverter.ToDouble(matrixString.Substring(prePTR, i - prePTR));

                                prePTR = i + 1;

                                i = matrixString.IndexOf(')', prePTR);
                                scalorTmpY = BELNONORConverter.ToDouble(matrixString.Substring(prePTR, i - prePTR));
                            }

                            myScalorX = scalorTmpX;
                            myScalorY = scalorTmpY;

                            break;

                        }
                }

                // Steps past the ')' each case left in i and looks for the next '('; the loop
                // stops when none is found.
                prePTR = i + 1;
                i = matrixString.IndexOf('(', prePTR);


            }
            while (i > 0);

            // Tests the ref scale, which may come from the caller even when the string held no
            // scale; in that case the caller's scale values are used.
            if (myScalorX != 1)
            {
                matrixScale = new ZalraTro.matrix();

                matrixScale.setScale(scalorTmpX, scalorTmpY);

                matrixTransform = new ZalraTro.matrix();
                matrixTransform.setRotateSpecial(myRotation);
                // A uniform scale follows the rotation and a non-uniform one precedes it, so with
                // scale(2,1) and rotate(90) the point (1, 0) becomes (2, 0) and then (0, 2).
                if (scalorTmpY == scalorTmpX)
                    matrixTransform = matrixTransform.multiply(matrixScale);
                else
                    matrixTransform = matrixScale.multiply(matrixTransform);

            }
            else
            {
                matrixTransform = new ZalraTro.matrix();
                matrixTransform.setRotateSpecial(myRotation);
            }

            matrix = new ZalraTro.matrix();
            // Translation is multiplied last, so the offset is neither scaled nor rotated, e.g.
            // translate(10,20) rotate(90) maps (1, 0) to (0, 1) and then to (10, 21).
            matrix.setTranslate(myX, myY);

            return matrixTransform.multiply(matrix);


        }

        public static IMatrix createMatrixWithScalor(double myX, double myY, int myRotation, double myScalorX, double myScalorY)
        {
            IMatrix matrix = null;
            IMatrix matrixTransform = null;
            IMatrix matrixScale = null;

            // A scale matrix is built only for X scalors above 0 and up to 16, e.g. 0 or 20 give
            // rotation and translation alone.
            if ((myScalorX > 0) && (myScalorX <= 16))
            {

                matrixScale = new ZalraTro.matrix();

                matrixScale.setScale(myScalorX, myScalorY);


                matrixTransform = new ZalraTro.matrix();

                matrixTransform.setRotateSpecial(myRotation);

                // Rotation always comes before the scale here, whether or not the two scalors are
                // equal.
                matrixTransform = matrixTransform.multiply(matrixScale);


            }
            else
            {
                matrixTransform = new ZalraTro.matrix();
                matrixTransform.setRotateSpecial(myRotation);
            }

            matrix = new ZalraTro.matrix();
            matrix.setTranslate(myX, myY);

            return matrixTransform.multiply(matrix);
        }

        public static void initScalor()
        {
            // Puts both scalors back to their initial field value.
            myInchScalorX = 0.010869565217391304d;
            myInchScalorY = 0.010869565217391304d;
        }

        public static double calcX(string v)
        {
            //check if it is inch
            if (v.Length < 2)
            {// 1 character
                return BELNONORConverter.ToDouble(v);
            }

            if (v.EndsWith("in"))
            {

                return BELNONORConverter.ToDouble(v) / myInchScalorY;
            }

            return BELNONORConverter.ToDouble(v);
        }

        public static double calcY(string v)
        {
            //check if it is inch
            if (v.Length < 2)
            {// 1 character 
                return BELNONORConverter.ToDouble(v);
            }

            if (v.EndsWith("in"))
                return BELNONORConverter.ToDouble(v) / myInchScalorY;

            return BELNONORConverter.ToDouble(v);
        }

        //Inkscape SVG example
        //<g
        //     
        //     inkscape:label="Pin-138"
        //     style="display:inline"
        //     transform="matrix(1.971037,0,0,1.971037,-1820.327,-1131.5918)"
        //     id="g5243">
        //    <circle
        //       r="3.5916281"
        //       cy="1911.3889"
        //       cx="2047.3245"
        //       style="display:inline;fill:#999999;fill-opacity:1;stroke:none"
        //       id="circle5229" />
        //    <path
        //       id="path5203"
        //     
        //       d="m 2045.0079,1932.8195 c 0.2794,-5.6349 5.3725,-6.2788 6.5336,-7.7769 1.8258,-2.3552 2.9772,-6.9679 -1.0478,-9.4709 -2.9792,-1.8574 0.5203,2.4984 -1.2176,5.3544 -1.6617,2.7312 -6.7565,2.2066 -7.4828,9.9934 z"
        //       style="fill:#999999;fill-rule:evenodd;stroke-width:1px;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1" />
        //  </g></svg>

        //Non-Inkscape SVG example
        //<g>
        //    <g id="PinOnBoard10">
        //	    <path fill="#999999" d="M12.5,236.5c2.8,3.5,4.4,6.8,6,9.2c2,3,4.1,6.3,7,8.6c0.2,0.2,0.4,0.3,0.3,0.8
        //		    c-0.1,0.3-0.7,0.6-1.4,1.1c-0.5,0.4-1,1.1-1.6,1.9c-0.5,0.7-1.1,1.4-1.8,2.1c-1.6,1.5-2.6,2.1-3.3,0.3
        //		    c-0.5-1-0.9-1.9-1.3-2.8c-1.6-3.3-3.7-4.7-6.3-7.5c-5-5-7.4-8.4-8.9-13s1.1-9.5,2.8-14.5c0.1-0.1,0.4,0,0.8,0.6
        //		    C6.2,234.8,9.4,234.4,12.5,236.5z"/>
        //	    <circle fill="#999999" cx="6.5" cy="227" r="2.2"/>
        //     </g>
        //</g>

        //******************************************************************

        public static void appendPins(IopenBELNONORXmlNode component)
        {
            IopenBELNONORXmlNode pin = null;
            IopenBELNONORXmlNode elem = null;

            foreach (IopenBELNONORXmlNode pin_loopVariable in component.SelectNodes("g"))
            {
                pin = pin_loopVariable;
                if (isPin(pin))
                {
                    // A circle's centre (cx, cy) gives the pin location; without a circle, a
                    // line's start (x1, y1) is used, and a group with neither adds nothing.
                    elem = pin.SelectSingleNode("circle");
                    if (elem != null)
                    {
                        // The pin goes onto the component itself, not into the group, e.g. the
                        // Inkscape example's circle gives x 2047.3245, y 1911.3889 and pin 138.
                        component.AppendChild(createSVGPin(component.OwnerDocument, BELNONORConverter.ToDouble(elem.Attributes.GetNamedItem("cx").Value), BELNONORConverter.ToDouble(elem.Attributes.GetNamedItem("cy").Value), getPinNumber(pin)));
                    }
                    else
                    {
                        elem = pin.SelectSingleNode("line");
                        if (elem != null)
                        {
                            component.AppendChild(createSVGPin(component.OwnerDocument, BELNONORConverter.ToDouble(elem.Attributes.GetNamedItem("x1").Value), BELNONORConverter.ToDouble(elem.Attributes.GetNamedItem("y1").Value), getPinNumber(pin)));
                        }
                    }
                }
            }
        }

        private static bool isPin(IopenBELNONORXmlNode pin)
        {
            // A group counts as a pin only when its id is longer than four characters and starts
            // with "Pin-": "Pin-138" passes, while "PinOnBoard10" from the non-Inkscape example
            // and a bare "Pin-" do not.
            if (pin == null)
            {
                return false;
            }
            else if (pin.Attributes.GetNamedItem("id") == null)
            {
                return false;
            }
            else if (pin.Attributes.GetNamedItem("id").Value.Length > 4)
            {
                return pin.Attributes.GetNamedItem("id").Value.StartsWith("Pin-");
            }
            else
            {
                return false;
            }
        }

        private static int getPinNumber(IopenBELNONORXmlNode pin)
        {
            // Drops the four-character "Pin-" prefix and truncates the converted number, e.g.
            // "Pin-138" gives 138.
            return (int)BELNONORConverter.ToDouble(pin.Attributes.GetNamedItem("id").Value.Substring(4));
        }

        public static IopenBELNONORXmlNode createSVGPin(IopenBELNONORXmlDocument xml, double x, double y, int pinID)
        {
            // The node is created but not attached, and appendPins appends it; Convert.ToString
            // formats the doubles with the current culture.
            IopenBELNONORXmlNode elem = xml.CreateNode("pin");
            elem.AppendAttribute("x", Convert.ToString(x));
            elem.AppendAttribute("y", Convert.ToString(y));
            elem.AppendAttribute("pin", Convert.ToString(pinID));
            return elem;
        }
    }

}
