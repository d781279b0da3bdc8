/*
 * Serves as the debugger side of a Java bytecode simulator: every instruction of every loaded
 * method is given a slot in one global PC space, and that space is mapped to and from Java source
 * lines and, through the source map, to the user's original source lines. Breakpoint flags are
 * kept per global PC. Stepping is driven by flags that go, step, stepOver and stepOut set and that
 * stepControl reads for each PC it is given, blocking while paused. Interpreted threads share a
 * queue of frames under a monitor on this object, rotated by RoundRobin and waited on in
 * ThreadControl. Machine state is rendered as XML for the host debugger.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using c;
using com.lornedex.apt;
using com.solvaria.interfaces;
using g;
namespace v
{

	/// <summary>
	/// Implements both the source-mapping and the debuggee interfaces. Most RAM, EEPROM and trace
	/// members are empty or return fixed values, so the real work is in the PC mapping, stepping,
	/// breakpoints and thread queue.
	/// </summary>
	[ComVisible(true)]
	public class MicroJVMDebugger : IDebugSourceInfoProvider, IDebugee
	{

		/// <summary>
		/// Call nesting relative to where a step over or step out began; callingInto raises it and
		/// returningFrom lowers it, but only while steppingOver is set.
		/// </summary>
		private int callDepth = 0;

		/// <summary>
		/// While set, stepControl passes over instructions until callDepth is at most 0 and a new
		/// mapped source line is reached.
		/// </summary>
		private bool steppingOver = false;

		/// <summary>
		/// Requests a pause at the next instruction whose mapped Java line differs from
		/// currentSourceLine.
		/// </summary>
		private bool stepInto = false;

		internal ConstantPoolGen cgen;

		private bool paused = false; // Indicates that the simulator was paused

		public bool running = true; // Indicates whether the simulator is running

		private bool isReset = false; // True if the simulator just received a reset()

		public bool simRunning = true; // Indicates whether the simulator should keep running

		internal IDebugController masterController;
		internal IDebugger debugger;
		/// <summary>
		/// Indexed by Java source line, sized to the largest line plus one. Entries default to 0,
		/// which PCFromSource's callers take as "no code". When several instructions share a line,
		/// the last one visited wins.
		/// </summary>
		internal int[] lookupGPCFromJavaSourceLine;
		/// <summary>
		/// Indexed by global PC; -1 marks an instruction with no line, including the extra slot
		/// added in computeMethodPartitions.
		/// </summary>
		internal int[] lookupJavaSourceLineFomGPC;
		/// <summary>
		/// One flag per global PC; cleared wholesale by RequestBreakpoints and by
		/// clearBreakpoint(-1).
		/// </summary>
		internal bool[] breakPointsGPC;
		/// <summary>
		/// Start global PC of each method with code, indexed by the counter used in
		/// createVirtualPCMap; sized for all methods, so trailing slots may be unused.
		/// </summary>
		internal int[] methodPartition;
		/// <summary>
		/// Maps a method to its index into methodPartition; a method without code shares the index
		/// of the next method that has code.
		/// </summary>
		internal Dictionary<Method, int> methodPartionLookup;
		internal int currentSourceLine;
		internal InstructionHandle[] instructions;
		internal string[] originalSourceCode;
		internal JavaClass[] jClasses;


		internal ISourceMap sourceMap;

		internal string ptySourceProjectName;

		internal int globalPC;

		// For implementing static methods out in Java JVM land
		private Dictionary<string, Method> staticMethods;

		// JVM Type To SolvaRia Type mapping
		internal static Dictionary<string, string> lookupSignature;

		private static int uniqueObjectId;

		/// <summary>
		/// Seven slots indexed by cog id in GetCogInstance, so valid ids run from 0 to 6.
		/// </summary>
		private Frame[] _hardwareThreads;


		/// <summary>
		/// Frames of the threads that have been created (in play) and are not yet finished.
		/// </summary>
		private Queue<Frame> _threadFrames;

		/// <summary>
		/// Builds only the thread structures; the mapping tables stay null, so getGPCOffset returns
		/// 0 and PC lookups fail into their fallbacks.
		/// </summary>
		public MicroJVMDebugger()
		{
			_threadFrames = new Queue<Frame>();
			_hardwareThreads = new Frame[7];
		}

		/// <summary>
		/// The fields must be assigned before createVirtualPCMap, which reads jClasses and fills
		/// the tables that computeMethodPartitions allocates.
		/// </summary>
		public MicroJVMDebugger(JavaClass[] jClasses, string sourceProjectName, string javaSrc, string [] transformedSource, ISourceMap srcMap)
		{
			_threadFrames = new Queue<Frame>();
			_hardwareThreads = new Frame[7];

			this.ptySourceProjectName = sourceProjectName;
			this.originalSourceCode = transformedSource;
			this.jClasses = jClasses;
			this.sourceMap = srcMap;

			createVirtualPCMap();
			initialiseSignatureLookup();
		}
		private Frame currentFrame;

		public bool Disposed { get; set; }

		/// <summary>
		/// The table is static, so only the first instance built through the full constructor fills
		/// it. Descriptors not listed pass through getDebugXmlValue unchanged.
		/// </summary>
		private void initialiseSignatureLookup()
		{
			if (lookupSignature == null)
			{
				lookupSignature = new Dictionary<string, string>();
				lookupSignature["[[C"] = "char[][]";
				lookupSignature["[[I"] = "int[][]";
				lookupSignature["[[B"] = "byte[][]";
				lookupSignature["[[J"] = "long[][]";
				lookupSignature["[[F"] = "float[][]";
				lookupSignature["[[D"] = "double[][]";
				lookupSignature["[[Z"] = "boolean[][]";

				lookupSignature["[C"] = "char[]";
				lookupSignature["[I"] = "int[]";
				lookupSignature["[B"] = "byte[]";
				lookupSignature["[J"] = "long[]";
				lookupSignature["[F"] = "float[]";
				lookupSignature["[D"] = "double[]";
				lookupSignature["[Z"] = "boolean[]";

				lookupSignature["[Ljava/lang/String;"] = "String[]";
				lookupSignature["[[Ljava/lang/String;"] = "String[][]";
			}
		}


		public void registerRamListener(int address, IDebugRamListener listener)
		{
			// not supported
		}


		/// <summary>
		/// Cancels any step over in progress and reports whether the simulator should keep running.
		/// </summary>
		public virtual bool loopCheck()
		{
			steppingOver = false;
			return simRunning;

		}

		/// <summary>
		/// Assigns each instruction the global PC "method start plus instruction index", an index
		/// and not a byte offset. Example: if the first code method has 4 instructions, the third
		/// instruction of the second is PC 4 + 2 = 6. Source lines come from the line number table
		/// using the byte position.
		/// </summary>
		private void createVirtualPCMap()
		{
			computeMethodPartitions();

			int methodCount = 0;

			// First static methods must be stored to the allocated bytecode
			staticMethods = new Dictionary<string, Method>();
			for (int cl = 0; cl < jClasses.Length; cl++)
			{
				JavaClass clz = jClasses[cl];
				Method[] methods = clz.Methods;
				for (int m = 0, k = methods.Length; m < k; m++)
				{
					Method method = methods[m];
					if (method.isStatic())
					{
						// Key format must match the one built in getStaticMethod.
						staticMethods.Add(clz.ClassName + "." + method.Name + "." + method.Signature, method);
					}
					string sanitisedName = method.Name;

					if (method.Code != null)
					{
						LineNumberTable lnt = method.Code.LineNumberTable;
						InstructionList instructionList = new InstructionList(method.Code.getCode());
						InstructionHandle[] handles = instructionList.InstructionHandles;

						for (int q = 0, r = handles.Length; q < r; q++)
						{
							InstructionHandle j = handles[q];
							int position = j.getPosition();
							// methodCount advances only for methods with code, exactly as in
							// computeMethodPartitions, so both walks agree on each method's slot.
							int actualPC = methodPartition[methodCount] + q;

							try
							{
								if (lnt != null)
								{
									int javaSrc = lnt.getSourceLine(position);
									lookupGPCFromJavaSourceLine[javaSrc] = actualPC;
									lookupJavaSourceLineFomGPC[actualPC] = javaSrc;
								}

							}
							catch (Exception e)
							{
							}
						}

						methodCount++;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when no static method has that class, name and signature.
		/// </summary>
		public virtual Method getStaticMethod(string className, string methodName, string signature)
		{
			string key = className + "." + methodName + "." + signature;
			return staticMethods.ContainsKey(key) ? staticMethods[key] : null;
		}

		private int allMethodsCount()
		{
			int count = 0;
			if (jClasses == null)
			{
				return 0;
			}
			for (int cl = 0; cl < jClasses.Length; cl++)
			{
				JavaClass clz = jClasses[cl];
				Method[] methods = clz.Methods;
				count += methods.Length;
			}
			return count;
		}


		// Computes a lookup table for relative position of each method after it has been loaded into memory.
		private void computeMethodPartitions()
		{
			int maxSourceCodeline = 0;
			int totalInstructions = 0;
			// Compute how big the methods are
			methodPartition = new int[allMethodsCount()];
			methodPartionLookup = new Dictionary<Method, int>();
			int methodCount = 0;
			for (int j = 0; j < jClasses.Length; j++)
			{
				JavaClass jClass = jClasses[j];
				Method[] methods = jClass.Methods;
				for (int m = 0, k = methods.Length; m < k; m++)
				{
					methodPartition[methodCount] = totalInstructions;
					Method method = methods[m];
					methodPartionLookup.Add(method, methodCount);
					// Virtual address space of the actual address after it is loaded
					if (method.Code != null)
					{
						LineNumberTable lnt = method.Code.LineNumberTable;
						InstructionList instructionList = new InstructionList(method.Code.getCode());
						InstructionHandle[] handles = instructionList.InstructionHandles;
						InstructionHandle instruction = handles[handles.Length - 1];
						int position = instruction.getPosition();
						int totalOpcodes = handles.Length;
						int maxlinenumber = 0;
						if (lnt != null)
						{
								maxlinenumber = lnt.getMaxLineNumber();
							}
						// Tracks the largest line across all methods so the line-to-PC table can
						// be indexed by any line.
						maxSourceCodeline = Math.Max(maxSourceCodeline, maxlinenumber);
						totalInstructions += totalOpcodes;
						methodCount++;
					}
				}
			}
			// Extra slot for a non existent bytecode for line 0.
			totalInstructions = totalInstructions + 1;

			// Final lookup
			lookupGPCFromJavaSourceLine = new int[maxSourceCodeline + 1];
			lookupJavaSourceLineFomGPC = new int[totalInstructions];
			for (int q = 0; q < totalInstructions; q++)
			{
				lookupJavaSourceLineFomGPC[q] = -1;
			}

			breakPointsGPC = new bool[totalInstructions];
		}

		/// <summary>
		/// Every queued frame's topmost frame is written into a single THREAD element. Objects they
		/// reference are gathered in the shared heap builder, whose XML is read only after all
		/// frames so that it holds everything added.
		/// </summary>
		public virtual string getDebugXML()
		{
			HeapBuilder heap = new HeapBuilder();
			string threadsXml = "<THREADS>\r\n";

			lock (this)
			{
				threadsXml += "<THREAD>\r\n";

				int size = _threadFrames.Count;
				// Each frame is dequeued and then enqueued again, so after one full pass the order
				// is unchanged. The lock is the scheduler's, so no thread is rotated, added or
				// removed meanwhile.
				for (int j = 0; j < size; ++j)
				{
					Frame frame = _threadFrames.Dequeue();
					threadsXml += frame.getTopmostFrame().getFrameDebugXmlDoc(heap);
					_threadFrames.Enqueue(frame);
				}
				threadsXml += "</THREAD>\r\n";
			}

            threadsXml += "</THREADS>\r\n";

            string jvmDebugXml = "<DEBUG>\r\n" + heap.Xml + threadsXml + "</DEBUG>\r\n";


			return jvmDebugXml;
		}


		/// <summary>
		/// Chooses the element by the first character of the JVM signature; an empty signature
		/// throws. Only arrays go through the heap; other objects print their literal value. The
		/// array case needs lookupSignature, which stays null until a full constructor has run.
		/// </summary>
		public static string getDebugXmlValue(string name, string signature, object value_Renamed, HeapBuilder heap)
		{
			// Java primitive signatures:
			// C char
			// D double
			// F float
			// B byte
			// I int
			// J long
			// Z boolean

			switch (signature[0])
			{
				case 'B':
					return "<byte name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</byte>\r\n";
				case 'C':
					return "<char name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</char>\r\n";
				case 'D':
					return "<double name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</double>\r\n";
				case 'F':
					return "<float name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</float>\r\n";
				case 'I':
					return "<int name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</int>\r\n";
				case 'J':
					return "<long name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</long>\r\n";

				case 'L':
					bool isString = signature.Equals("Ljava/lang/String;");
					if (isString)
					{
						return "<String name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</String>\r\n";
					}
					return "<object name=\"" + name + "\" type=\"" + signature + "\">" + getLiteralValue(value_Renamed) + "</object>\r\n";
				case 'Z':
					return "<boolean name=\"" + name + "\" >" + getLiteralBoolean(value_Renamed) + "</boolean>\r\n";
				case '[':
					if (lookupSignature.ContainsKey(signature))
					{
						signature = lookupSignature[signature];
					}
					return "<array name=\"" + name + "\" type=\"" + signature + "\" >" + heap.addObject(value_Renamed) + "</array>\r\n";
				default:
					return "<unknown name=\"" + name + "\" >" + getLiteralValue(value_Renamed) + "</unknown>\r\n";
			}
		}



		/// <summary>
		/// Each element is registered through heap.addObject, and the element type is the given
		/// signature with "[]" appended.
		/// </summary>
		public static string typedArray2(int id, object[] array, HeapBuilder heap, string sig)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"" + sig + "[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<array type=\"" + sig + "\" index=\"" + Convert.ToString(k) + "\" >" + heap.addObject(array[k]) + "</array>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}



		/// <summary>
		/// Writes each char as its numeric code, e.g. 'A' becomes 65.
		/// </summary>
		public static string charArray(int id, char[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"char[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				int cast = (int)array[k]; // 16 bit
				arrayXml += "<char index=\"" + Convert.ToString(k) + "\" >" + cast + "</char>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		/// <summary>
		/// Writes only the outer length; no elements are emitted. The same holds for the other
		/// two-dimensional variants below.
		/// </summary>
		public static string intArray2(int[][] array)
		{
			string arrayXml = "<ARRAY type=\"int[][]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			arrayXml += "</ARRAY>";
			return arrayXml;
		}
		public static string longArray2(long[][] array)
		{
			string arrayXml = "<ARRAY type=\"long[][]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			arrayXml += "</ARRAY>";
			return arrayXml;
		}
		public static string floatArray2(float[][] array)
		{
			string arrayXml = "<ARRAY type=\"float[][]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			arrayXml += "</ARRAY>";
			return arrayXml;
		}
		public static string doubleArray2(double[][] array)
		{
			string arrayXml = "<ARRAY type=\"double[][]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			arrayXml += "</ARRAY>";
			return arrayXml;
		}
		public static string booleanArray2(bool[][] array)
		{
			string arrayXml = "<ARRAY type=\"boolean[][]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			arrayXml += "</ARRAY>";
			return arrayXml;
		}


		/// <summary>
		/// Values are signed, -128 to 127, matching Java's byte.
		/// </summary>
		public static string byteArray(int id, sbyte[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"byte[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<byte index=\"" + Convert.ToString(k) + "\" >" + array[k] + "</byte>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		public static string intArray(int id, int[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"int[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<int index=\"" + Convert.ToString(k) + "\" >" + array[k] + "</int>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}


		public static string longArray(int id, long[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"long[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<long index=\"" + Convert.ToString(k) + "\" >" + array[k] + "</long>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}


		public static string doubleArray(int id, double[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"double[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<double index=\"" + Convert.ToString(k) + "\" >" + array[k] + "</double>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		public static string floatArray(int id, float[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"float[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<float index=\"" + Convert.ToString(k) + "\" >" + array[k] + "</float>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		public static string booleanArray(int id, bool[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"boolean[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				// bool.ToString gives "True" or "False", capitalised, unlike getLiteralBoolean's
				// lowercase text.
				arrayXml += "<boolean index=\"" + Convert.ToString(k) + "\" >" + array[k].ToString() + "</boolean>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		/// <summary>
		/// Same as objectArray except that each element is tagged "array" instead of "OBJECT".
		/// </summary>
		public static string objectArray2(int id, object[] array, HeapBuilder heap)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"Object[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";

			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<array index=\"" + Convert.ToString(k) + "\" >" + heap.addObject(array[k]) + "</array>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		public static string objectArray(int id, object[] array, HeapBuilder heap)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"Object[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				arrayXml += "<OBJECT index=\"" + Convert.ToString(k) + "\" >" + heap.addObject(array[k]) + "</OBJECT>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		public static string stringArray(int id, string[] array)
		{
			string arrayXml = "<ARRAY id=\"" + Convert.ToString(id) + "\" type=\"String[]\" length=\"" + Convert.ToString(array.Length) + "\" >\r\n";
			for (int k = 0; k < array.Length; k++)
			{
				// A null element is concatenated as empty text.
				arrayXml += "<String index=\"" + Convert.ToString(k) + "\" >" + array[k] + "</String>\r\n";
			}
			arrayXml += "</ARRAY>";
			return arrayXml;
		}

		/// <summary>
		/// Returns the first entry that contains the name as a substring, or -1 when none does.
		/// </summary>
		private int getIndexFromSourceName(string sourceName)
		{
			for (int k = 0; k < originalSourceCode.Length; k++)
			{
				if (originalSourceCode[k].Contains(sourceName))
				{
					return k;
				}
			}
			return -1;
		}

		/// <summary>
		/// Original line goes through the source map to a Java line, then to a global PC. Any
		/// exception gives 0, the same value as a line with no code.
		/// </summary>
		public virtual int PCFromSource(string sourceName, int sourceLine)
		{
			try
			{
				int javaSourceLine = sourceMap.getJavaSourceLine(sourceLine, sourceName);
				return lookupGPCFromJavaSourceLine[javaSourceLine];

			}
			catch (Exception e)
			{
				return 0;
			}
		}

		/// <summary>
		/// A PC with no line passes -1 to the source map; any exception, including a PC out of
		/// range, gives 0.
		/// </summary>
		public virtual int SourceLineFromPC(int pc)
		{
			try
			{
				int javaSourceLine = lookupJavaSourceLineFomGPC[pc];
				return sourceMap.getOriginalSourceLineFromJavaSourceLine(javaSourceLine);

			}
			catch (Exception e)
			{
				return 0;
			}
		}

		public virtual string SourceFileFromPC(int pc)
		{
		  // With a single entry it is returned for any pc, without a lookup.
		  if (originalSourceCode.Length == 1)
		  {
			return originalSourceCode[0];
		  }
		  else
		  {
			int javaSourceLine = lookupJavaSourceLineFomGPC[pc];
			return sourceMap.getOriginalSourceFileFromJavaSourceLine(javaSourceLine);

		  }
		}

		// Implemented For IDebugee

		public virtual int getRAM(int address)
		{
			return 0;
		}

		public virtual void getRAM(int start, int len, byte[] readIntoMe)
		{
		}

		public virtual void getRAM(int start, int len, sbyte[] readIntoMe)
		{
		}

		public virtual void getRAM(int[] readMintoMe, int start, int len)
		{

		}
		public virtual void readEEPROM(int[] readIntoMe, int start, int len)
		{
		}

		public virtual void writeEEPROM(int[] writeMe, int start, int len)
		{
		}

		public virtual void setROM(int[] rom, int start, int len)
		{
		}


		/// <summary>
		/// Clears isReset as well, which is how wasReset reports a reset only once.
		/// </summary>
		public virtual bool go()
		{


			if (masterController != null)
			{
				masterController.run();
			}
			running = true;
			paused = false;
			simRunning = true;
			isReset = false;
			return true;
		}

		public virtual void halt()
		{
			// -2 equals no stored line, so the next instruction with a mapped line makes
			// stepControl pause.
			currentSourceLine = -2;
			stepInto = true;
			paused = false;
			running = false;
		}

		/// <summary>
		/// Pauses at the next instruction whose line differs from currentSourceLine.
		/// </summary>
		public virtual void step()
		{
			if (masterController != null)
			{
				masterController.run();
			}
			stepInto = true;
			paused = false;
			running = false;

		}

		public virtual int[] fastStep()
		{
			return null;
		}

		public virtual byte[] DeltaEEPROM()
		{
			return null;
		}
		public virtual void stepOut()
		{
			steppingOver = true;
			// Starting at 1, one returningFrom brings the depth to 0, ending the step over in the
			// caller.
			callDepth = 1;
			stepInto = true;
			paused = false;
			running = false;
		}

		public virtual void runToNextSourceLine(int pc)
		{
		}

		public virtual void stepOver()
		{
			steppingOver = true;
			// Calls made from the current line raise the depth, so their instructions are passed
			// over until they return.
			callDepth = 0;
			stepInto = true;
			paused = false;
			running = false;
		}

		public virtual void callingInto()
		{
			if (steppingOver)
			{
				callDepth++;
			}
		}
		public virtual void returningFrom()
		{
			if (steppingOver)
			{
				callDepth--;
				if (callDepth <= 0)
				{
					steppingOver = false;
				}
			}
		}


		/// <summary>
		/// Wakes threads blocked in ThreadControl; with simRunning false they do not wait again,
		/// and stepControl's pause loop ends.
		/// </summary>
		public virtual void stop()
		{
			lock (this)
			{
				Monitor.PulseAll(this);
			}
			running = false;
			simRunning = false;
		}

		public virtual void reset()
		{
			isReset = true;
			stop();
			// We do NOT want to clear EEPROM values in response to a Arduino board reset command.
		}

		/// <summary>
		/// Returns true once per reset: go clears isReset after the thread queue is emptied.
		/// </summary>
		public virtual bool wasReset()
		{

			if (isReset)
			{
				_threadFrames.Clear();
				go();

				return true;
			}
			return false;
		}

		public virtual bool wasHalted()
		{
			return false;
		}

		public virtual void traceStepBack()
		{

		}

		public virtual void traceStepForward()
		{
		}

		public virtual string[] specialFunctionRegisters()
		{
			return null;
		}

		public virtual void stepSourceLine()
		{
		}

		/// <summary>
		/// Also sets currentSourceLine to -1, so the first mapped line reached after this call
		/// counts as new even if its number matches. An unknown method throws KeyNotFoundException.
		/// </summary>
		public virtual int getGPCOffset(Method mthd)
		{
			if (methodPartionLookup == null)
		   {
			return 0;
		   }
		   else
		   {
			int @ref = methodPartionLookup[mthd];
			currentSourceLine = -1;

			return methodPartition[@ref];
		   }
		}

		public virtual bool close()
		{

			return true;
		}

		public virtual bool connect(bool debugMode)
		{
			return true;
		}

		public virtual void writeStdOut(string out_Renamed)
		{
					}

		public virtual void setMasterDebugController(IDebugController controller, IDebugger debugger)
		{
			this.masterController = controller;
			this.debugger = debugger;
		}

		/// <summary>
		/// Waits out a time slice and then moves the head frame to the back, waking waiters so the
		/// new head can run. An empty queue makes Dequeue throw.
		/// </summary>
		public void RoundRobin(Time cpuTime)
		{
			cpuTime.waitForTimeOut(100);
			lock (this)
			{

				Frame nextFrame = _threadFrames.Dequeue();
				_threadFrames.Enqueue(nextFrame);

				Monitor.PulseAll(this);
			}
		}

		/// <summary>
		/// One full pass of dequeue and re-enqueue drops the frame by reference and keeps the
		/// others in order.
		/// </summary>
		public void RemoveThread(Frame frame)
		{
			lock (this)
			{
				int size = _threadFrames.Count;
				for (int j = 0; j < size; ++j)
				{
					Frame f = _threadFrames.Dequeue();

					if ((object)f != (object)frame)
					{
						_threadFrames.Enqueue(f);
					}
				}
				Monitor.PulseAll(this);
			}
		}

		public ClassInstance GetCogInstance(int cogId)
		{
		   ClassInstance instance = _hardwareThreads[cogId].CogInstance;

		   return instance;
		}

		/// <summary>
		/// Adds the frame to the back of the rotation.
		/// </summary>
		public void AddThread(Frame frame, ClassInstance instance)
		{
			lock (this)
			{
				_threadFrames.Enqueue(frame);
				Monitor.PulseAll(this);
			}
		}

		/// <summary>
		/// A non-hardware thread that is not at the head wakes the others and waits. Wait returns
		/// on any PulseAll, such as from RoundRobin, AddThread, RemoveThread or stop. Peek on an
		/// empty queue throws.
		/// </summary>
		public void ThreadControl(Frame threadFrame)
		{
			lock (this)
			{
				if (!threadFrame.getThreadFrame().IsHardwareThread && simRunning && (object)threadFrame != (object)_threadFrames.Peek())
				{
					Monitor.PulseAll(this);
					Monitor.Wait(this);
				}
			}
		}


		/// <summary>
		/// Returns false while stepping, so execution continues. Example: after step, running is
		/// false and stepInto true; the first new line pauses and clears stepInto. Once go clears
		/// paused and sets running, the result is false. If stop ends the pause instead, running is
		/// false, so the result is true.
		/// </summary>
		protected internal virtual bool stepControl(int pc)
		{


			globalPC = pc; // Exposes the pc for peripheral debugging
			if (steppingOver)
			{
				if (callDepth <= 0)
				{
					// Only at depth 0 can a new mapped line end the step over; it then falls
					// through to the stepInto check below and pauses there.
					int programCounter = lookupJavaSourceLineFomGPC[pc];
					if (programCounter != -1 && programCounter != currentSourceLine)
					{
						steppingOver = false;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			if (stepInto)
			{
				int sourcePC = lookupJavaSourceLineFomGPC[pc];

				if (sourcePC != -1 && sourcePC != currentSourceLine)
				{
					currentSourceLine = sourcePC;
					try
					{
						if (masterController != null)
						{
							masterController.pause();
						}
						debugger.notifyHalt(ptySourceProjectName, "");
					}
					catch (Exception e)
					{
					}
					paused = true;
					stepInto = false;
				}
			}
			while (paused && simRunning)
			{
				try
				{
					System.Threading.Thread.Sleep(TimeSpan.FromTicks(1000000)); // 100 ms
				}
				catch (Exception e)
				{
				}

			}
			if (stepInto)
			{
				return false;
			}
			return !running;
		}

		/// <summary>
		/// Takes a global PC. It notifies the debugger before pausing the controller, and sets
		/// paused so that the next stepControl call blocks.
		/// </summary>
		protected internal virtual void hitBreakpoint(int line) // Line is the GPC
		{
			this.globalPC = line;
			debugger.notifyHalt(ptySourceProjectName, "");
			if (masterController != null)
			{
				masterController.pause();
			}
			paused = true;
			running = false;
			steppingOver = false;
		}

		/// <summary>
		/// A null value prints as "0".
		/// </summary>
		protected internal static string getLiteralValue(object v)
		{
			if (v == null)
			{
				return "0";
			}
			return v.ToString();
		}

		/// <summary>
		/// Ints and bools are tested directly; anything else is false only if its text is "0". For
		/// example, 0L gives false and the string "False" gives true.
		/// </summary>
		protected internal static string getLiteralBoolean(object v)
		{
			if (v == null)
			{
				return "false";
			}
			if (v is int)
			{
				if ((int)v == 0)
				{
					return "false";
				}
				return "true";
			}
			if (v is bool)
			{
				if ((bool)v)
				{
					return "true";
				}
				return "false";
			}
			if (v.ToString().Equals("0"))
			{
				return "false";
			}
			return "true";
		}

		public virtual int ElapsedClocks
		{
			get
			{
				return 0;
			}
		}

		public virtual Frame CurrentFrame
		{
			set
			{
				currentFrame = value;
			}
		}



		public virtual int[] AllSourceLinePC
		{
			get
			{
				return new int[0];
			}
		}

		public virtual object SymbolTable
		{
			get
			{
				return null;
			}
		}

		public virtual IopenBELNONORExec StdOut
		{
			get
			{
				return null;
            }
			set
			{
			}
		}


		public virtual string DeviceName
		{
			get
			{
				return "Arduino";
			}
		}


		public virtual int RamSize
		{
			get
			{
				return 0;
			}
		}
		public virtual int RomSize
		{
			get
			{
				return 0;
			}
		}


		public virtual int EEPROMSize
		{
			get
			{
				return 0;
			}
		}


		/// <summary>
		/// Replaces the whole breakpoint set. Only lines that map to a nonzero PC are flagged and
		/// returned; a line whose PC is 0 counts as unmapped, because 0 is also PCFromSource's
		/// failure value.
		/// </summary>
		public int[] RequestBreakpoints(string sourceFile, int[] breakOnSourceLines)
		{
			List<int> validBreakpointLines = new List<int>();
			for (int i = 0; i < breakPointsGPC.Length; i++)
			{
				breakPointsGPC[i] = false;
			}

			for (int i = 0, k = breakOnSourceLines.Length; i < k; i++)
			{
				int breakOnSourceLine = breakOnSourceLines[i];
				int pc = PCFromSource(sourceFile, breakOnSourceLine);

				if (pc != 0)
				{
					breakPointsGPC[pc] = true;
					validBreakpointLines.Add(breakOnSourceLine);
				}
			}
			return validBreakpointLines.ToArray();
		}


		/// <summary>
		/// -1 clears every breakpoint; any other value outside the array is ignored.
		/// </summary>
		public virtual void clearBreakpoint(int breakpoint)
		{
			try
			{
				if (breakpoint == -1)
				{
					for (int i = 0,k = breakPointsGPC.Length; i < k; i++)
					{
						breakPointsGPC[i] = false;
					}
				}
				else
				{
					if ((breakPointsGPC != null) && (breakpoint >= 0) && (breakpoint < breakPointsGPC.Length))
					{
						breakPointsGPC[breakpoint] = false;
					}
				}
			}
			catch (Exception e)
			{
			}
		}


		/// <summary>
		/// Values outside the flag array are ignored.
		/// </summary>
		public virtual int Breakpoint
		{
			set
			{
				try
				{
				   if ((breakPointsGPC != null) && (value >= 0) && (value < breakPointsGPC.Length))
				   {
					breakPointsGPC[value] = true;
				   }
				}
				catch (Exception e)
				{
				}
			}
		}


		/// <summary>
		/// Reports the last PC passed to stepControl or hitBreakpoint.
		/// </summary>
		public virtual int PC
		{
			get
			{
				return globalPC;
			}
			set
			{ // Do nothing
			}
		}

		public virtual int[] SourceMap
		{
			set
			{
			}
		}

		/// <summary>
		/// Returns the live flag array, not a copy, so changes through it take effect immediately.
		/// </summary>
		public virtual bool[] Breakpoints
		{
			get
			{
				return breakPointsGPC;
			}
		}

		public virtual IDebugAssert[] Asserts
		{
			set
			{
			}
		}
	}
}
