/*
 * Defines parameterless exception types rooted in System.Exception, so they are thrown and caught
 * with ordinary C# try and catch.
 */
using System;
using java.io;
using System.Runtime.InteropServices;

namespace java.lang {
	[ComVisible(true)]
public class RuntimeException : System.Exception {
		public RuntimeException() {
		}
	}
    
	[ComVisible(true)]
public class IllegalArgumentException : RuntimeException {
        public IllegalArgumentException() {
        }
    }
}
