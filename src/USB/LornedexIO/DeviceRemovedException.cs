/*
 * Exception type with no message or extra data, named for device removal.
 */
using System;

namespace USB.LornedexIO
{
	public class DeviceRemovedException : Exception
	{
		public DeviceRemovedException()
		{
		}
	}
}
