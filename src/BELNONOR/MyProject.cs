namespace BELNONOR.My
{
	/// <summary>
	/// The VB "My" objects the translated code reaches: the forms the program shows by their
	/// default instance, and the computer's name.
	/// </summary>
	internal static class MyProject
	{
		public static class Forms
		{
			private static BELNONOROptions options_;

			public static BELNONOROptions BELNONOROptions
			{
				get
				{
					if (options_ == null || options_.IsDisposed)
						options_ = new BELNONOROptions();
					return options_;
				}
			}
		}

		public static class Computer
		{
			public static string Name
			{
				get { return System.Environment.MachineName; }
			}
		}
	}
}
