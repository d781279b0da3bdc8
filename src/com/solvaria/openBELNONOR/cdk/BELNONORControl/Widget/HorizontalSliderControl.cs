/*
 * Draws a horizontal slider as a track with a thumb bar, sized from the Width and Height
 * properties. initialise creates Name, Width and Height and sets the initialised flag, which
 * propertyChanged needs before it acts. A change to either size rebuilds the whole drawing through
 * initSVGRenderer from the cached w_ and h_ strings.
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
                   public class HorizontalSliderControl : OpenBELNONORComponent
                   {
                       protected IopenBELNONORXmlNode myPinout;
                       protected IopenBELNONORProperty ptyName;
                       protected IopenBELNONORProperty ptyWidth;
                       protected IopenBELNONORProperty ptyHeight;
                private String name_ = "";
                       /// <summary>
                       /// The cached size matches the property defaults of "112" and "28", so no
                       /// redraw happens until one of them changes.
                       /// </summary>
                       private String w_ = "112";
                       private String h_ = "28";
                       private bool initialised = false;

                       private ZalraTro.DrawParameter param;

                       /// <summary>
                       /// Replaces the active graphic with a new group: a track rectangle covering
                       /// w_ by h_, and a full-height bar 10 units wide starting at half the width.
                       /// The bar's position uses integer division, so a width of 112 puts it at x
                       /// 56 and a width of 7 puts it at x 3.
                       /// </summary>
                       public override void initSVGRenderer() {
                           IopenVBBSVG p = this.SVG;
                           myPinout = p.createGroup();
                           myPinout.AppendChild(p.createRectangle(0, 0, Convert.ToInt32(w_), Convert.ToInt32(h_), "rgb(128,128,128)", "rgb(192,192,192)"));
                           myPinout.AppendChild(p.createRectangle(Convert.ToInt32(w_)/2, 0, 10, Convert.ToInt32(h_), "black", "black"));
                           p.SetActiveGraphic(myPinout);
                    }

                       public override void propertyChanged() {

                           if (!initialised) { return; }
                           // If either size differs, both are cached; empty values are stored but
                           // not drawn, so the previous slider stays visible.
                           if ((w_ != ptyWidth.Value) | (h_ != ptyHeight.Value)) {
                               w_ = ptyWidth.Value;
                               h_ = ptyHeight.Value;
                               if (!String.IsNullOrEmpty(w_) & !String.IsNullOrEmpty(h_)) {
                      initSVGRenderer();
                  }
                           }
                       }

                       public override void initialise() {
                           initialised = true;
                           ptyName = Properties.createProperty("Name");
                           ptyName.Description = "The Name of the Slider property";
                           Properties.add(ptyName); ;


                           ptyWidth = Properties.createProperty("Width");
                           ptyWidth.Description = "The width of the slider control";
                           ptyWidth.Value = "112";
                           Properties.add(ptyWidth);

                           ptyHeight = Properties.createProperty("Height");
                           ptyHeight.Description = "The height of the slider control";
                           ptyHeight.Value = "28";
                           Properties.add(ptyHeight);


                       }
                   }
               }
