/*
 * Defines the one-byte command codes of the wire protocol. The registration codes share 'K' and
 * 'P' with the matching event codes, and RMI_INVOKE shares 'I' with EVENT_SETINSTANCE.
 * RemoteObject writes registrations, while the activity loop reads events.
 */
namespace welvinex.protocol
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class WelviNexWireProtocol
	{
		/* input events */
		public const byte EVENT_SETINSTANCE = (byte)'I';
		public const byte SOCKET_HEARTBEAT = (byte)'H';
		
		/* output events */
		public const byte EVENT_ONCREATE = (byte)'C';
		public const byte EVENT_ONCLICK = (byte)'K';
		public const byte EVENT_ONSEEK_PROGRESS_CHANGED = (byte)'P';
		
		/* listener registration */
		public const byte EVENT_REGISTER_ONCLICK = (byte)'K';
		public const byte EVENT_REGISTER_ONSEEK_CHANGED_LISTENER = (byte)'P';

		/* inout event */
		public const byte RMI_INVOKE = (byte)'I';
		public const byte RMI_TYPE = (byte)'T';
		public const byte RMI_NEW = (byte)'N';
		public const byte RMI_NEW_INIT = (byte)'<';
	}
}
