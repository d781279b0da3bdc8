using System;
using System.IO;
using System.Globalization;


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
                   public class FunctionFromFile : OpenBELNONORComponent
                   {
                       protected IOpenBELNONORVoltage[] myOutputs;
                       private IopenBELNONORProperty ptyResolution;
                       private IopenBELNONORProperty ptyFile;


                       // PinBlock ---------------------------
                       private int bits;
                    /// <summary>
                    /// voltageLines holds the whole file. index is the line last loaded as
                    /// nextVoltage, whose element 0 is its time. timeNextChange is the time at
                    /// which that line is applied, measured on the clock kept by totalElapsedTime.
                    /// </summary>
                    private String[] voltageLines;
                    private int index;
                    private bool isWired;
                    private double[] nextVoltage;
                    private double totalElapsedTime;
                    private double timeNextChange;
          
                    public override void initSVGRenderer() {
                        if (ptyResolution == null) {
                            return;
                        }
                        int n = Convert.ToInt32(ptyResolution.Value);
                        PassiveChip chip = new PassiveChip();
                        chip.beginSVG("File Function", 2, n + 1, 6, 10, n + 1, 4);
                        for (int i = 1;i <= n;i++) {
                            chip.addPin("D" + BELNONORConverter.ToString(i), 1, i, i);
                        }
                        chip.SubmitSVG(this.SVG);
                    }
                       /// <summary>
                       /// Outputs change only in step.
                       /// </summary>
                       public override void sweepPins(double elapsedTime)        {
                       }
                       /// <summary>
                       /// Splits a line on commas and parses each field with the invariant culture,
                       /// so the decimal mark is always '.'; "0.5,1,2.5" gives 0.5, 1 and 2.5. A
                       /// blank or non-numeric field makes Double.Parse throw.
                       /// </summary>
                       double[] getVoltages(String l) {
                           String[] voltages = l.Split(new Char[] { ',' });
                           int number = voltages.Length;
                           double[] d = new double[number];
                           for (int i = 0; i <= (number - 1); i++) {
                               d[i] = Double.Parse(voltages[i], CultureInfo.InvariantCulture);
                           }
                           return d;
                       }


                       public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)        {
                           // Cleared first so that step stays idle unless every check below
                           // passes; a missing file also leaves it false, without a warning.
                           isWired = false;
                           for (int i = 1;i <= PinCount;i++) {
                               if (!portInterface.isAWiredPin(i)) {
                                   return;
                               }
                           }
                           String filename = ptyFile.Value;
                           if (PlatformToolkit.FileExists(filename)) {
                               voltageLines = PlatformToolkit.FileReadAllLines(filename);
                               if (voltageLines.Length < 2) {
                                   errors.addWarning("FunctionFromFile Must be more than 1 data line");
                                   return;
                               }
                               double[] d = getVoltages(voltageLines[0]);
                               if (d.Length != (PinCount+1)) {
                                   errors.addWarning("Function From File Mismatch Channel Count to File Content");
                   return;
                               }
                               isWired = true;
                               // Sized PinCount+1 so that channel i uses index i, matching column
                               // i of each line; index 0 is unused.
                               myOutputs = new IOpenBELNONORVoltage[PinCount+1];
                               for (int i = 1;i <= PinCount; i++) {
                                   myOutputs[i] = portInterface.getPin(i);
                   myOutputs[i].RegisterAsVoltageSource(this, d[i]);
                               }
                               index = 1;
                               nextVoltage = getVoltages(voltageLines[index]);
                               timeNextChange = nextVoltage[0];
                               // As in step, reaching the last line restarts playback at line 0.
                               if (index == (voltageLines.Length-1)) {
                                   index = 0;
                                   nextVoltage = getVoltages(voltageLines[index]);
                               }
                   }

                       }

                       public override double step(double timeStep, IopenBELNONORStepInfo info)        {
                    if (!isWired) {
                        info.notifyNeverChanges();
                        return 0.0;
                    }
                    totalElapsedTime += timeStep;
                    if (totalElapsedTime >= timeNextChange) {
                        for (int i = 1;i <= PinCount;i++) {
                            myOutputs[i].Voltage = nextVoltage[i];
                        }
                        index++;
                        double[] nv = getVoltages(voltageLines[index]);
                        double extra = nv[0] - nextVoltage[0];
                        if (index == (voltageLines.Length-1)) {
                            index = 0;
                            nv = getVoltages(voltageLines[index]);
                        }
                        nextVoltage = nv;
                        timeNextChange = timeNextChange + extra;
                    }
                    // Returns the time left until the next change.
                    return (timeNextChange - totalElapsedTime);
                       }
                       // PropertyBlock ----------

                       public override void propertyChanged() {
                           try {
                               // bits starts at 0, so the first call redraws; after that, a redraw
                               // happens only when the channel count differs, and non-numeric text
                               // is ignored.
                               int n = Convert.ToInt32(ptyResolution.Value);
                               if (bits != n) {
                                   bits = n;
                                   initSVGRenderer();
                               }
                           } catch (Exception e) {
                           }
                       }

                       public override void initialise() {

                           ptyResolution = Properties.createProperty("Channels");
                           ptyResolution.Description = "Sets the number of output channels ";
                           ptyResolution.Options.AddItem("1");
                           ptyResolution.Options.AddItem("2");
                           ptyResolution.Options.AddItem("4");
                           ptyResolution.Options.AddItem("8");
                           ptyResolution.Options.AddItem("10");
                           ptyResolution.Options.AddItem("12");

                           // With the default of 8 channels, each file line needs 9 fields.
                           ptyResolution.Value = "8";
                           Properties.add(ptyResolution);

                           ptyFile = Properties.createProperty("File");
                           ptyFile.Description = "File of voltage stimulus";
                           ptyFile.setCustomEditor("FileBrowser", "Comma Seperated File| *.CSV");
                           Properties.add(ptyFile);
                }

                       public override int PinCount {
                           get {
                               // All pins are outputs, one per channel.
                               return (BELNONORConverter.ToInt32(ptyResolution.Value));
                           }
                       }
                   }
               }
