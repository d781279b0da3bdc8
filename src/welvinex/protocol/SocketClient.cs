/*
 * Accepts one client on loopback port 4444 on its own thread, then moves bytes both ways. Network
 * reads go into the input FIFO, and the output buffer is drained to the network on each 50 ms
 * pass. running marks the connected phase; the listener is stopped once a client arrives.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using welvinex;
using lornedex.android;

namespace welvinex.protocol
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SocketClient 
	{
		private TcpClient clientSocket;
		private TcpListener serverSocket;
		private NetworkStream stream;
		private JavaInputStream inputStream;
		private JavaOutputStream outputStream;
		public bool running;
		public bool listening;
		
		/// <summary>
		/// Closes the client when connected; otherwise it stops the listener, which makes a pending
		/// AcceptTcpClient throw.
		/// </summary>
		public void quit() {
			try {
				if (running)
					clientSocket.Close();
				else serverSocket.Stop();
			} catch (Exception e) {}
			running = false;
		}
		
		public bool isConnected() {
			return running;
		}
		
		public JavaInputStream getInputStream() {
			return inputStream;	
		}
		
		public JavaOutputStream getOutputStream() {
			return outputStream;
		}
		
		public void startConnection() {
			Thread thread = new Thread(run);
			thread.Start();
		}
		
		public void run() {
			try {
				serverSocket = new TcpListener(IPAddress.Loopback, 4444);
				serverSocket.Start();
				listening=true;	
				clientSocket =  serverSocket.AcceptTcpClient();
				stream = clientSocket.GetStream();
				// With the 50 ms timeout, Read throws when idle. The inner catch absorbs that, so
				// each pass still reaches the output drain.
				stream.ReadTimeout = 50;
				inputStream = new JavaInputStream();
				outputStream = new  JavaOutputStream();
				Console.WriteLine("Connecting App");
				running = true;
				serverSocket.Stop();

				byte[] b = new byte[1000];
				while (running) {
					try {
						int nb = stream.Read(b, 0, 1000);
						// A zero-byte read means the peer closed the connection, which ends the
						// loop.
						if (nb != 0) {
							inputStream.write(b, nb);
						} else {
							running = false;
							clientSocket.Close();
							break;
						}
					} catch (Exception e) {
					}
					outputStream.write(stream);
					Thread.Sleep(50);
				}
			} catch (Exception e) {
				Console.WriteLine("Exiting " + e.ToString());
			}
		}		
	}
}
