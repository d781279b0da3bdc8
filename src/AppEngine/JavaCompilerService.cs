/*
 * Merges source files into one text, sends it gzip-compressed to a remote compile service, and
 * keeps either the returned class bytes or the error text. MergeSource moves each file's lines
 * before its first class line to a shared header block and the rest to a class block. It records a
 * SourceCodeMap per file, so SourceMapImpl can turn a line of the merged text back into a file and
 * line. A response starts with a one-byte code from the RESPONSE_ constants, followed by
 * big-endian length-prefixed byte blocks. ErrorMap resolves lines through sourceMap, so it needs a
 * MergeSource call and a compile that set errorMessages first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using com.solvaria;
using System.Net;
using com.solvaria.interfaces;
using AppEngine;
using Ionic.Zlib;
using BELNONOR.CLOUD;
using System.Runtime.Serialization.Formatters.Binary;
using BELNONOR.CLOUD.Azure;

namespace AppEngine
{
    public class JavaCompilerService
    {
		/// <summary>
		/// Each value is compared with the first decompressed byte of a service response; other
		/// values fall through with no further read.
		/// </summary>
		public const int RESPONSE_JAVACLASS_OK =  1;
		public const int RESPONSE_COMPILE_ERRORS = 2;
		public const int RESPONSE_UNLICENSED = 3;
		public const int RESPONSE_UNREACHABLE = 4;
		
		/// <summary>
		/// Keyed by each file's FileLocation and rebuilt on every MergeSource call, so a second
		/// merge discards the earlier mapping.
		/// </summary>
		private Dictionary<string, SourceCodeMap> sourceMap;	// source map
		/// <summary>
		/// Raw class bytes, one array per class, filled by LoadBinary, DeserialiseFrom or
		/// CompileJavaClassFile.
		/// </summary>
		private List<byte[]> javaClasses;
		

		private byte[] binary_;
		
		/// <summary>
		/// Set on network failure or on a compile-error response; left unchanged by a successful
		/// compile.
		/// </summary>
		private string errorMessages;
		private int reponseCode_;


            /// <summary>
            /// Writes the count, then each array as its length followed by its bytes. BinaryWriter
            /// writes Int32 little-endian, unlike the big-endian WriteInt32 used on the wire.
            /// </summary>
            public void SerialiseTo(BinaryWriter stream)
            {
                int count = javaClasses.Count;
                stream.Write(count);
                foreach(byte[] item in javaClasses)
                {
                    stream.Write(item.Length);
                    stream.Write(item);
                }
		}


            /// <summary>
            /// Mirror of SerialiseTo; it replaces javaClasses entirely, so it must read a stream in
            /// exactly that layout.
            /// </summary>
            public void DeserialiseFrom(BinaryReader stream)
            {
                int count = stream.ReadInt32();
                javaClasses = new List<byte[]>();
                for (int i = 0; i < count; i++)
                {
                    int length = stream.ReadInt32();
                    javaClasses.Add(stream.ReadBytes(length));
                }
            }



		public int ResponseCode {
			get { return reponseCode_; }
		}
		
		/// <summary>
		/// Each access wraps every stored array in a new MemoryStream at position 0, so callers can
		/// read them independently.
		/// </summary>
		public List<Stream> JavaClasses {
			get 
			{ 
				List<System.IO.Stream> s = new List<System.IO.Stream>();
					foreach(byte[] java in javaClasses)
					{
						s.Add(new MemoryStream(java));
					}
				return s;
			
			}
		}
		
		public string CompilerErrors {
			get { return errorMessages; }
		}
		
        /// <summary>
        /// Field order is token, licenses, optional compiler options, class name, source. With args
        /// null the options field is left out, so the payload holds four strings instead of five.
        /// The GZip stream is closed before ToArray so its final compressed block and trailer reach
        /// mem.
        /// </summary>
        private byte[] encodeRequestRaw(string JavaClassName, string source, string token, string licenses, string args)
		{
			MemoryStream mem = new MemoryStream();
			GZipStream gzip = new GZipStream(mem, CompressionMode.Compress);
			WriteASCIIString(gzip, token);
            WriteASCIIString(gzip, licenses);
            if (args != null)
            {
                WriteASCIIString(gzip, args); // compiler options
            }
			WriteASCIIString(gzip, JavaClassName );
			WriteASCIIString(gzip, source );
			gzip.Close ();

			return mem.ToArray ();
		}

        #region Utils
		private int ReadInt32(Stream o)
		{
			// Big-endian: bytes 00 00 01 00 give 256. At end of stream ReadByte returns -1, which
			// makes the result negative, and ReadByteArray then rejects it.
			return ((o.ReadByte () << 8 | o.ReadByte () ) << 8 | o.ReadByte()) << 8 | o.ReadByte ();
		}
		
		private byte[] ReadByteArray(Stream o)
		{
			int len = ReadInt32(o);
			if (len < 0)
				throw new InvalidDataException("Invalid block length: " + len);
			MemoryStream result = new MemoryStream();
			byte[] buffer = new byte[8192];
			// Reads in chunks of at most 8192 bytes until the declared length is consumed. A
			// stream that ends early raises EndOfStreamException instead of returning a short
			// block.
			while (len > 0) {
				int rlen = o.Read(buffer, 0, Math.Min(buffer.Length, len));
				if (rlen <= 0)
					throw new EndOfStreamException();
				result.Write(buffer, 0, rlen);
				len -= rlen;
			}
			return result.ToArray();
		}
		
		private void WriteInt8(Stream o, int int8)
		{
			o.WriteByte((byte)(int8));
		}
		
		private void WriteInt32(Stream o, int int32)
		{
			// Most significant byte first, so 300 is written as 00 00 01 2C, matching ReadInt32.
			o.WriteByte((byte) ((int32 >> 24) & 0xFF));
			o.WriteByte((byte) ((int32 >> 16) & 0xFF));
			o.WriteByte((byte) ((int32 >> 8) & 0xFF));
			o.WriteByte((byte) (int32 & 0xFF));
		}
		
		private void WriteASCIIString(Stream o, string s)
		{
			// Encodes as UTF-8 despite the name, and the prefix counts bytes, not characters: "é"
			// is written with length 2.
			byte[] raw = System.Text.Encoding.UTF8.GetBytes(s);
			WriteInt32(o, raw.Length);
			o.Write(raw, 0, raw.Length);
		}
        #endregion

        bool IsClassDef(string line)
		{
			// All spaces are stripped first, so "public  class Foo" matches "publicclass"; tabs
			// are kept, so a tab between words prevents a match.
			line = line.Replace(" ", "");
			if(line.StartsWith("publicclass") 
			   || line.StartsWith("privateclass") 
				|| line.StartsWith("class")
				|| line.StartsWith("publicabstractclass")
				)
				return true;
			return false;
		}

		string MergeSource(List<string> sourceFiles, bool hiddenHeader)
		{
			#region convert to source line list
			List<SourceInfo> list = new List<SourceInfo>();
			foreach (string file in sourceFiles)
			{
				List<string> sb = new List<string>();
				string[] lines = File.ReadAllLines(file);
				foreach (string line in lines)
				{
					
					sb.Add(line);
				}
				
				SourceInfo s = new SourceInfo();
				s.FileLocation = file;
				s.Source = sb;
				
				int j=file.LastIndexOf('\\');
				// Keeps the text after the last backslash minus its last five characters:
				// "C:\src\Blink.java" gives "Blink".
				s.Name = file.Substring(j+1, file.Length-j-6);
				
				list.Add(s);
			}
			return MergeSource(list, hiddenHeader);
			#endregion
        }
		
		public string MergeSource(List<SourceInfo> sourceFiles, bool hiddenHeader)
		{
			#region convert to source line list
			List<string> header = new List<string>();
			List<string> clazz = new List<string>();
			
			sourceMap = new Dictionary<string, SourceCodeMap>();
			
            foreach (SourceInfo info in sourceFiles)
			{
				bool notFoundClassDef = true;
				int clazzStart = clazz.Count;
				int headerStart = header.Count;
				
                foreach (string line in info.Source)
				{
					
					// Once a class line is found the flag stays false, so that line and every
					// later line of the same file go to the class block.
					if(notFoundClassDef)
					{
						notFoundClassDef = ! IsClassDef(line);
					}
					if(notFoundClassDef)
                        header.Add(line);
					else
						clazz.Add(line);
				}
                // Passes where this file's header and class lines start and end in the two lists.
                // A repeated FileLocation makes Dictionary.Add throw.
                sourceMap.Add(info.FileLocation, new SourceCodeMap(info, headerStart, clazzStart, header.Count, clazz.Count, hiddenHeader));
			}

			// In the output every header line comes before every class line. Each map is therefore
			// given the total header count: with files of 3 and 2 header lines, the first class
			// line sits at merged index 5.
			foreach(SourceCodeMap code in sourceMap.Values)
			{
				code.OffsetHeader(header.Count);
			}
			
			// Every line, the last included, ends in "\r\n".
			StringBuilder sb = new StringBuilder();
			
			foreach(string s in header)
			{
				sb.Append(s);
				sb.Append("\r\n");
			}
			foreach(string s in clazz)
			{
				sb.Append(s);
				sb.Append("\r\n");
			}
			return sb.ToString();
			#endregion
        }

        public byte[] Binary
        {
            get{ return binary_; }
        }





        #region Java Compiler API Internal 
        //
        // Requests to the Java API 
        // 
        private void AddAlriTorFramework(List<SourceInfo> sourceFiles)
        {
            foreach (SourceInfo info in sourceFiles)
            {
                ExtendBoo(info);
            }
        }

        /// <summary>
        /// Only a line starting exactly with "class" or "def" decides, first one wins, and leading
        /// whitespace prevents a match. A file with neither counts as a main script.
        /// </summary>
        public bool IsMainClass(SourceInfo info)
        {
            foreach(string line in info.Source)
            {
                if (line.StartsWith("class"))
                    return false;
                if (line.StartsWith("def"))
                    return true;
            }
            return true;
        }

        /// <summary>
        /// Wraps a script-style file in a generated class that derives from BoogieBoard, with a
        /// constructor calling super. Files that already start with a class are left untouched.
        /// </summary>
        private void ExtendBoo(SourceInfo info)
        {

            List<string> lines = new List<string>();
            const string Tab = "\t";

            if (!IsMainClass(info))
            {
                return;
            }
            
            lines.Add("import lornedex.boogie");
            lines.Add("import Boojay.Lang");
            lines.Add("import lornedex.target.microchip.pic18");
            lines.Add("import lornedex.board");
            lines.Add("class " + info.Name + "(BoogieBoard):");
            
            lines.Add(Tab + "def constructor():");
            lines.Add(Tab + Tab + "super()");
            // Records the seven generated lines placed before the original source.
            info.HeaderOffset = lines.Count;
            
            {
                bool isComment = false;;
                string commentMarker = "\"\"\"";
                foreach (string line in info.Source)
                {
                    // An odd number of markers opens or closes a docstring, wherever they sit on
                    // the line; a one-line docstring has two and leaves the mode as it was.
                    bool toggles = (line.Length - line.Replace(commentMarker, "").Length) / commentMarker.Length % 2 == 1;
                    if (isComment)
                    {
                        lines.Add(line);
                        
                        if (toggles)
                        {
                            isComment = false;
                        }
                        continue;
                    }
                    // Outside docstrings each line is rewritten and indented one more level: "
                    // x = self.y" becomes "\t\tx = self cast BoogieBoard.y". The line that opens a
                    // docstring is still rewritten; later lines inside it, including the closing
                    // one, are copied unchanged.
                    string s = line.Replace("self", "self cast BoogieBoard");
					s = s.Replace("    ", Tab);
                    lines.Add(Tab + s);
                    if (toggles)
                    {
                        isComment = true;
                    }
                }
            }
            
            info.Source = lines;
        }

		
		/// <summary>
		/// Splits binary into consecutive big-endian length-prefixed blocks, the layout
		/// MergeJavaClasses writes. For 00 00 00 02 AA BB 00 00 00 00 it yields [AA BB] and an
		/// empty array. A null binary leaves an empty list.
		/// </summary>
		public void LoadBinary(byte[] binary)
		{
			reponseCode_ = RESPONSE_JAVACLASS_OK;
            binary_ = binary;
            List<byte[]> list = new List<byte[]>();

            if (binary != null)
            {
                MemoryStream mem = new MemoryStream(binary);
                int cursor = 0;
                while (cursor < binary.Length)
                {
                    byte[] class1 = ReadByteArray(mem);
                    list.Add(class1);
                    // Moves cursor by the 4-byte prefix plus the block so it tracks the stream
                    // position and the loop stops at the end of the array.
                    cursor += 4 + class1.Length;
                }
            }
            javaClasses = list;
		}

		
		// Compile MBASIC to Java Bytecode 
		public int CompileBinary(List<string> sourceFiles, string token, string licenses)
		{
            string name = "Test";

            string source;
            // When class bytes are already loaded they are sent base64-encoded under the name
            // "Boo"; otherwise the merged source text is sent as "Java".
            if (javaClasses != null)
            {
                source = MergeJavaClasses();
                name = "Boo";
            }
            else
            {
                source = MergeSource(sourceFiles, false);
                name = "Java";
            }

			byte[] payload = encodeRequestRaw (name, source, token, licenses, "-N V18'O -T -1 -D tester@mail.example");
			string url = ServiceHost.Url("http://services.example/LornedexCloudCompiler");
			
			WebClient webClient = new WebClient();

			byte[] comp_data;
			try
			{
				comp_data = webClient.UploadData(url, payload);
			}
			catch (Exception e)
			{
				errorMessages = e.Message;
				reponseCode_ = JavaCompilerService.RESPONSE_UNREACHABLE;
				return reponseCode_;
			}
			
			GZipStream gzipstream = new GZipStream(new MemoryStream(comp_data), CompressionMode.Decompress);
			reponseCode_ = gzipstream.ReadByte();
			if (reponseCode_ == JavaCompilerService.RESPONSE_JAVACLASS_OK)
			{
                // The first block of a successful response is read and discarded; only the second
                // is kept. Only binary_ is set here; javaClasses stays as it was.
                ReadByteArray (gzipstream);
				binary_ = ReadByteArray(gzipstream);
			}
			else if (reponseCode_ == JavaCompilerService.RESPONSE_COMPILE_ERRORS)
			{
				byte[] errorMsgs = ReadByteArray(gzipstream);
                // Unlike CompileJavaClassFile, this path prefixes the error text with a heading
                // line.
                errorMessages = "Lornedex Error:\r\n" + Encoding.UTF8.GetString(errorMsgs, 0, errorMsgs.Length) + "\r\n";
					
			}
			return reponseCode_;
		}

        string MergeJavaClasses()
        {
            MemoryStream mem = new MemoryStream();
            foreach (byte[] file in javaClasses)
            {
                WriteInt32(mem, file.Length);
                mem.Write(file, 0, file.Length);
            }
            return Convert.ToBase64String(mem.ToArray());
        }
        
        /// <summary>
        /// Static, so after one failed direct upload every later call on any instance goes straight
        /// to the proxy.
        /// </summary>
        private static bool _useProxy;

        private byte[] InvokeRemoteService(string url, byte[] payload, bool forceProxy)
        {
            WebClient webClient = new WebClient();
            // The direct attempt runs only while neither the shared flag nor forceProxy is set;
            // its failure is swallowed and falls through to the proxy path.
            if ((_useProxy || forceProxy)== false)
            {
                try
                {
                    return webClient.UploadData(url, payload);
                }
                catch (Exception e)
                {
                    _useProxy = true;
                }
            }
            {
                // The proxy receives the target url and payload as a BinaryFormatter-serialised
                // object array, base64-encoded and sent as UTF-8 text. Exceptions from this upload
                // propagate to the caller.
                object[] dataARGS = new object[] { url, payload };
                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream mem = new MemoryStream();
                formatter.Serialize(mem, dataARGS);
                string urlProxy = ServiceHost.Url("http://proxy.example/Proxy.aspx");
                string b64 = Convert.ToBase64String(mem.ToArray());
                payload = Encoding.UTF8.GetBytes(b64);
                return webClient.UploadData(urlProxy, payload);
            }

        }

		public int CompileJavaClassFile(List<string> sourceFiles, ILicenseProvider provider, bool forceBELNONORProxy, string accessToken)
		{
			string name = "Test";
            string source = MergeSource(sourceFiles, false);

            byte[] payload = encodeRequestRaw(name, source, provider.Token, provider.LicensesCSV, null);
            byte[] comp_data = null;
            // Without an access token the request goes through InvokeRemoteService, possibly via
            // the proxy; with one it is handed to OpenVBBAPI.Janino.
            if (accessToken == null)
            {
                string url = ServiceHost.Url("http://services.example/janino");
                comp_data = InvokeRemoteService(url, payload, forceBELNONORProxy);
            }
            else
            {
                comp_data = OpenVBBAPI.Janino(accessToken, payload);
            }  
            GZipStream gzipstream = new GZipStream(new MemoryStream(comp_data), CompressionMode.Decompress);
            reponseCode_ = gzipstream.ReadByte();
            if (reponseCode_ == JavaCompilerService.RESPONSE_JAVACLASS_OK)
            {
                // A success response carries a count followed by that many length-prefixed class
                // blocks, which replace javaClasses.
                int num = ReadInt32(gzipstream);
                List<byte[]> list = new List<byte[]>();
                for (int i = 0; i < num; i++)
                {
                    byte[] buff = ReadByteArray(gzipstream);
                    list.Add(buff);
                }
                javaClasses = list;
            }
            else if (reponseCode_ == JavaCompilerService.RESPONSE_COMPILE_ERRORS)
            {
                byte[] errorMsgs = ReadByteArray(gzipstream);
                errorMessages = Encoding.UTF8.GetString(errorMsgs, 0, errorMsgs.Length);

            }
            return reponseCode_;
        }
        
		/// <summary>
		/// Each access builds a new wrapper around the current dictionary; it is null until
		/// MergeSource has run.
		/// </summary>
		public ISourceMap SourceMap {
			get { return new JavaCompilerService.SourceMapImpl(sourceMap); }
		}
		
        public List<ICompilerError> ErrorMap
        {
            // Parses errorMessages afresh on every access.
            get { return ParseJanino(); }
        }


        List<ICompilerError> ParseJanino()
        {
			ISourceMap map = this.SourceMap;
            StringReader reader = new StringReader(errorMessages);

            List<ICompilerError> compilerErrorList = new List<ICompilerError>();
			string file ="";
            int line = -1 ; 
			string msg = "";
            while (true)
            {
                string lineRead = reader.ReadLine();
                if (lineRead == null)
                    break;

                // Only lines with this prefix become errors; all other lines of the message are
                // skipped.
                if (lineRead.StartsWith("org.codehaus.commons.compiler.CompileException:"))
                {
					lineRead = lineRead.Substring("org.codehaus.commons.compiler.CompileException:".Length);
                    int pos = lineRead.IndexOf(':');
                    int column;
                    if (pos == -1)
                    {
                        line = 1;
                        column = 1;
                        msg = lineRead;
                    }
                    else
                    {
                        try
                        {
                            msg = lineRead.Substring(pos + 1);
                            lineRead = lineRead.Substring(0, pos);
                            string[] splitParse = lineRead.Split(',');
                            line = int.Parse(splitParse[1].Substring(6));
                            column = int.Parse(splitParse[2].Substring(8));
                        }
                        catch(Exception e)
                        {
                            // On a parse failure line and column become 0, while msg keeps the
                            // text after the colon already taken.
                            line = 0;
                            column = 0;
                        }
					}
					// line is reused: it is first the merged-text line, then the original line, or
					// -1 when no file's map covers it; an unmapped file becomes "".
					file = map.getOriginalSourceFileFromJavaSourceLine(line);
					line = map.getOriginalSourceLineFromJavaSourceLine(line);
					if (file == null)
						file="";
					
						compilerErrorList.Add(new JaninoCompilerError(file, line, column, msg));
					
				}
                
            }
            return compilerErrorList;
        }

        #endregion

        class SourceMapImpl : ISourceMap
        {
           Dictionary<string, SourceCodeMap> sourceMap_;

            public SourceMapImpl(Dictionary<string, SourceCodeMap> map)
            {
                sourceMap_ = map;
            }

            public int getJavaSourceLine(int sourceLine, string sourceFile)
            {
                // Each query asks every file's map in turn and returns the first answer that is
                // not -1 or null, the same markers it returns when none match.
                foreach (SourceCodeMap s in sourceMap_.Values)
                {
                    int j = s.getJavaSourceLine(sourceLine, sourceFile);
                    if (j != -1)
                        return j;
                }
                
                return -1;
            }


            public int getOriginalSourceLineFromJavaSourceLine(int javaSourceLine)
            {
                foreach (SourceCodeMap s in sourceMap_.Values)
                {
                    int j = s.getOriginalSourceLineFromJavaSourceLine(javaSourceLine);
                    if (j != -1)
                        return j;
                }

                return -1;
            }



            public string getOriginalSourceFileFromJavaSourceLine(int javaSourceLine)
            {
                foreach (SourceCodeMap s in sourceMap_.Values)
                {
                    string file = s.getOriginalSourceFileFromJavaSourceLine(javaSourceLine);
                    if (file != null)
                        return file;
                }
                return null;
            }

            public SourceInfo getOriginalSourceInfoFromJavaSourceLine(int javaSourceLine)
            {
                foreach (SourceCodeMap s in sourceMap_.Values)
                {
                    SourceInfo info = s.getOriginalSourceInfoFromJavaSourceLine(javaSourceLine);
                    if (info != null)
                        return info;
                }
                return null;
            }

        }
    }
}
