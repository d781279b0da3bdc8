/*
 * Holds PCB layer bit flags and a writable static globalDefaults switch.
 */
using ZalraTro;

namespace ZalraTro {
	//VIRTUAL_BB specific types/enums
	static class modPCB{
		public const short LAYER_GRID = 1;
		public const short LAYER_DRILL = 2;
		public const short LAYER_SILKSCREEN = 4;
		public const short LAYER_TOP = 8;
		public const short LAYER_BOTTOM = 16;
		/// <summary>
		/// 255 sets all eight low bits, which covers every defined layer flag.
		/// </summary>
		public const short LAYER_ALL = 255;
		public static bool globalDefaults;
	}
}
