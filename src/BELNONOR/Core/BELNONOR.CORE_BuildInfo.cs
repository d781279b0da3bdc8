/*
 * Carries the options for one build: a bit set of flags, plus the app, an optional target
 * component, a standard IO object and a binary name. Both constructors OR in BUILD_FIRSTPASS, so
 * every new instance starts as a first pass. Only IsFirstPass and IsCurrentSheet can change their
 * bit later. The other flags are fixed at construction and Flag exposes the raw value.
 */
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
	public class BuildInfo
	{
		public const int BUILD_FIRSTPASS = 0x00000002;
		public const int BUILD_CURRENTSHEET = 0x00000004;
		public const int BUILD_GENERATE_CODE = 0x00000008;
		public const int BUILD_COMPILE_ONLY = 0x00000010;
		public const int BUILD_WELVINEX = 0x00000020;
		public const int BUILD_EMULATE = 0x00000040;
		public const int BUILD_BINARY = 0x00000080;
		private int flags = 0;

	  public IVBBApp AppInfo
	  {
		  get;
	  private set;
	  }

	  public IopenBELNONORExec StandardIO { get; set; }

	  public BuildInfo(IVBBApp app, int flags)
		{
			this.flags = flags | BUILD_FIRSTPASS;
		  this.AppInfo = app;
		}

		public BuildInfo(IVBBApp app, IDXComponentCallback c, int flags)
		{
			this.flags = flags | BUILD_FIRSTPASS;
			Target = c;
		  this.AppInfo = app;
		}

	  public IDXComponentCallback Target
	  {
		  get;
		  set;
	  }

	  public bool IsFirstPass
		{
			set
			{
				// Setting the bit and then XOR-ing it when value is false clears it whatever it
				// was before. For example, flags 0x06 set to false gives 0x06 | 0x02 = 0x06, then
				// 0x06 ^ 0x02 = 0x04.
				flags = flags | BUILD_FIRSTPASS;
				if (!value)
				{
					flags = flags ^ BUILD_FIRSTPASS;
				}
			}
			get
			{
				return ((flags & BUILD_FIRSTPASS) == BUILD_FIRSTPASS);
			}

		}

		public bool IsCurrentSheet
		{
			set
			{
				flags = flags | BUILD_CURRENTSHEET;
				if (!value)
				{
					flags = flags ^ BUILD_CURRENTSHEET;
				}
			}
			get
			{
				return ((flags & BUILD_CURRENTSHEET) == BUILD_CURRENTSHEET);
			}

		}

		public bool IsCodeGeneration
		{
			get
			{
				return ((flags & BUILD_GENERATE_CODE) == BUILD_GENERATE_CODE);
			}


		}

		public bool IsCompileOnly
		{
			get
			{
				return ((flags & BUILD_COMPILE_ONLY) == BUILD_COMPILE_ONLY);
			}


		}

		public bool IsEmulate
		{
			get
			{
				return ((flags & BUILD_EMULATE) == BUILD_EMULATE);
			}


		}

		public bool IsWelviNex
		{
			get
			{
				return ((flags & BUILD_WELVINEX) == BUILD_WELVINEX);
			}


		}

		public bool IsVerify
		{
			get
			{
				// The test is inverted: a build counts as verify whenever BUILD_BINARY is absent,
				// so a compile-only BuildInfo (flag 0x10) reports IsVerify true.
				return ((flags & BUILD_BINARY) != BUILD_BINARY);
			}


		}

		public string Binary { get; set; }

		public int Flag
		{
			get { return flags; }
		}
	}

}
