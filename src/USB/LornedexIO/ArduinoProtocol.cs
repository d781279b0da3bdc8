/*
 * Emulates, in software, the device side of an STK-style programming exchange and collects the
 * flash pages written to it. RequestResponse appends incoming bytes to _fifoIn and calls Decode,
 * which skips bytes until the two-byte preamble. ProcessProtocol then handles one command at a
 * time, framing each reply with STK_INSYNC and STK_OK in _outBuffer. Page writes land in _rom and
 * as address-tagged blocks in _addressedBlocks. STK_LEAVE_PROGMODE ends decoding and marks an
 * update if any page arrived; GetIntelHex then passes those blocks with licences, token and
 * counter to the app engine.
 */
using System.Diagnostics;
using com.solvaria.interfaces;
using System;
using System.Collections.Generic;

namespace USB.LornedexIO
{
	public class ArduinoProtocol
	{
		private const int STK_OK = 16;
		private const int STK_FAILED = 17;
		private const int STK_UNKNOWN = 18;
		private const int STK_NODEVICE = 19;
		private const int STK_INSYNC = 20;
		private const int STK_NOSYNC = 21;
		private const int ADC_CHANNEL_ERROR = 22;
		private const int ADC_MEASURE_OK = 23;
		private const int PWM_CHANNEL_ERROR = 24;
		private const int PWM_ADJUST_OK = 25;
		private const int CRC_EOP = 32;
		private const int STK_GET_SYNC = 48;
		private const int STK_GET_SIGN_ON = 49;
		private const int STK_SET_PARAMETER = 64;
		private const int STK_GET_PARAMETER = 65;
		private const int STK_SET_DEVICE = 66;
		private const int STK_SET_DEVICE_EXT = 69;
		private const int STK_ENTER_PROGMODE = 80;
		private const int STK_LEAVE_PROGMODE = 81;
		private const int STK_CHIP_ERASE = 82;
		private const int STK_CHECK_AUTOINC = 83;
		private const int STK_LOAD_ADDRESS = 85;
		private const int STK_UNIVERSAL = 86;
		private const int STK_PROG_FLASH = 96;
		private const int STK_PROG_DATA = 97;
		private const int STK_PROG_FUSE = 98;
		private const int STK_PROG_LOCK = 99;
		private const int STK_PROG_PAGE = 100;
		private const int STK_PROG_FUSE_EXT = 101;
		private const int STK_READ_FLASH = 112;
		private const int STK_READ_DATA = 113;
		private const int STK_READ_FUSE = 114;
		private const int STK_READ_LOCK = 115;
		private const int STK_READ_PAGE = 116;
		private const int STK_READ_SIGN = 117;
		private const int STK_READ_OSCCAL = 118;
		private const int STK_READ_FUSE_EXT = 119;
		private const int STK_READ_OSCCAL_EXT = 120;
		
		private const int SPM_PAGESIZE = 64;
		
		private const int OPTIBOOT_MAJVER = 4;
		private const int OPTIBOOT_MINVER = 4;

		/// <summary>
		/// Input FIFO: decoding reads at _inReadPos with _inLen bytes left, new bytes go in at
		/// _inWritePos, and _inUARTReadPos is a second reader used by UARTReadByte.
		/// </summary>
		byte[] _fifoIn;
		int _inReadPos;
		int _inWritePos;
		int _inLen;
		int _inMarkPos;
		int _inMarkLen;
		int _inUARTReadPos;

		byte[] _outBuffer;
		int _outWritePos = 0;
		int _outReadPos = 0;
		int _address = 0;
		int[] _pageBuffer;
		int[] _rom;
		int _rstVect;
		int _wdtVect;
		bool _updateAvailable;
		int _maxAddress;

		/// <summary>
		/// True from a preamble match until STK_LEAVE_PROGMODE, a bad end-of-packet byte or the
		/// 10-second watchdog; while true, UARTWriteByte output is dropped.
		/// </summary>
		bool _decoding;

		bool _success;

		Stopwatch _watchDogTimer;
		string _hex;

