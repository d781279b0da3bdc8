/*
 * Draws a resizable button outline and exposes its settings as properties. initialise creates the
 * Name, Frame, Width, Height and Key properties and sets the initialised flag, and propertyChanged
 * does nothing before that. After that, each property change compares Width and Height with the
 * cached w_ and h_ strings. When either differs, initSVGRenderer rebuilds the drawing.
 */
using System;


using com.solvaria.svg;
using com.solvaria.svg.utils;
using com.solvaria.openBELNONOR.common;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.sim.components.uVM.aptImpls;
using com.solvaria.sim.components.uVM;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using System.Reflection.Emit;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
           [System.Runtime.InteropServices.ComVisible(true)]
           public class ButtonControl : OpenBELNONORComponent
                   {
                       protected IopenBELNONORXmlNode myPinout;
                       protected IopenBELNONORProperty ptyName;
                       protected IopenBELNONORProperty ptyWidth;
                       protected IopenBELNONORProperty ptyFrame;
                       protected IopenBELNONORProperty ptyHeight;
                       protected IopenBELNONORProperty ptyKey;
                private String name_ = "";
                       /// <summary>
                       /// The cached size is kept as text and starts at "112", the same default the
                       /// Width and Height properties get, so the first change check after
                       /// initialise finds no difference.
                       /// </summary>
                       private String w_ = "112";
                       private String h_ = "112";
                       private bool initialised = false;

                       private ZalraTro.DrawParameter param;

                       /// <summary>
                       /// Builds a fresh group holding one rectangle of w_ by h_ and makes it the
                       /// active graphic, replacing whatever was drawn before. Both cached values
                       /// must be integer text, because Convert.ToInt32 throws on anything else.
                       /// </summary>
                       public override void initSVGRenderer() {
                           IopenVBBSVG p = this.SVG;
                           myPinout = p.createGroup();
                           myPinout.AppendChild(p.createRectangle(0, 0, Convert.ToInt32(w_), Convert.ToInt32(h_), "red", "none"));
                           p.SetActiveGraphic(myPinout);
               }

                       public override void propertyChanged() {

                           if (!initialised) { return; }
                           // When either value changes, both cached values are updated together;
                           // setting Width to "150" with Height unchanged gives a 150 by 112
                           // rectangle.
                           if ((w_ != ptyWidth.Value) | (h_ != ptyHeight.Value)) {
                               w_ = ptyWidth.Value;
                               h_ = ptyHeight.Value;
                               // An empty width or height is cached but not drawn, so the old
                               // rectangle stays until both have values.
                               if (!String.IsNullOrEmpty(w_) & !String.IsNullOrEmpty(h_)) {
                      initSVGRenderer();
                  }
                           }
                       }

                       public override void initialise() {
                           // propertyChanged returns at once until this flag is set.
                           initialised = true;
                           ptyName = Properties.createProperty("Name");
                           ptyName.Description = "The Name of the Button property";
                           Properties.add(ptyName); ;

                           ptyFrame = Properties.createProperty("Frame");
                           ptyFrame.Description = "The Frame to control (Frame) ";
                           Properties.add(ptyFrame);

                           ptyWidth = Properties.createProperty("Width");
                           ptyWidth.Description = "The width of the slider control";
                           ptyWidth.Value = "112";
                           Properties.add(ptyWidth);

                           ptyHeight = Properties.createProperty("Height");
                           ptyHeight.Description = "The height of the slider control";
                           ptyHeight.Value = "112";
                           Properties.add(ptyHeight);

                           ptyKey = Properties.createProperty("Key");
                           ptyKey.Description = "Shortcut Key";
                           ptyKey.Value = "";
                           Properties.add(ptyKey);


                       }
                   }
               }
