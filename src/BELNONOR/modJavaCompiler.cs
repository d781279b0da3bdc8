/*
 * Starts command lines as child processes through kernel32 calls, with the child's standard output
 * sent to an anonymous pipe, and rewrites one tagged value in the file named by globalConfigXML.
 * runProcess launches a hidden process and keeps its PROCESS_INFORMATION in globalProcInfo so that
 * quitProcess can end it later. ExecCmd instead waits up to five seconds, reads whatever output
 * has reached the pipe and shows it through printWarning. globalConfigXML must name a readable
 * file before updateConfigXMLProperty is called.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace BELNONOR
{
    internal static class modJavaCompiler
    {
        #region IJW2C
        #region Definitions
        /// <summary>
        /// Pointer and handle members of these structures are declared as int, so their layouts
        /// match the native ones only in a 32-bit process.
        /// </summary>
        public struct OVERLAPPED
        {
            public int Internal;
            public int InternalHigh;
            public int offset;
            public int OffsetHigh;
            public int hEvent;

        }

        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public int lpSecurityDescriptor;
            public int bInheritHandle;
        }

        public struct PROCESS_INFORMATION
        {
            public int hProcess;
            public int hThread;
            public int dwProcessID;
            public int dwThreadID;
        }

        /// <summary>
        /// Only cb, dwFlags, wShowWindow and hStdOutput are ever set below; the input and error
        /// handles stay 0.
        /// </summary>
        public struct STARTUPINFO
        {
            public int cb;
            public int lpReserved;
            public int lpDesktop;
            public int lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public int lpReserved2;
            public int hStdInput;
            public int hStdOutput;
            public int hStdError;
        }

        public const short INFINITE = -1;
        /// <summary>
        /// The STARTF flags are combined by addition, which equals a bitwise OR because they share
        /// no bits: 0x100 + 0x1 = 0x101.
        /// </summary>
        public const int STARTF_USESTDHANDLES = 0x100;
        public const short SW_HIDE = 0;
        public const short SW_SHOWNORMAL = 1;
        public const short STARTF_USESHOWWINDOW = 0x1;
        public const int SYNCHRONIZE = 0x100000;
        public const int NORMAL_PRIORITY_CLASS = 0x20;
        /// <summary>
        /// Filled by runProcess and read by quitProcess; an hProcess of 0 means no process is being
        /// tracked.
        /// </summary>
        public static PROCESS_INFORMATION globalProcInfo;
        /// <summary>
        /// Handles and pointers travel as int. A nonzero return means success, following the Win32
        /// BOOL convention, and SetLastError = true lets the failure messages read LastDllError.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "CreatePipe", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CreatePipe(ref int phReadPipe, ref int phWritePipe, ref SECURITY_ATTRIBUTES lpPipeAttributes, int nSize);
        [DllImport("kernel32", EntryPoint = "ReadFile", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int ReadFile(int hFile, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, ref OVERLAPPED lpOverlapped);
        [DllImport("kernel32", EntryPoint = "PeekNamedPipe", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int PeekNamedPipe(int hNamedPipe, [MarshalAs(UnmanagedType.AnsiBStr)] ref string lpBuffer, int nBufferSize, ref int lpBytesRead, ref int lpTotalBytesAvail, ref int lpBytesLeftThisMessage);
        [DllImport("kernel32", EntryPoint = "CreateProcessA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CreateProcessA(int lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpCommandLine, ref SECURITY_ATTRIBUTES lpProcessAttributes, ref SECURITY_ATTRIBUTES lpThreadAttributes, int bInheritHandles, int dwCreationFlags, int lpEnvironment, int lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, ref PROCESS_INFORMATION lpProcessInformation);
        [DllImport("kernel32", EntryPoint = "ExitProcess", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern void ExitProcess(int uExitCode);
        [DllImport("kernel32", EntryPoint = "CloseHandle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CloseHandle(int hObject);
        [DllImport("kernel32", EntryPoint = "TerminateProcess", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int TerminateProcess(int hProcess, int uExitCode);
        [DllImport("kernel32", EntryPoint = "WaitForSingleObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);
        [DllImport("kernel32", EntryPoint = "OpenProcess", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int OpenProcess(int dwDesiredAccess, int bInheritHandle, int dwProcessID);

        #endregion
        #region Methods

        // Processus handling
        public static void quitProcess()
        {
            // Forces the tracked process to end with exit code 1, releases its handle and clears
            // hProcess, so a second call does nothing.
            if (globalProcInfo.hProcess != 0)
            {
                TerminateProcess(globalProcInfo.hProcess, 1);
                CloseHandle(globalProcInfo.hProcess);
                globalProcInfo.hProcess = 0;
            }
        }

        public static bool runProcess(ref string cmdline)
        {

            SECURITY_ATTRIBUTES lpPipeAttributes = default;
            lpPipeAttributes.nLength = Strings.Len(lpPipeAttributes);
            // An inheritable attribute block, also passed for the process and thread, lets the
            // child receive the pipe's write end as its standard output.
            lpPipeAttributes.bInheritHandle = 1;
            lpPipeAttributes.lpSecurityDescriptor = 0;

            int hPipeRead = default, hPipeWrite = default;
            STARTUPINFO globalStartupInfo = default;
            if (CreatePipe(ref hPipeRead, ref hPipeWrite, ref lpPipeAttributes, 0) == 0)
            {
                Interaction.MsgBox("CreatePipe failed. Error: " + Conversions.ToString(Information.Err().LastDllError), MsgBoxStyle.OkOnly, null);
            }
            else
            {
                // The output is never read here, so the read end is closed before the child starts;
                // its writes then fail instead of waiting on a full pipe.
                CloseHandle(hPipeRead);
                globalStartupInfo.cb = Strings.Len(globalStartupInfo);
                // Standard output goes to the pipe's write end and the window starts hidden.
                globalStartupInfo.dwFlags = STARTF_USESTDHANDLES + STARTF_USESHOWWINDOW;
                globalStartupInfo.hStdOutput = hPipeWrite;
                globalStartupInfo.wShowWindow = SW_HIDE;
                // On success the new process and thread handles land in globalProcInfo, where
                // quitProcess finds them.
                if (CreateProcessA(0, ref cmdline, ref lpPipeAttributes, ref lpPipeAttributes, 1, NORMAL_PRIORITY_CLASS, 0, 0, ref globalStartupInfo, ref globalProcInfo) == 0)
                {
                    Interaction.MsgBox("CreateProcess failed. Error: " + Conversions.ToString(Information.Err().LastDllError), MsgBoxStyle.OkOnly, null);
                }
            }

            // The result is false on every path, including a successful launch.
            return default;
        }

        public static bool ExecCmd(ref string cmdline)
        {
            
            // Runs cmdline, waits for it and returns true when the pipe is empty after the wait;
            // it returns false when output was found or the pipe could not be created.
            SECURITY_ATTRIBUTES lpPipeAttributes = default;
            lpPipeAttributes.nLength = Strings.Len(lpPipeAttributes);
            lpPipeAttributes.bInheritHandle = 1;
            lpPipeAttributes.lpSecurityDescriptor = 0;

            int hPipeRead = default, hPipeWrite = default;
            STARTUPINFO globalStartupInfo = default;
            PROCESS_INFORMATION lProcInfo = default;
            int position = default;
            OVERLAPPED lpOverlapped = default;
            bool completedAtLeastOnce = default;
            if (CreatePipe(ref hPipeRead, ref hPipeWrite, ref lpPipeAttributes, 0) == 0)
            {
                Interaction.MsgBox("CreatePipe failed. Error: " + Conversions.ToString(Information.Err().LastDllError), MsgBoxStyle.OkOnly, null);
            }
            else
            {
                globalStartupInfo.cb = Strings.Len(globalStartupInfo);
                // wShowWindow stays 0, the SW_HIDE value, so with STARTF_USESHOWWINDOW set this
                // window is hidden too.
                globalStartupInfo.dwFlags = STARTF_USESTDHANDLES + STARTF_USESHOWWINDOW;
                globalStartupInfo.hStdOutput = hPipeWrite;
                if (CreateProcessA(0, ref cmdline, ref lpPipeAttributes, ref lpPipeAttributes, 1, NORMAL_PRIORITY_CLASS, 0, 0, ref globalStartupInfo, ref lProcInfo) == 0)
                {
                    Interaction.MsgBox("CreateProcess failed. Error: " + Conversions.ToString(Information.Err().LastDllError), MsgBoxStyle.OkOnly, null);
                }
                // Waits at most 5000 ms; if the process is still running after that, the code
                // carries on and reads only the output produced so far.
                WaitForSingleObject(lProcInfo.hProcess, 5000); 

                string readBuffer = Conversions.ToString(0);
            int a = 0, bufferAvail =0;
                int bytesLeftThisMessage = default;
                // With a buffer size of 0, PeekNamedPipe copies nothing and only reports in
                // bufferAvail how many bytes are waiting; a also receives the bytes-read count.
                PeekNamedPipe(hPipeRead, ref readBuffer, a, ref a, ref bufferAvail, ref bytesLeftThisMessage);
                if (bufferAvail > 0)
                {
                    // A string of bufferAvail characters serves as the buffer ReadFile fills,
                    // position receives the number of bytes read, and Left trims the text to that
                    // count. Example: 12 waiting bytes give a 12-character buffer and 12 in
                    // position.
                    var BufOut = new string('A', bufferAvail);
                    if (ReadFile(hPipeRead, ref BufOut, bufferAvail, ref position, ref lpOverlapped) == 1)
                    {
                        readBuffer = Strings.Left(BufOut, position);
                        printWarning(ref readBuffer);
                    }
                    else
                    {
                        Interaction.MsgBox("ReadFile failed. Error: " + Conversions.ToString(Information.Err().LastDllError), MsgBoxStyle.OkOnly, null);
                    }
                    // Any output counts as not completed, whether or not the read succeeded.
                    completedAtLeastOnce = false;

                }
                else
                {
                    completedAtLeastOnce = true;
                }
                // The process, thread and both pipe handles are closed whether or not output was
                // found.
                CloseHandle(lProcInfo.hProcess);
                CloseHandle(lProcInfo.hThread);
                CloseHandle(hPipeRead);
                CloseHandle(hPipeWrite);
            }
            return completedAtLeastOnce;        }

        //interpert error message from Ijw2c to user
        private static void printWarning(ref string warning)
        {
            string tmp;
            // Both branches build the same text, so the box shows the raw output under a fixed
            // heading whether or not it contains "<select_sensor>".
            if (Strings.InStr(warning, "<select_sensor>", CompareMethod.Binary) != 0)
            {
                tmp = "An unrecognised error occured when preparing to run" + Constants.vbCrLf + Constants.vbCrLf + warning;
            }
            else
            {
                tmp = "An unrecognised error occured when preparing to run" + Constants.vbCrLf + Constants.vbCrLf + warning;
            }
            Interaction.MsgBox(tmp, MsgBoxStyle.Information, "Circuit Warning");

        }

        //Used to update the project settings
        public static void updateConfigXMLProperty(ref string tag, ref string value)
        {
            // Replaces the text between the first occurrence of tag and the next one with value,
            // then writes the trimmed result back to globalConfigXML. If tag does not occur, the
            // file is not written.
            string temp = BELNONORCore.BELNONORApp.readFileAsString(globalConfigXML);

            var d = Strings.InStr(temp, tag, CompareMethod.Binary);
            if (d > 0)
            {
                var e = Strings.InStr(d + 1, temp, tag, CompareMethod.Binary);
                // tag is given without angle brackets. Left keeps the opening tag plus one more
                // character, its '>', and Right keeps everything from two characters before the
                // second occurrence, its '</'. Example: NAME in "<NAME>x</NAME>" gives d 2, e 10,
                // left "<NAME>" and right "</NAME>", so value replaces x.
                var left = Strings.Left(temp, d + Strings.Len(tag));
                var right = Strings.Right(temp, Strings.Len(temp) - e + 3);
                temp = Strings.Trim(left + value + right);
                Utilities.writeStringAsFile(ref globalConfigXML, ref temp);
            }
        }

        /// <summary>
        /// Tag names without brackets, the form updateConfigXMLProperty expects.
        /// </summary>
        public const string XMLTAG_UVMRUNNABLE_FILENAME = "UVMRUNNABLE-FILENAME";
        public const string XMLTAG_UVMRUNNABLE_CLASSFILE = "UVMRUNNABLE-CLASSFILE";

        #endregion

        #endregion

        #region Definitions

        public static string VISIJ_VBBGENRUNTIME_JAVA;
        public static string VISIJ_VBBGENRUNTIME_CLASS;

        //Used to store count for the atmel compile during upload
        public static int globalJavaCompileIndex;
        public static string globalJavaCompileScript;

        //Stores ijw2c Configuration File Tempates
        public static string globalConfigXML;
        public static string globalConfigTempateXML;

        //  The global mapping of elements to runnables (for when rebooting a system)
        public static Microsoft.VisualBasic.Collection globalVisijFilenameMap;

        #endregion

    }
}
