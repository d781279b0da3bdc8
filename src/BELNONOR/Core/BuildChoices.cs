namespace BELNONOR.Core
{
	/// <summary>
	/// The build flags a run starts with: a plain build, or one for the emulator.
	/// </summary>
	public static class BuildChoices
	{
		public const int STANDARD = 0;
		public const int EMULATE = BuildInfo.BUILD_EMULATE;
	}
}
