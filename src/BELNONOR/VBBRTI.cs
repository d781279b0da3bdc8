/*
 * Holds an empty constructor and a run method that does nothing.
 */
using Microsoft.VisualBasic;
using System.Data; using System.Diagnostics; using System;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR {
	public class VBBRTI {
		


		public VBBRTI() {

		}


		public void run() {
			
		} 

	}
}