		/// <summary>
		/// One CreateBlock record per programmed page, rebuilt at each preamble match.
		/// </summary>
		private List<byte[]> _addressedBlocks;

		private class Block
		{
			int address;

			byte[] data;
		}

		List<Block> block;

		BelnonorHID _hid;

		private bool _encode;

		int _counter;

		string _token;
		string _licenses;

		CommLog _log;

		IAppEngine _gae;

		public ArduinoProtocol(IAppEngine gae, string licenses, string token, BelnonorHID hid)
		{
			_hid = hid;
			_token = token;
			_licenses = licenses;
			// _rom is indexed by the word address from STK_LOAD_ADDRESS; the input and output
			// buffers are 35000 bytes each.
			_pageBuffer = new int[1024];
			_rom = new int[35000];
			_outBuffer = new byte[35000];
			_fifoIn = new byte[35000];
			_gae = gae;
		}

		/// <summary>
		/// Polls every 100 ms while a session is decoding; the watchdog ends decoding 10 seconds
		/// after the preamble, which bounds the wait.
		/// </summary>
		public bool UpdateAvailable()
		{
			while (_decoding)
			{
				TimeOutDecoding();
				System.Threading.Thread.Sleep(100);
			}
			return _updateAvailable;
		}
		
		public CommLog Log
		{
			set
			{
				_log = value; 
			}
		}
		
		public int AvailableToSend
		{
			get
			{
				return _outWritePos - _outReadPos;
			}
		}
		
		/// <summary>
		/// A ConvertHEX result of 1 counts as success. The program is then returned with the
		/// "Embedded:" prefix, and buffers and the flag are cleared so the same update is not
		/// returned twice. Any other result gives null.
		/// </summary>
		public string GetIntelHex()
		{
			if (_gae.ConvertHEX(_licenses, _token, _counter, _addressedBlocks) == 1)
			{
				_hex = "Embedded:" + _gae.Program; 
				ResetBuffers();
				_updateAvailable = false;
				return _hex;
			}
			return null;
		}

		/// <summary>
		/// Output positions restart at 0 once all output has been read. If the chunk would overrun
		/// _fifoIn, consumed bytes are compacted away first, and bytes still beyond the end are
		/// dropped. With write position 34990, read position 100 and 20 new bytes, compaction
		/// shifts by 100 and leaves write position 34890, so all 20 fit. Returns how many reply
		/// bytes were copied; the rest stays for the next call.
		/// </summary>
		public int RequestResponse(byte[] requestBuffer, int pos, int length, byte[] responseBuffer)
		{
			if (_outReadPos == _outWritePos)
			{
				_outReadPos = 0;
				_outWritePos = 0;
			}
			if (_inWritePos + length > _fifoIn.Length)
			{
				CompactInput();
			}
			length = Math.Max(0, Math.Min(length, _fifoIn.Length - _inWritePos));
			Array.Copy(requestBuffer, pos, _fifoIn, _inWritePos, length);
			_inLen += length;
			_inWritePos += length;
			Decode();
			int responseLen = Math.Min(_outWritePos - _outReadPos, responseBuffer.Length);
			if (responseLen > 0)
			{
				Array.Copy(_outBuffer, _outReadPos, responseBuffer, 0, responseLen);
				_outReadPos += responseLen; 
			}
			return responseLen;
		}

		private void CompactInput()
		{
			// The UART reader moves back with the shift, clamped at zero so it never goes negative.
			int shift = Math.Min(_inReadPos, _inWritePos);
			if (shift <= 0)
			{
				return;
			}
			Array.Copy(_fifoIn, shift, _fifoIn, 0, _inWritePos - shift);
			_inReadPos -= shift;
			_inWritePos -= shift;
			_inUARTReadPos = Math.Max(0, _inUARTReadPos - shift);
		}

		/// <summary>
		/// Returns the byte at the read cursor for offset 0, the only offset used here, or -1 when
		/// fewer than offset+1 bytes are buffered.
		/// </summary>
		private int Peek(int offset)
		{
			if (_inLen <= offset)
			{
				return - 1;
			}
			return _fifoIn[_inReadPos - offset];
		}

