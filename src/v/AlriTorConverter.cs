/*
 * Turns a byte buffer of length-prefixed Java class files into a Java source skeleton.
 * CreateJavaSourceStub splits the buffer with extractJavaClasses, parses each piece with
 * ClassParser, and passes every class to WriteClass. WriteClass writes fields and method headers
 * into one shared JavaSourceDef and gives each method body a default return. Parameter descriptors
 * are turned into Java type names by getParamTypes, and return, field and local types by
 * getTypeName. The first class is written as the main class with imports and a superclass, and
 * CreateJavaSourceStub closes it only after every other class, so those classes end up nested
 * inside it.
 */
namespace v
{

using c;
using ComVisibleAttribute = System.Runtime.InteropServices.ComVisibleAttribute;
using System;
using System.Collections.Generic;
using System.IO;

	[ComVisible(true)]
	public class AlriTorConverter
	{

		/// <summary>
		/// Any exception during parsing or writing makes this return null rather than a partial
		/// source; editMethod names the method whose body receives editingText.
		/// </summary>
		public static JavaSourceDef CreateJavaSourceStub(byte[] classBinary, string className, string editMethod, string editingText)
		{
			try
			{
				IList<JavaClass> classList = extractJavaClasses(classBinary);
				JavaSourceDef sourceDef = new JavaSourceDef();
				// Only the first class gets isMain, so the class moved to the front by
				// extractJavaClasses becomes the outer class.
				bool first = true;
				foreach (JavaClass clazz in classList)
				{
					WriteClass(clazz, sourceDef, first, editMethod, editingText);
					first = false;
				}

				// Closes the main class, which WriteClass leaves open so that later classes end up
				// inside it.
				sourceDef.WriteLine("}");

				return sourceDef;
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		/// <summary>
		/// Combines four bytes big-endian: bytes 0x00, 0x00, 0x01, 0x02 give
		/// ((0*256+0)*256+1)*256+2 = 258.
		/// </summary>
		private static int readInt32(Stream o)
		{
			int accu = o.ReadByte();
			accu = (accu << 8) +o.ReadByte();
			accu = (accu << 8) +o.ReadByte();
			accu = (accu << 8) +o.ReadByte();
			return accu;
		}

		/// <summary>
		/// Each record is a 4-byte length followed by that many bytes of class file, so each pass
		/// adds length + 4 to the consumed count; two records of 10 and 20 bytes fill 38 bytes.
		/// </summary>
		private static List<JavaClass> extractJavaClasses(byte[] classBinary)
		{
		  Stream stream = new MemoryStream(classBinary);

		  List<JavaClass> fileList = new List<JavaClass>();
		  int bytesConsumed = 0;
		  int classCount = 0;
		  while (bytesConsumed < classBinary.Length)
		  {
			int length = readInt32(stream);
			byte[] fileBinary = new byte[length];
			stream.Read(fileBinary,0,length);
			bytesConsumed += (length + 4);
			Stream file = new MemoryStream(fileBinary);
			// Parsed classes are named "Class0", "Class1" and so on in buffer order.
			JavaClass javaClass = (new ClassParser(file, "Class"+ classCount++)).parse();
			// A class with this superclass is put at the front so it becomes the main class; if
			// several match, the last one read ends up first.
			if (javaClass.SuperclassName.Equals("lornedex.board.BoogieBoard"))
			{
				fileList.Insert(0, javaClass);
			}
			else
			{
				fileList.Add(javaClass);
			}
		  }
		  return fileList;
		}

		/// <summary>
		/// Reads a method descriptor such as "(ILjava/lang/String;[B)V" and returns one Java type
		/// name per parameter: int, java.lang.String, byte[]. It returns at the first character it
		/// has no case for, normally the closing ')', so the return type is never read.
		/// </summary>
		public static List<string> getParamTypes(string signature)
		{
			List<string> types = new List<string>();
			for (int index = 0;index < signature.Length;index++)
			{
				switch (signature[index])
				{
					case '(':
						// "()" means no parameters, so the empty list is returned at once.
						if (signature[index + 1] == ')')
						{
							return types;
						}
						break;
					case 'S':
						types.Add("int");
						break;
					case 'Z':
						types.Add("boolean");
						break;
					case 'L':
						// The name starts after 'L'; the scan leaves index on ';' so the for
						// loop's increment steps past it.
						int start = index + 1;
						while (signature[index] != ';')
						{
							index++;
						}
						int fin = index;
						string n = signature.Substring(start, fin - start);
						try
						{
							types.Add(n.Replace('/', '.'));
						}
						catch (Exception ex)
						{
						}
						break;
					case 'B':
						types.Add("byte");
						break;
					case 'C':
						types.Add("char");
						break;
					case 'I':
						types.Add("int");
						break;
					case 'J':
						types.Add("long");
						break;
					case 'D':
						types.Add("double");
						break;
					case 'F':
						types.Add("double");
						break;
					case '[':
						// Moves index onto the element type code before switching on it.
						switch (signature[index += 1])
						{
							case 'B':
								types.Add("byte[]");
								break;
							case 'C':
								types.Add("char[]");
								break;
							case 'D':
								types.Add("double[]");
								break;
							case 'F':
								types.Add("double[]");
								break;
							case 'I':
								types.Add("int[]");
								break;
							case 'J':
								types.Add("long[]");
								break;
							case 'Z':
								types.Add("boolean[]");
								break;
							case 'S':
								types.Add("int[]");
								break;
							// Skips the 'L' and turns slashes into dots:
							// "[Ljava/lang/String;" gives "java.lang.String[]".
							case 'L':
								int s = index + 1;
								while (signature[index] != ';')
								{
									index++;
								}
								string arrayType = signature.Substring(s, index - s);
								types.Add(arrayType.Replace('/', '.') + "[]");
								break;
							// Handles two or more dimensions. For "[[I" the first '[' is at 0, so
							// dimStart is 0; the brackets are skipped to index 2, "I" is parsed as
							// "int", and two "[]" are added, giving "int[][]".
							case '[':
								int dimStart = index - 1;
								while (signature[index] == '[')
								{
									index++;
								}
								int elemStart = index;
								if (signature[index] == 'L')
								{
									while (signature[index] != ';')
									{
										index++;
									}
								}
								// Wrapping the element in parentheses lets the same parser read it
								// as a single parameter.
								string elem = getParamTypes("(" + signature.Substring(elemStart, index + 1 - elemStart) + ")")[0];
								for (; dimStart < elemStart; dimStart++)
								{
									elem += "[]";
								}
								types.Add(elem);
								break;
						}
						break;
					default:
						return types;
				}
			}

			return types;
		}

		/// <summary>
		/// Maps one field or return descriptor to a Java type name; java.lang.String becomes plain
		/// "String", other object types keep their dotted package name, and unknown codes give
		/// null.
		/// </summary>
		private static string getTypeName(string signature)
		{

		  if (signature.StartsWith("L"))
		  {
			if (signature == "Ljava/lang/String;")
			{
			  return "String";
			}
			signature = signature.Substring(1, signature.Length - 2);
			signature = signature.Replace('/', '.');
			return signature;
		  }
		  else if (signature.StartsWith("["))
		  {
			// Removing every '[' gives each array a one-dimension name: "[[I" gives "int[]".
			signature = signature.Replace("[", "");
			switch (signature[0])
			{
			  case 'B':
				return "byte[]";

			  case 'C':
				return "char[]";

			  case 'D':
				return "double[]";

			  case 'F':
				return "double[]";

			  case 'I':
				return "int[]";

			  case 'J':
				return "long[]";

			  case 'L':
				if (signature == "Ljava/lang/Object;")
				{
					return "Object[]";
				}
				return signature.Substring(1, signature.Length - 2).Replace('/', '.') + "[]";

			  case 'Z':
				return "boolean[]";

			  case 'S':
				return "int[]";

			  default:
				return null;
			 }
		  }
		  else
		  {
			switch (signature[0])
			{
			  case 'B':
				return "byte";

			  case 'C':
				return "char";

			  case 'D':
				return "double";

			  case 'F':
				return "double";

			  case 'I':
				return "int";

			  case 'J':
				return "long";

			  case 'Z':
				return "boolean";

			  case 'S':
				return "int";

			  case 'V':
				return "void";

			  default:
				return null;
			}

		  }
		}

		/// <summary>
		/// Writes the method header and declares the locals that are not parameters, then returns
		/// the first character of the return descriptor for WriteClass. Parameter names come from
		/// the local variable table, starting at entry 1 for instance methods (entry 0 holds the
		/// receiver) and entry 0 for static ones.
		/// </summary>
		private static char createMethodDescriptor(JavaSourceDef psOut, Method mthd)
		{
			string desc = mthd.Signature;
			IList<string> paramTypes = getParamTypes(mthd.Signature);

			// The return descriptor is everything after the last ')': "(I)V" gives "V".
			string returnType = desc.Substring(desc.LastIndexOf(')') + 1);
			string ret = getTypeName(returnType);
			LocalVariable[] localVariableTable = mthd.Code.LocalVariableTable.getLocalVariableTable();

			string javaLine = "public " + ret + " " + mthd.Name + "(";
			int startParams = 1;
			if (mthd.isStatic())
			{
				startParams = 0;
			}
			for (int j = 0; j < paramTypes.Count; j++)
			{
			  if (j != 0)
			  {
				javaLine += ",";
			  }

			  javaLine += paramTypes[j] + " " + localVariableTable[j + startParams].Name;
			}
			javaLine += "){";
			psOut.WriteLine(javaLine);

			// Entries after the parameters are written as plain declarations at the top of the
			// body.
			for (int i = paramTypes.Count + startParams; i < localVariableTable.Length; i++)
			{
				LocalVariable variable = localVariableTable[i];
				psOut.WriteLine(FormatField(getTypeName(variable.Signature)) + " " + variable.Name + ";");
			}
			return returnType[0];
		}

		/// <summary>
		/// Removes '$' and renames the Boojay.Lang namespace to lornedex.literals, matching the
		/// import written for the main class.
		/// </summary>
		private static string FormatField(string fld)
		{
			fld = fld.Replace("$", "");
			fld = fld.Replace("Boojay.Lang.", "lornedex.literals.");
			return fld;
		}

		/// <summary>
		/// Write Instance Variable Names to source code. </summary>
		private static void WriteFields(JavaClass jClass, JavaSourceDef psOut)
		{
			Field[] fields = jClass.Fields;
			for (int i = 0; i < fields.Length; i++)
			{
				 Field field = fields[i];
				psOut.WriteLine(FormatField(field.ToString()) + ";");
			}
		}

		/// <summary>
		/// Writes one class: its header, its fields, then each method whose name does not start
		/// with '&lt;', each with a default return. The main class gets imports and an extends
		/// clause and is left open; other classes are closed here and lose any '$' in their name.
		/// </summary>
		private static void WriteClass(JavaClass jClass, JavaSourceDef psOut, bool isMain, string editMethod, string editingText)
		{
			if (isMain)
			{
				psOut.WriteLine("import lornedex.literals.*;");
				psOut.WriteLine("import lornedex.boogie.*;");
				psOut.WriteLine("public class "+ jClass.ClassName+" extends "+ jClass.SuperclassName+"{");
			}
			else
			{
				psOut.WriteLine("public class "+ jClass.ClassName.Replace("$","")+ "{");
			}

			WriteFields(jClass, psOut);
			Method[] methods = jClass.Methods;
      
			for (int j = 0; j < methods.Length; j++)
			{

			  Method m = methods[j];
			  string name = m.Name;
			  if (!name.StartsWith("<"))
			  {
				char ret = createMethodDescriptor(psOut, m);
				if (editMethod == name)
				{
					// CurrentLineNo is read before WriteLine increments it, so EditLineNo is the
					// zero-based index of the editingText line.
					psOut.EditLineNo = psOut.CurrentLineNo;
				  psOut.WriteLine(editingText);
				}
				// Closes the body with a return that fits the type: void gets none, boolean gets
				// false, and every other primitive gets 0.
				switch (ret)
				{
				  case 'L':
				  case '[':
					 // Return (Object) null
					psOut.WriteLine("return null; }");
					break;
				  case 'V':
					psOut.WriteLine("}");
					break;
				  case 'Z':
					psOut.WriteLine("return false; }");
					break;
				  default:
					psOut.WriteLine("return 0; }");
					break;
				}
			  }
			}
			if (!isMain)
			{
			  psOut.WriteLine("}");
			}
		}
	}

}
