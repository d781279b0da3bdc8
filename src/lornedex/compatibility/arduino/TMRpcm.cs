/*
 * Plays WAV files for sketch code through NAudio, looking them up under the parent Arduino's Path.
 * play starts a fresh WaveOut and reader after quit() tears down the previous output. When a file
 * ends on its own with looping on, the stopped handler only sets restart, and a later Tick call
 * plays it again from the stored start second. manualStop separates stops requested by pause, quit
 * or play from a file running out, and volume_ is kept even while nothing is playing.
 */
using System;
using IQuit = com.solvaria.interfaces.IQuit;
using NAudio.Wave;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
	
	[ComVisible(true)]
	public class TMRpcm:IQuit
	{
		private WaveOut waveOut;
		private Arduino parent;
		/// <summary>
		/// Volume step from 0 to 7; setVolume turns it into (step+1)/8, so 7 gives full volume 1.0
		/// and 0 still gives 0.125, not silence.
		/// </summary>
		private int volume_ = 7;
		private int loop_;
		private WaveFileReader reader = null;
		private int startSeconds = 0;
		private bool manualStop = false;
		public  int speakerPin;
		private String playingFilename;
		private bool restart;
		private bool isPaused = false;
		private bool wavIsPlaying = false;
		
		public TMRpcm()
		{
            
		}
		
		public TMRpcm(Arduino arduino):base()
		{
			this.parent = arduino;
			arduino.addQuitListener(this);
		}
		
		
		public void  play(String fileName)
		{
			play(fileName, 0);
		}
		
		/// <summary>
		/// Acts on the restart flag set by the stopped handler and replays from startSeconds rather
		/// than from zero; without regular Tick calls a looped file never restarts.
		/// </summary>
		public void  Tick()
		{
			if (restart)
			{
				play(this.playingFilename, this.startSeconds);
				restart = false;
			}
		}
		
		/// <summary>
		/// Clears manualStop and wavIsPlaying on every stop, so a manual stop suppresses only the
		/// one restart that would follow it.
		/// </summary>
		private void waveOut_PlaybackStopped(object sender, StoppedEventArgs e)
		{
				if (!manualStop)
				{
					if (loop_ == 1)
					{
						restart = true;
					}
				}
				manualStop = false;
				wavIsPlaying = false;
			
		}
		
		/// <summary>
		/// Toggles playback: a playing file is paused with manualStop left true, and a paused one
		/// resumes; isPlaying still reports 1 while paused because only the stopped handler clears
		/// wavIsPlaying.
		/// </summary>
		public void  pause()
		{
			manualStop = true;
			if (waveOut != null)
			{
				if (waveOut.PlaybackState == PlaybackState.Playing)
				{
					waveOut.Pause();
				}
                else if(waveOut.PlaybackState == PlaybackState.Paused)
                {
                    waveOut.Resume();
                    manualStop = false;
                    wavIsPlaying = true;
                }
			}

		}
		public void  quality(int quality)
		{
		}
		/// <summary>
		/// Zero steps the volume down by one and any other value steps it up by one; setVolume
		/// clamps, so an increase from 7 stays at 7.
		/// </summary>
		public void  volume(int vol)
		{
			if (vol == 0)
			{
				setVolume(volume_ - 1);
			}
			else
			{
				setVolume(volume_ + 1);
			}
		}
		public int isPlaying()
		{
            if (wavIsPlaying)
            {
                return 1;
            }
            else
            {
                return 0;
            }
				
		}
		/// <summary>
		/// Only the value 1 makes the stopped handler request a restart.
		/// </summary>
		public void loop(int value)
		{
            loop_ = value;
		}
		
		public void  setVolume(int value)
		{
			volume_ = value;
			volume_ = Math.Min(volume_, 7);
			volume_ = Math.Max(volume_, 0);
			if (waveOut != null)
			{
				waveOut.Volume = (volume_ + 1f) / 8f;
			}
		}
		
		public void  play(String fileName, int seconds)
		{
			quit();
			manualStop = false;
			isPaused = false;
			this.playingFilename = fileName;
			// Plain concatenation, so Path must end in a separator for a bare file name to
			// resolve; a missing file is skipped with no message.
			fileName = parent.Path + fileName;
			
			if (System.IO.File.Exists(fileName))
			{
				this.startSeconds = seconds;
				waveOut = new WaveOut();
				reader = new WaveFileReader(fileName);
				// WaveStream.Skip counts whole seconds, so the start offset cannot be finer than
				// one second.
				reader.Skip(seconds);
				try
				{
					waveOut.Init(reader);
				}
				catch (DllNotFoundException)
				{
					// WaveOut plays through winmm, which only Windows has (not Mono): the file is
					// not played and the console says so. Its finalizer would call winmm again.
					GC.SuppressFinalize(waveOut);
					waveOut = null;
					reader.Dispose();
					if (parent.listener != null)
						parent.listener.writeStdOut("TMRpcm cannot play " + fileName + ": this system has no wave output (winmm)\r\n");
					return;
				}
                waveOut.Volume = (volume_ + 1f) / 8f;
                waveOut.PlaybackStopped += new EventHandler<StoppedEventArgs>(waveOut_PlaybackStopped);
				waveOut.Play();
                wavIsPlaying = true;
			}
		}
		
		public void  stopPlayback()
		{
			quit();
		}
		
		public void  disable()
		{
			quit();
		}
		
		public void  quit()
		{
			// Marks the stop as manual before disposing, so if the stopped handler runs afterward
			// it does not set restart.
			manualStop = true;
			if (waveOut != null)
				waveOut.Dispose();

			waveOut = null;
		}
	}
}