		/// <summary>
		/// Every call lowers _inLen and advances the cursor, even on empty input where it only
		/// logs, so callers check Available first. Past the end of _fifoIn it returns -1.
		/// </summary>
		private int Dequeue()
		{
			if (_inLen == 0)
			{
				if (_log != null)
				{
					_log.Send("Illegal Dequeue");
				}
			}
			_inLen--;
			if (_inReadPos >= _fifoIn.Length)
			{
				_inReadPos++;
				return - 1;
			}
			return _fifoIn[_inReadPos++];
		}

		/// <summary>
		/// Bytes are dropped while decoding, so they do not mix into bootloader replies, and also
		/// when the output buffer is full.
		/// </summary>
		public void UARTWriteByte(byte b)
		{
			if (!_decoding && _outWritePos < _outBuffer.Length)
			{
				_outBuffer[_outWritePos++] = b;
			}
		}

		/// <summary>
		/// Reads raw input, protocol bytes included, independent of the decoder's cursor; returns
		/// -1 when it has caught up with the write position.
		/// </summary>
		public int UARTReadByte()
		{
			if (_inUARTReadPos == _inWritePos)
			{
				return - 1; 
			}
			return _fifoIn[_inUARTReadPos++];
		}

		private void WriteByte(byte b)
		{
			if (_outWritePos < _outBuffer.Length)
			{
				_outBuffer[_outWritePos++] = b;
			}
		}

		private int Available
		{
			get
			{
				return _inLen;
			}
			
		}

		/// <summary>
		/// Equals STK_GET_SYNC (0x30) followed by CRC_EOP (0x20).
		/// </summary>
		private static byte[] _preamble = new byte[] {0x30, 0x20};

		/// <summary>
		/// Compares without consuming; Decode checks first that at least two bytes are buffered.
		/// </summary>
		private bool MatchPreamble()
		{
			int pos = _inReadPos;
			for (int i = 0; i < _preamble.Length; i++)
			{
				if (_fifoIn[pos++] != _preamble[i])
				{
					return false;
				}
			}
			return true;
		}

		private void Skip(int len)
		{
			_inReadPos += len;
			_inLen -= len;
		}

		/// <summary>
		/// Keeps the local flag and the HID's encoding in step.
		/// </summary>
		public void SetEncode(bool value)
		{
			_encode = value;
			if (value)
			{
				_hid.EncodeOn();
			}
			else
			{
				_hid.EncodeOff();
			}
		}
		
		public bool Encode
		{
			get
			{
				return _encode;
			}
		}

		/// <summary>
		/// Returns false and consumes nothing when the whole command is not yet buffered, so a
		/// later call retries. Each needed count includes the command byte and the trailing
		/// CRC_EOP, giving 3 for STK_GET_PARAMETER. After a handled command, STK_OK is appended and
		/// true returned.
		/// </summary>
		private bool ProcessProtocol()
		{
			int ch = Peek(0);
			if (ch == - 1)
			{
				return false;
			}
			// After STK_LOAD_ADDRESS the next command is handled as a page write, whatever its
			// first byte.
			if (Encode)
			{
				ch = STK_PROG_PAGE;
			}
			switch (ch)
			{
				case STK_GET_PARAMETER:
					if (Available < 3)
					{
						return false;
					}
					Dequeue();
					if (_log != null)
					{
						_log.Send("STK_GET_PARAMETER");
					}
					int p = Dequeue();
					verifySpace();
					if (p == 0x82)
					{
						WriteByte(4);
					}
					else
						if (p == 0x81)
						{
							WriteByte(4);
						}
						else
						{
							WriteByte(3);
						}
					break;
				
				// skip len bytes, don't know what it does.
				case STK_SET_DEVICE:
					// Command byte, 20 parameter bytes and CRC_EOP.
					if (Available < 22)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_SET_DEVICE");
					}
					Dequeue();
					getNch(20);
					verifySpace();
					break;
				
				case STK_SET_DEVICE_EXT:
					if (Available < 7)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_SET_DEVICE");
					}
					Dequeue();
					getNch(5);
					verifySpace();
					break;

