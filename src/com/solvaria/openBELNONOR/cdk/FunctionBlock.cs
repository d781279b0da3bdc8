/*
 * Drives one output voltage from an expression over a chosen number of inputs. The Inputs property
 * sets N, PinCount is N+1, and the last pin is the output. initSVGRenderer draws a chip using pin
 * names from the netlist property. wirePins registers the pins once every one is wired and then
 * builds the Evaluator from the Expression text, which sweepPins and step both use to set the
 * output. propertyChanged redraws when the input count, name or netlist text changes.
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

namespace com.solvaria.openBELNONOR.cdk {
           [System.Runtime.InteropServices.ComVisible(true)]
                   public class FunctionBlock : OpenBELNONORComponent
                   {
                       protected IOpenBELNONORVoltage[] myInputs;
                       protected IOpenBELNONORVoltage myOutput;
                       private IopenBELNONORProperty ptyResolution;

                       private IopenBELNONORProperty ptyExpression;
                       private IopenBELNONORProperty ptyName;
                       protected Evaluator evaluator;
                       private int inputPins;
                       private String name;
                       private String nets;

                       // PinBlock ---------------------------
          
        private String[] createNames()
        {
            // Index 0 is unused, and entries 1 to PinCount start as I1, I2 and so on. Netlist
            // names override at most PinCount-1 of them, so the last (output) slot keeps its
            // default: PinCount 3 with nets "A,B,C" gives A, B, I3.
            String[] names = new String[PinCount + 1];
            for (int i = 1; i <= PinCount; i++) {
                            names[i] = "I" + BELNONORConverter.ToString(i);
                        }

                        if (!String.IsNullOrEmpty(nets)) {
                            String[] nodenames = nets.Split(new Char[] { ',' });
                            int overrideCount = Math.Min(PinCount-1, nodenames.Length);
                            for (int i = 1; i <= overrideCount; i++) {
                                names[i] = nodenames[i - 1];
                            }

                        }
                        return names;
                    }
                    public override void initSVGRenderer() {
                      
                        // ptyResolution is null until initialise has run, so no drawing is made
                        // before then.
                        if (ptyResolution == null) {
                            return;
                        }
                        try {
                            name = ptyName.Value;
                            inputPins = Convert.ToInt32(ptyResolution.Value);
                            nets = Properties.getNamedProperty("netlist").Value;
                        } catch (Exception) { inputPins = 1; name = "Error name or pin number"; }
                        com.solvaria.svg.utils.PassiveChip chip = new com.solvaria.svg.utils.PassiveChip();
                        chip.beginSVG(ptyName.Value, 2, inputPins + 1, 6, 10, inputPins + 1, 5);
                        String[] names = createNames();
                        for (int i = 1;i <= inputPins;i++) {
                            chip.addPin(names[i], 2, i, i);
                        }
                // The output "O" is added after the N inputs, matching wirePins, which takes pin
                // PinCount as the output.
                chip.addPin("O", 1, 1, inputPins + 1);
                chip.addImage("function.png", 16, 16);

                        chip.SubmitSVG(this.SVG);
       
               }
                       public override void sweepPins(double elapsedTime) {

                           // Nothing is driven until wirePins has found every pin wired.
                           if (myOutput != null) {
                               myOutput.Voltage = evaluator.evaluate(elapsedTime);
                           }
               
                       }
                       public override double step(double timeStep, IopenBELNONORStepInfo info) {
                           if (myOutput != null) {
                               // Evaluated with the step size here, whereas sweepPins passes its
                               // elapsed time.
                               myOutput.Voltage = evaluator.evaluate(timeStep);
                           }
                           info.notifyNeverChanges();
                           return 0.0;
                       }
                       public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)        {

                           // Any unwired pin stops wiring here without a warning, leaving no
                           // output pin and no evaluator.
                           for (int i = 1; i <= PinCount; i++) {
                               if (!portInterface.isAWiredPin(i)) {
                                   return;
                               }
                           }

                           myOutput = portInterface.getPin(PinCount);
                           myOutput.RegisterAsVoltageSource(this, 0);
                           // Sized PinCount so that input i sits at index i; index 0 stays unused.
                           myInputs = new IOpenBELNONORVoltage[PinCount];

                           for (int i = 1; i <= ((PinCount)-1); i++) {
                               myInputs[i] = portInterface.getPin(i);
                               myInputs[i].RegisterAsVoltageSink(this);
                           }
               // Static analysis ends after pin registration, before an Evaluator is built.
               if (errors.IsStaticAnalysis)
               {
                   return;
               }

                           evaluator = new Evaluator(null, ptyExpression.Value);
                           evaluator.wirePins(portInterface, errors, this, null, null);
                       }

                       // PropertyBlock ----------

                       public override void propertyChanged() {
                           try {
                               // name, inputPins and nets hold the values from the last draw, so a
                               // redraw happens only when one of them differs. Parse errors are
                               // swallowed, and the old drawing stays.
                               if (((ptyResolution != null) && ((inputPins != Convert.ToInt32(ptyResolution.Value)) | (name != ptyName.Value) | (nets != Properties.getNamedProperty("netlist").Value)))) {
                                   initSVGRenderer();
                                   if (ptyExpression != null) {
                                       // The expression editor receives the input count as its
                                       // parameter.
                                       ptyExpression.setCustomEditor("Expression", inputPins.ToString());
                                   }
                               }
                           } catch (Exception e) {
                           }
                       }

                       public override void initialise() {

                           ptyName = Properties.createProperty("Name");
                           ptyName.Value = "Function Block";
                           Properties.add(ptyName);

                           ptyResolution = Properties.createProperty("Inputs");
                           ptyResolution.Description = "Sets the number of inputs to the Function Block ";
                           ptyResolution.Options.AddItem("1");
                           ptyResolution.Options.AddItem("2");
                           ptyResolution.Options.AddItem("4");
                           ptyResolution.Options.AddItem("8");
                           ptyResolution.Options.AddItem("10");
                           ptyResolution.Options.AddItem("12");

                           // The default of one input gives PinCount 2.
                           ptyResolution.Value = "1";
                           Properties.add(ptyResolution);

                           ptyExpression = Properties.createProperty("Expression");
                           ptyExpression.setCustomEditor("Expression", "");

                           Properties.add(ptyExpression);


                       }

                       public override int PinCount {
                           get {
                               
                               // One pin per input plus the output, so Inputs "4" gives 5.
                               return (BELNONORConverter.ToInt32(ptyResolution.Value)+1);
                           }
                       }
                   }
               }
