/*
 * Serves as the base for source-project sheets, adding language selection, a run/debug mode
 * property, a target device and build handling on top of DesignSheet. HandleDownload stores the
 * component as the target and then calls the subclass's doDownload. BootloaderCOM, the baud rates
 * and Device all read from that stored target, which is null until HandleDownload runs.
 * handleBuild creates a BuildInfo and runs BuildRuntime with it. doReset and doResume forward to
 * the attached debugee when there is one.
 */
using com.solvaria.interfaces;

namespace BELNONOR.Core
{

	public abstract class SourceProjectSheetX : DesignSheet
	{

		public const string LANGUAGE_ARDUINO = "ARDUINO";
		public const string LANGUAGE_DROIDINO = "DROIDINO";
	  public const string LANGUAGE_MPASM = "MPASM";
	  public const string LANGUAGE_XML = "XML";
	  public const string LANGUAGE_ARDUINO_SKETCH = "SKETCH";
		public const string LANGUAGE_ARDUINO_SKETCH_HEADER = "SKETCH_HEADER";
		public const string LANGUAGE_ARDUINO_SKETCH_CPP = "SKETCH_CPP";
		public const string LANGUAGE_BELNONOR = "BELNONOR";

		public const string MODE_RUN = "Run";
		public const string MODE_DEBUG = "Debug";
		protected const int STATE_DESIGN = 0;
		protected const int STATE_RUNNING = 1;
		protected const int STATE_STEPPING = 2;
		protected int state_;

		protected string theLanguage;
		protected bool isBoogieProject = false;


		protected IDebugee thedebugee;

		// SourceProject Only
		protected IopenBELNONORProperty ptyCodeGenerator;
		protected IopenBELNONORProperty ptyDebugReleaseMode;
		protected IopenBELNONORProperty ptyClassPath;
	  private IDXComponentCallback _target;
	  private BuildInfo _buildInfo;

	  protected bool ptyOpenBELNONORProject;


		//
		//Debug Interface
		//
		public abstract void AttachDebugee(IDebugee debugee);
		public abstract void notifyHalt();
		public abstract void doHalt();
		public abstract void doStepOver();
		public abstract void doStep();
		public abstract void doStepOut();
		public abstract void doDownload();
		public abstract void ClearAllBreakpoints();

		public SourceProjectSheetX(BELNONORProjectX parent) : base(parent) { }

		public void HandleDownload(IDXComponentCallback component)
		{
			_target = component;
			doDownload();
		}
		public string BootloaderCOM
		{
			get
			{
				// Has no fallback, so a null target throws here.
				return _target.getPropertyValue("Bootloader COM");
			}
		}
		public IDXComponentCallback Target
		{
			get { return _target; }
		}

		public int BootloaderBaud
		{
			get
			{
				// A missing or non-numeric value, or a null target, is caught and yields 115200.
				try { return int.Parse(_target.getPropertyValue("Bootloader Baud")); }
				catch (System.Exception) { return 115200; }

			}
		}

		public int TerminalBaud
		{
			get
			{
				try { return int.Parse(_target.getPropertyValue("Terminal Baud")); }
				catch (System.Exception) { return 115200; }

			}
		}


		public string Device
		{
			get { return (_target.name); }
		}


		public bool DebugMode
		{
			get
			{
				// Without the property, DebugMode reads false and setting it has no effect.
				if (ptyDebugReleaseMode == null)
					return (false);
				return ptyDebugReleaseMode.Value == MODE_DEBUG;
			}
			set
			{
				if (ptyDebugReleaseMode != null)
				{
					// MPASM always forces Debug, whatever value is assigned.
					if (this.Language == LANGUAGE_MPASM)
					{
						ptyDebugReleaseMode.Value = MODE_DEBUG;
					}
					else if (value)
						ptyDebugReleaseMode.Value = MODE_DEBUG;
					else ptyDebugReleaseMode.Value = MODE_RUN;
				}
			}
		}

		public BuildInfo TargetBuildInfo
		{
			set
			{
				_buildInfo = value;
			}
			get
			{
				return _buildInfo;
			}
		}
		/// <summary>
		/// With no component the flag is 16, which is BUILD_COMPILE_ONLY. With a component it is
		/// BUILD_BINARY, so IsVerify is false. When ptyOpenBELNONORProject is true, no build runs
		/// and the previous _buildInfo is returned, which may be null.
		/// </summary>
		public BuildInfo handleBuild(IDXComponentCallback c)
		{
			if (ptyOpenBELNONORProject == false)
			{
				if (c == null)
				{
					this._buildInfo = new BuildInfo(BELNONORApp, c, BuildInfo.BUILD_COMPILE_ONLY);
				}
				else
				{
					_buildInfo = new BuildInfo(BELNONORApp, c, BuildInfo.BUILD_BINARY);
				}
				this.BuildRuntime(_buildInfo);
			}
			return (_buildInfo);
		}
		public void doReset()
		{
			// Does nothing when no debugee is attached; doResume behaves the same way.
			if (thedebugee != null)
				thedebugee.reset();
		}
		public void doResume()
		{
			if (thedebugee != null)
				thedebugee.go();
		}

		public string Language
		{
			set
			{
				this.theLanguage = value;
				// "BOO" is an alias for BELNONOR. Any other value outside the cases below,
				// including XML and the sketch header and cpp values, becomes ARDUINO.
				if (this.theLanguage == "BOO")
					this.theLanguage = LANGUAGE_BELNONOR;
				// Reset before the switch so that only the BELNONOR case leaves it true.
				this.isBoogieProject = false;
				switch (this.theLanguage)
				{
					case LANGUAGE_ARDUINO:
					case LANGUAGE_ARDUINO_SKETCH:
					case LANGUAGE_MPASM:
					case LANGUAGE_DROIDINO:
						break;
					case LANGUAGE_BELNONOR:
						this.isBoogieProject = true;
						break;
					default:
						this.theLanguage = LANGUAGE_ARDUINO;
						break;
				}
			}
			get { return (this.theLanguage); }
		}
		public int State
		{
			set { state_ = value; }
			get { return state_; }
		}

	}
}
