/*
 * Mirrors objects on a remote peer over one shared static connection. Each constructed
 * RemoteObject takes the next integer id, is stored at that index in a static list, and writes a
 * creation command naming its id. invokeMethod writes call commands tagged with that id. Listeners
 * are stored at indices that are sent to the peer, and incoming events come back through those
 * indices. initialise must run before anything else.
 */
using System;
using System.Collections.Generic;
using welvinex.protocol;

namespace lornedex.android
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RemoteObject
	{
		
		public interface OnClickListener {
			void onClick(RemoteObject v);
		}
		
		public interface OnSeekBarChangeListener {
			void onProgressChanged(RemoteObject seekBar, int progress, bool fromUser);
			void onStartTrackingTouch(RemoteObject seekBar);
			void onStopTrackingTouch(RemoteObject seekBar);
		} 
		
		/// <summary>
		/// Index of this object in remotedObjects, and the object id written to the peer; it is 0
		/// for the placeholder.
		/// </summary>
		private int id;
		private static RemoteConnection sConnection;
		private static int idSynchronized;
		private static List<RemoteObject> remotedObjects;
		
		private static List<Object> eventListeners;

		/// <summary>
		/// Every other member uses the static connection or lists, so this must run first. Calling
		/// it again drops all objects and listeners and restarts ids at 1.
		/// </summary>
		public static void initialise(RemoteConnection connection) {
			sConnection = connection;
			remotedObjects = new List<RemoteObject>();
			eventListeners = new List<Object>();
			idSynchronized = 1;
			listenerCount = 0;
			remotedObjects.Add(new RemoteObject());
		}
	
		public int getId() {
			return id;
		}
		
		/// <summary>
		/// Throws ArgumentOutOfRangeException for an id with no entry; id 0 returns the placeholder
		/// added by initialise.
		/// </summary>
		public static RemoteObject getRemoteObject(int id) {	
			return remotedObjects[id];
		}
		
		public RemoteObject () {
			id = 0;
		}
		
		/// <summary>
		/// Index that the next registered listener will hold in eventListeners; it is sent to the
		/// peer so that events can name it.
		/// </summary>
		private static int listenerCount = 0;
		
		public void setOnClickListener(OnClickListener listener) {
			eventListeners.Add(listener);
			sConnection.writeByte(WelviNexWireProtocol.EVENT_REGISTER_ONCLICK);
			sConnection.writeByte(listenerCount++);
			sConnection.writeByte(id);
		}
		
		public void setOnSeekBarChangeListener(OnSeekBarChangeListener listener) {
			eventListeners.Add(listener);
			sConnection.writeByte(WelviNexWireProtocol.EVENT_REGISTER_ONSEEK_CHANGED_LISTENER);
			sConnection.writeByte(listenerCount++);
			sConnection.writeByte(id);
		}
		
		/// <summary>
		/// listenerId indexes eventListeners and srcId indexes remotedObjects; a listener stored
		/// under the other interface throws InvalidCastException here.
		/// </summary>
		public static void OnClickEvent(int listenerId, int srcId) {
			((OnClickListener)eventListeners[listenerId]).onClick(remotedObjects[srcId]);
		}
		
		public static void OnSeekBarChange_ProgressChangedEvent(int listenerId, int srcId, int progress, bool fromUser) {
			OnSeekBarChangeListener l = ((OnSeekBarChangeListener)eventListeners[listenerId]);
			RemoteObject srcObject = remotedObjects[srcId];
			l.onProgressChanged(srcObject, progress, fromUser);
		}
		
		/// <summary>
		/// Adds before numbering. After initialise the list holds the placeholder, so the first
		/// object lands at index 1 and takes id 1, which keeps list index equal to id.
		/// </summary>
		private void append() {
			remotedObjects.Add(this);
			id = idSynchronized ++;
		}
		
		public RemoteObject(int typeId) {
			append();
			sConnection.writeByte(WelviNexWireProtocol.RMI_NEW);
			sConnection.writeByte(typeId);
			sConnection.writeByte(id);
		}

		/// <summary>
		/// The activity argument itself is not written; a 0 byte fills the parameter slot, which is
		/// the placeholder's id. This is the only constructor that calls flush.
		/// </summary>
		public RemoteObject(welvinex.WelviNexActivity param, int constructorId) {
			append();
			sConnection.writeByte(WelviNexWireProtocol.RMI_NEW_INIT);
			sConnection.writeByte(constructorId);
			sConnection.writeByte(id);
			sConnection.writeByte(0);
			sConnection.flush();
		}
		
		public RemoteObject(RemoteObject param, int constructorId) {
			append();
			sConnection.writeByte(WelviNexWireProtocol.RMI_NEW_INIT);
			sConnection.writeByte(constructorId);
			sConnection.writeByte(id);
			sConnection.writeByte(param.getId());
		}

		/// <summary>
		/// Both ints are written as two-byte little-endian values through writeShort.
		/// </summary>
		public RemoteObject(int param1, int param2, int constructorId) {
			append();
			sConnection.writeByte(WelviNexWireProtocol.RMI_NEW_INIT);
			sConnection.writeByte(constructorId);
			sConnection.writeByte(id);
			sConnection.writeShort(param1);
			sConnection.writeShort(param2);
		}
		
		/// <summary>
		/// After the object id and method id, the string is written with a two-byte length prefix
		/// by writeString.
		/// </summary>
		public void invokeMethod(String paramStr, int remoteMethodId) {
			sConnection.writeByte(WelviNexWireProtocol.RMI_INVOKE);
			sConnection.writeByte(id);
			sConnection.writeByte(remoteMethodId);
			sConnection.writeString(paramStr);
		}
		
		public void invokeMethod(int paramInt, int remoteMethodId) {
			sConnection.writeByte(WelviNexWireProtocol.RMI_INVOKE);				
			sConnection.writeByte(id);
			sConnection.writeByte(remoteMethodId);
			sConnection.writeShort(paramInt);
		}
		
		public void invokeMethod(RemoteObject param, int remoteMethodId) {
			sConnection.writeByte(WelviNexWireProtocol.RMI_INVOKE);				
			sConnection.writeByte(id);
			sConnection.writeByte(remoteMethodId);
			sConnection.writeByte(param.getId());
		}
	}
}
