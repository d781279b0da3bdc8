/*
 * Runs a sketch whose user interface lives on a connected phone. startLocalServer launches an
 * external Java process, then a background thread waits for the socket client to accept the phone.
 * That thread wires RemoteObject to the connection and polls for event bytes. onCreate, click and
 * seek-bar events go either straight to this class or through eventRegistry, and this class is
 * itself the click and seek-bar listener. quit kills the process and clears running, which ends
 * the polling.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using lornedex.compatibility.arduino;
using lornedex.android;
using welvinex.protocol;

namespace welvinex
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class WelviNexActivity : Arduino, RemoteObject.OnClickListener, RemoteObject.OnSeekBarChangeListener  
	{	
		
		private SocketClient client;
		private RemoteConnection mConnection;
		
		/// <summary>
		/// Cleared by quit or by a failed flush; both the connection wait loop and the event loop
		/// stop on it.
		/// </summary>
		private bool running;
		/// <summary>
		/// The placeholder at index 0 of RemoteObject's list, so calls made through it go out with
		/// object id 0.
		/// </summary>
		private RemoteObject remoteThis;
		private bool started;

		internal System.Diagnostics.ProcessStartInfo mGAEConnection;
		internal System.Diagnostics.Process mGAEProcess;

		string appId;

		public WelviNexActivity()
		{
			this.running = true;
		}
		
		
		public void launchGAEConnection(string appId, string sdk, string jdk) {
			this.appId = appId;
			// The working directory is the sdk folder, so the relative classpath entries resolve
			// under it.
			string SDK_JAVA_TOOLS_NAME = sdk + "\\";

			// The launcher path has javaw.exe replaced by java.exe, and appId is passed as the
			// main class argument.
			mGAEConnection = new System.Diagnostics.ProcessStartInfo(jdk.Replace("javaw.exe", "java.exe"));
						
			String cmd = "-cp ./lornedex-sdk/lornedex-PRG.jar;./welvinex/welvinex-CLOUD.jar;./web/httpclient-4.2.5.jar;./web/httpcore-4.2.4.jar;./web/java-json.jar;./web/commons-codec-1.8.jar;./web/commons-io-2.4.jar;./web/commons-lang3-3.1.jar;./web/commons-logging-1.1.3.jar welvinex.wave.GAESocketConnector " + appId;

			mGAEConnection.Arguments = cmd;
			mGAEConnection.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
			mGAEConnection.WorkingDirectory = SDK_JAVA_TOOLS_NAME;
			mGAEConnection.CreateNoWindow= false;
			mGAEConnection.UseShellExecute = true;
			mGAEProcess = System.Diagnostics.Process.Start(mGAEConnection);
		}

		private void mGAEProcess_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
		{
			try {
				Console.WriteLine (e.Data);
			} catch (Exception ex) {}
		}

		public void startLocalServer(string appId, string sdk, string jdk)
		{
			launchGAEConnection(appId, sdk, jdk);
			// Pauses 500 ms between launching the process and starting the connection thread.
			Thread.Sleep(500);
			Thread thread = new Thread(connectionThread);
			thread.Start();
		}
		
		public void connectionThread() {
			client = new SocketClient();
			client.startConnection();
			
			bool told = false;
			// Polls every 100 ms until SocketClient's run has accepted a client; a quit during the
			// wait stops the listener and returns.
			while(!client.isConnected()) {
				Thread.Sleep(100);
				if (!running) { client.quit(); return; }
				// Said once while no phone has connected; the sketch goes on without it.
				if (!told && listener != null) listener.writeStdOut("WelviNex: no phone connected\r\n");
				// Set after the first pass even when listener is null, so the message is written
				// at most once.
				told = true;
			}
						
			if(client.isConnected()) {
				// Wraps SocketClient's queue-backed streams rather than the socket; SocketClient's
				// own thread moves bytes between them and the network.
				mConnection = new RemoteConnection(client.getInputStream(), client.getOutputStream());
								
				// Must happen before any RemoteObject is built or any event is dispatched.
				RemoteObject.initialise(mConnection);
				
				remoteThis = RemoteObject.getRemoteObject(0);
				
				int count=0;
				while(running) {
					// A non-waiting read returns -1 when nothing is queued, while an event's
					// argument bytes are read with waiting.
					int readByte = mConnection.readByte(false);
						
					if (readByte != -1) {
						
						switch (readByte) {
							case WelviNexWireProtocol.EVENT_ONCREATE: 
								if (eventRegistry == null) {
									onCreate(remoteThis);
								} else eventRegistry.registerEvent("onCreate", remoteThis);
								break;
							case WelviNexWireProtocol.EVENT_ONCLICK:
								// Arguments are the listener index, then the source object id,
								// matching OnClickEvent.
								RemoteObject.OnClickEvent(mConnection.readByte(true), mConnection.readByte(true));
								break;
							case WelviNexWireProtocol.EVENT_ONSEEK_PROGRESS_CHANGED:
								// Progress arrives as two little-endian bytes, and fromUser is
								// always passed as false.
								RemoteObject.OnSeekBarChange_ProgressChangedEvent(mConnection.readByte(true), mConnection.readByte(true), mConnection.readShort(), false);
								break; 
						}				
					}
					
					Thread.Sleep(50);
					
					count++;
					// Every 20 passes, about once a second given the 50 ms sleep, a flush is
					// tried; an exception ends the loop.
					if (count==20) {
						count = 0;
						try {
							client.getOutputStream().flush();
						} catch (Exception e) {
							// connection lost
							running=false;
						}
					}
				}
				// Stops SocketClient's read loop once this loop ends.
				client.running = false;

			}
		}
		 
		/** quit / stop running */
		public override void quit() {
			// Kills the external process if it is still running, then clears running so
			// connectionThread exits at its next check.
			if (mGAEProcess!=null)
				if (!mGAEProcess.HasExited) {
					mGAEProcess.Kill();
				}
			mGAEProcess = null;

			this.running = false;

			// call Arduino.quit() 
			base.quit ();
		}

		
		/// <summary>
		/// Called from the connection thread for EVENT_ONCREATE only when eventRegistry is null.
		/// </summary>
		public virtual void onCreate(RemoteObject savedInstanceState) {
			Console.WriteLine("onCreate");
		}
		
		public virtual void invokeMethod(RemoteObject obj, int id) {
			remoteThis.invokeMethod(obj, id);
		}
		
		/// <summary>
		/// Invokes remote method 0 on the activity, passing content's id.
		/// </summary>
		public virtual void setContentView(RemoteObject content) {
			remoteThis.invokeMethod(content, 0);	
		}
		
		public override void setup () {
			base.setup();
		}
		
		/// <summary>
		/// Throws NullReferenceException if eventRegistry is null.
		/// </summary>
		public virtual void onClick(RemoteObject v) {
			eventRegistry.registerEvent("onClick", v);
		}
		
		public void onProgressChanged(RemoteObject seekBar, int progress, bool fromUser) {
			eventRegistry.registerEvent("onProgressChanged", seekBar, progress, fromUser);
		}
		
		public void onStartTrackingTouch(RemoteObject seekBar) {
		}
		
		public void onStopTrackingTouch(RemoteObject seekBar) {
		}
		
	}
}
