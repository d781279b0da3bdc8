/*
 * Generates an on-disk tree of example projects, one for each device and sample pair whose
 * preconditions pass. run wipes and recreates the target folder, then for each pair stores the
 * pair in currentSample and currentDevice and calls genSample. Every path and copy helper reads
 * the pair from those fields. genSample copies the template workspace, project and breadboard
 * files, writes the generated assembly and runs the assembler. It counts the pair as passed only
 * if a .hex file appears, and any exception counts as a failure reported in the list box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace belnonor.componentImpl.PICMICROS
{
    public class SampleWizard
    {
        private const string TEMPLATE_DIR = @"C:\BELNONOR.NET\components\PICMICROS.NET\wizard\TEMPLATES\";
        private const string TARGET_DIR = @"C:\BELNONOR.NET\EG\4. PICMICRO\";
        /// <summary>
        /// Shared between run and the helpers; both must be set before genSample, since
        /// SampleDirectory and the copy methods build every path from them.
        /// </summary>
        private SampleGen currentSample;
        private DeviceSim currentDevice;

        public SampleWizard()
        {
        }

        /// <summary>
        /// Generation follows this order within each device; the VB Collection is only enumerated
        /// and counted here.
        /// </summary>
        public Collection getSamples()
        {
            Collection samples = new Collection();
            samples.Add(new Blink());
            samples.Add(new INT0());
            samples.Add(new ADC());
            samples.Add(new Timer0Counter());
            samples.Add(new CoreTests());
            samples.Add(new Timer0Clocked());
            samples.Add(new Timer0Interrupt());
            samples.Add(new Timer016Bit());
            samples.Add(new PriorityINT0T0());
            samples.Add(new UARTEcho());
            samples.Add(new EEPROMSample());

            return samples;
        }

        public Collection getDevices()
        {
            Collection devices = new Collection();
            devices.Add(new PIC12F675());
            devices.Add(new PIC12F629());
            devices.Add(new PIC12F683());
            devices.Add(new PIC16F84A());
            devices.Add(new PIC16F628A());
            devices.Add(new PIC16F877A());
            devices.Add(new PIC16F876A());
            devices.Add(new PIC18F252());
            devices.Add(new PIC18F452());
            devices.Add(new PIC18F2620());
            devices.Add(new PIC18F4620());
            devices.Add(new PIC18F26K22());
            devices.Add(new PIC18F46K22());
            return devices;
        }

        /// <summary>
        /// Recurses depth-first so subdirectories are emptied before their parent. Every delete
        /// failure is swallowed, so a locked file leaves its directory in place and the walk simply
        /// continues.
        /// </summary>
        private void deleteAll(string samplesDirectory)
        {
            // delete directories
            foreach (string subDirectory in Directory.GetDirectories(samplesDirectory))
            {
                deleteAll(subDirectory);
            }
            foreach (string file in Directory.GetFiles(samplesDirectory))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                }
            }
            try
            {
                Directory.Delete(samplesDirectory);
            }
            catch (Exception)
            {
            }
        }

        public void run(ListBox lstLog, ProgressBar pass, ProgressBar fail)
        {
            Collection samples = getSamples();
            Collection devices = getDevices();
            // With 11 samples and 13 devices the maximum is 143. Pairs skipped by preConditions
            // advance neither bar, so pass plus fail can end below it.
            pass.Maximum = checked(samples.Count * devices.Count);
            fail.Maximum = pass.Maximum;
            fail.Value = 0;
            pass.Value = 0;
            // Clearing old output matters because createSourceFile uses FileMode.CreateNew and
            // File.Copy does not overwrite. Leftover files would make those pairs fail.
            if (Directory.Exists(TARGET_DIR))
            {
                deleteAll(TARGET_DIR);
            }
            Directory.CreateDirectory(TARGET_DIR);
            File.WriteAllText(TARGET_DIR + "ICON.txt", "MICROCHIP-CLOSED\r\n");
            lstLog.Items.Clear();

            string launchUPHeader = "\t<NODE name=\"PICMICRO\" icon=\"PIC\" >\r\n";
            string launcher = launchUPHeader;

            string examples = "\t<EXAMPLES>\r\n";
            foreach (DeviceSim device in devices)
            {
                string deviceName = device.DeviceName;

                launcher += "\t\t<NODE name=\"PIC" + deviceName + "\" icon=\"PIC\" launch=\"PIC" + deviceName + "/EXAMPLE\" />\r\n";

                string deviceHeader = "\t\t<PIC" + deviceName + ">\r\n";
                string deviceExamples = deviceHeader;
                foreach (SampleGen sample in samples)
                {
                    // Only @device and @eg are replaced below; the description attribute keeps its
                    // literal text.
                    string node = "\t\t\t<EXAMPLE name=\"@eg\"  description=\"description\" icon=\"BELNONOR\" launch=\"EG/PIC/@device/@eg/@eg.VSM\" />";
                    currentSample = sample;
                    currentDevice = device;
                    if (sample.preConditions(device))
                    {
                        node = node.Replace("@device", deviceName);
                        node = node.Replace("@eg", sample.SampleName());
                        deviceExamples += node + "\r\n";
                        if (genSample())
                        {
                            pass.Value = checked(pass.Value + 1);
                        }
                        else
                        {
                            fail.Value = checked(fail.Value + 1);
                            lstLog.Items.Add("Failed -- " + device.DeviceName + " " + sample.SampleName());
                        }
                    }
                }
                deviceExamples += "\t\t</PIC" + deviceName + ">\r\n";
                examples += deviceExamples;
            }
            examples += "\t</EXAMPLES>";
            launcher += "\t</NODE>\r\n";
        }

        private string SampleDirectory()
        {
            // Groups devices by the first three characters of their name. If DeviceName is
            // "18F452" and the sample is "BLINK", the result is TARGET_DIR +
            // "PIC18F\18F452\BLINK\". This runs several times per pair; CreateDirectory on an
            // existing folder does nothing, and the ICON.txt files are simply rewritten.
            string dir = TARGET_DIR + "PIC" + currentDevice.DeviceName.Substring(0, 3);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(dir + "\\ICON.txt", "MICROCHIP-CLOSED\r\n");
            }

            if (!Directory.Exists(dir + "\\" + currentDevice.DeviceName))
            {
                Directory.CreateDirectory(dir + "\\" + currentDevice.DeviceName);
                File.WriteAllText(dir + "\\" + currentDevice.DeviceName + "\\ICON.txt", "MICROCHIP-CLOSED\r\n");
            }

            string dir2 = dir + "\\" + currentDevice.DeviceName + "\\" + currentSample.SampleName() + "\\";
            Directory.CreateDirectory(dir2);
            File.WriteAllText(dir2 + "\\ICON.txt", "MICROCHIP\r\n");
            return dir2;
        }

        private string SampleFilename()
        {
            return SampleDirectory() + currentSample.SampleName() + ".asm";
        }

        private string createSourceFile(byte[] src)
        {
            // CreateNew throws if the .asm already exists, which genSample turns into a failure.
            FileStream file = new FileStream(SampleFilename(), FileMode.CreateNew);

            file.Write(src, 0, src.Length);
            file.Close();
            return SampleFilename();
        }

        private void CopyWorkspace()
        {
            string Source = "BELNONOR_NET_" + currentDevice.DeviceName + ".MCW";
            string fSourceName = TEMPLATE_DIR + Source;
            string fTargetName = SampleDirectory() + Source;
            File.Copy(fSourceName, fTargetName);
        }

        private void CopyProject()
        {
            const string TEMPLATE_DIR_LOCAL = TEMPLATE_DIR;

            string s = File.ReadAllText(TEMPLATE_DIR_LOCAL + "BELNONOR_NET_PROJECT.mcp");
            s = s.Replace("@SAMPLE", currentSample.SampleName());
            // Opened in append mode, so an existing project file would be extended rather than
            // replaced.
            StreamWriter w = new StreamWriter(SampleDirectory() + "BELNONOR_NET_PROJECT.mcp", true);
            w.Write(s);
            w.Close();
        }

        private void CopyBreadboard()
        {
            string From = TEMPLATE_DIR + currentSample.SampleName() + "\\";
            string To = SampleDirectory();
            File.Copy(From + currentSample.SampleName() + ".SIM", To + currentSample.SampleName() + ".SIM");
            File.Copy(From + currentSample.SampleName() + ".VSM", To + currentSample.SampleName() + ".VSM");
            // These two copies are optional: a missing file throws and is ignored, but if the
            // first copy fails the second is never attempted.
            try
            {
                File.Copy(From + "Microchip0.MCH", To + "Microchip0.MCH");
                File.Copy(From + "Source0.SRC", To + "Source0.SRC");
            }
            catch (Exception)
            {
            }

            // The breadboard template comes from a subfolder named after the device package's
            // footprint. Its @DEVICE marker is replaced by the device's type name with this
            // namespace prefix removed.
            From = From + currentDevice.DevicePackage.FootprintName + "\\";
            string s = File.ReadAllText(From + "Breadboard0.belnonor");

            string cls = currentDevice.GetType().ToString().Replace("belnonor.componentImpl.PICMICROS.", "");
            s = s.Replace("@DEVICE", cls);
            StreamWriter w = new StreamWriter(To + "Breadboard0.belnonor", true);
            w.Write(s);
            w.Close();
        }

        private bool genSample()
        {
            try
            {
                CopyWorkspace();

                CopyProject();
                CopyBreadboard();
                string sampleSrcFile = createSourceFile(currentSample.generateSample(currentDevice));

                // Interaction.Shell with Wait true and timeout -1 blocks until the assembler
                // exits, so the check below sees its final output. Success is judged solely by a
                // .hex file next to the source.
                string s = "\"C:\\Program Files (x86)\\Microchip\\MPASM Suite\\MPASMWIN.exe\" /q /p" + currentDevice.DeviceName + " \"" + sampleSrcFile + "\"";
                Interaction.Shell(s, AppWinStyle.NormalFocus, true, -1);
                return File.Exists(sampleSrcFile.Replace(".asm", ".hex"));
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