				case STK_LOAD_ADDRESS:
					if (Available < 4)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_LOAD_ADDRESS");
					}
					Dequeue();
					int addr = Dequeue();
					// Low byte first: 0x40 then 0x01 gives 0x0140 (320). Encoding is switched on
					// for the page that follows.
					addr = (addr & 0xff) | (Dequeue() << 8);
					_address = addr;
					SetEncode(true);
					verifySpace();
					break;
				
				case STK_UNIVERSAL:
					// ignore for now, its usually "read signature" and "read osccal", 4 bytes which equals to 00 since we
					// treat write and read as a NOP.
					if (Available < 5 + 1)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_UNIVERSAL");
					}
					Dequeue();
					getNch(4);
					verifySpace();
					WriteByte(0);
					break;
				
				case STK_PROG_PAGE:
					// Command, two length bytes, memory type, 128 data bytes and CRC_EOP: 133
					// bytes in all.
					if (Available < 5 + 128)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_PROG_PAGE");
					}						
					Dequeue();
					programPage();
					break;
				
				case STK_LEAVE_PROGMODE:
					if (Available < 2)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("SUCCESS");
					}						
					Dequeue();

					_success = true;
					verifySpace();
					_decoding = false;
					// An update counts only if at least one page was written.
					if (_maxAddress > 0)
					{
						_updateAvailable = true;
					}
					else
						_updateAvailable = false;

					break;
				
				case STK_GET_SYNC:
					if (Available < 2)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_GET_SYNC");
					}
					Dequeue();
					verifySpace();
					break;

				case STK_READ_PAGE:
					// Command, two length bytes, memory type and CRC_EOP.
					if (Available < 5)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_READ_PAGE");
					}
					Dequeue();
					
					readPage();
					break;
				
				case STK_READ_SIGN:
					if (Available < 2)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("STK_READ_SIGN");
					}
					Dequeue();
					verifySpace();
					// Three fixed bytes go out between STK_INSYNC and STK_OK.
					WriteByte(0x1E);
					WriteByte(0x95);
					WriteByte(0x0F);
					break;
				
				default:
					// Unknown commands are taken as one byte followed by CRC_EOP.
					if (Available < 2)
					{
						return false;
					}
					if (_log != null)
					{
						_log.Send("UKNOWN");
					}
					Dequeue();
					verifySpace();
					break;
				
			}
			WriteByte(STK_OK);
			return true;
		}

		private void ResetBuffers()
		{
			_inLen = 0;
			_inWritePos = 0;
			_inReadPos = 0;
			_inUARTReadPos = 0;
			_outReadPos = 0;
			_outWritePos = 0;
		}
		
		private void TimeOutDecoding()
		{
			// Decoding is given up 10 seconds after the preamble match.
			if (_watchDogTimer != null && _watchDogTimer.ElapsedMilliseconds > 10000)
			{
				_decoding = false;
			}
		}
		
		/// <summary>
		/// Skips bytes one at a time until the preamble. A match starts a new session with a fresh
		/// HID counter, block list, watchdog and _maxAddress. Commands then run until one lacks
		/// data or decoding ends.
		/// </summary>
		public void Decode()
		{
			TimeOutDecoding();
			if (! _decoding)
			{
				while (Available >= _preamble.Length)
				{
					if (MatchPreamble())
					{
						if (_log != null)
						{
							_log.Send("MatchPreamble");
						}
						_counter = _hid.IncrementCounter(); 
						_addressedBlocks = new List<byte[]>(); 
						_watchDogTimer = Stopwatch.StartNew();
						_maxAddress = 0;
						Dequeue();
						Dequeue();

						_decoding = true;
						break;
					}
					Dequeue();
				}
			}
			if (_decoding)
			{
				bool process = true;
				while (process && _decoding)
				{
					process = ProcessProtocol();
				}
			}
		}
		
		/// <summary>
		/// Copies from the start of _outBuffer, so bytes already handed out by RequestResponse are
		/// included.
		/// </summary>
		public byte[] Response()
		{
			byte[] response = new byte[_outWritePos];
			Array.Copy(_outBuffer, response, _outWritePos);
			return response;
		}

		/// <summary>
		/// The do-while consumes at least one byte, so count must be positive.
		/// </summary>
		private void getNch(int count)
		{
			do
			{
				Dequeue();
			}
			while (-- count != 0);
		}

		/// <summary>
		/// Consumes one byte; outside encode mode, anything but CRC_EOP ends decoding. STK_INSYNC
		/// is written either way.
		/// </summary>
		private void verifySpace()
		{
			if (Dequeue() != CRC_EOP && ! Encode)
			{
				_decoding = false;
				if (_log != null)
				{
					_log.Send("Illegal CRC");
				}
			}
			WriteByte(STK_INSYNC);
		}

		/// <summary>
		/// A 4-byte big-endian address followed by 64 words, each low byte first, for 132 bytes;
		/// address 0x0140 starts 00 00 01 40.
		/// </summary>
		private byte[] CreateBlock(int address, int[] rom)
		{
			byte[] block = new byte[4 + SPM_PAGESIZE * 2];
			block[0] = (byte) (address >> 24 & 0xff);
			block[1] = (byte) (address >> 16 & 0xff);
			block[2] = (byte) (address >> 8 & 0xff);
			block[3] = (byte) (address & 0xff);
			int index = 4;
			for (int i = 0; i < SPM_PAGESIZE; i++)
			{
				block[index++] = (byte) (rom[i] & 0xff);
				block[index++] = (byte) (rom[i] >> 8 & 0xff);
			}
			
			return block;
		}
		
		private int getWord()
		{
			// Little-endian: 0x34 then 0x12 gives 0x1234, relying on C#'s left-to-right evaluation
			// of the operands.
			return Dequeue() + (Dequeue() << 8);
		}

		private void putWord(int word)
		{
			WriteByte((byte) (word & 0xff));
			WriteByte((byte) (word >> 8 & 0xff));
		}

		/// <summary>
		/// The byte length is halved to words. Each word comes from _rom at _address, or is 0 past
		/// its end, and _address advances so the next read continues from there. Length 128 yields
		/// 64 words, sent as 128 bytes.
		/// </summary>
		private void readPage()
		{
			Dequeue();
			int len = Dequeue();
			// flush memtype which is unused
			Dequeue();
			verifySpace();
			len = len / 2;
			for (int i = 0; i < len; i++)
			{
				putWord(_address < _rom.Length ? _rom[_address] : 0);
				_address++;
			}
		}
		
		/// <summary>
		/// In encode mode the length is forced to 128 bytes (64 words). Encoding is switched off
		/// after the data, and the final byte is consumed without a CRC_EOP check before STK_INSYNC
		/// is written. The copy into _rom is clipped at its end, but the block always holds the
		/// first 64 words of _pageBuffer. _address is not advanced; _maxAddress keeps the highest
		/// end word address.
		/// </summary>
		private void programPage()
		{
			Dequeue();
			// get length
			int len = Dequeue();

			if (Encode)
			{
				len = SPM_PAGESIZE * 2;
			}
			// flush memtype which is unused
			Dequeue();
			len = len / 2;
			for (int i = 0; i < len; i++)
			{
				_pageBuffer[i] = getWord();
			}
			SetEncode(false);
			Dequeue();				
			WriteByte(STK_INSYNC);

			int count = Math.Max(0, Math.Min(len, _rom.Length - _address));
			if (count > 0)
			{
				Array.Copy(_pageBuffer, 0, _rom, _address, count);
			}

			_addressedBlocks.Add(CreateBlock(_address, _pageBuffer));
			_maxAddress = Math.Max(_maxAddress, _address + len);
		}
	}
}
