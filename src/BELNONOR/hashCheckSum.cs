/*
 * Builds a 16-bit checksum over a byte stream in which successive bytes fall alternately into the
 * high and low halves of each 16-bit word. Bytes enter through put_byte, put_int16 or checkString,
 * and each passes through check. check adds the byte to a running total, weighted by 256 in the
 * high position, and also into separate 8-bit Hi and Lo bytes with end-around carry. getCheckSum
 * folds the total to 16 bits with carry wraparound, and isAValidChecksum tests it against 65535.
 * The inverted-byte getters give the complement bytes of the folded sum. Reset and construction
 * start at the high position.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace BELNONOR
{
    public class hashCheckSum
    {
        /// <summary>
        /// When true, the next byte goes into the high half; check toggles it after every byte.
        /// </summary>
        private bool myCheckHigh;
        /// <summary>
        /// Running total that is never folded when stored; folding into 16 bits happens only in
        /// getCheckSum.
        /// </summary>
        private int myChecksum;
        /// <summary>
        /// Number of bytes passed to check; reset_Renamed does not clear it.
        /// </summary>
        private int myCount;
        /// <summary>
        /// Separate 8-bit halves kept with their own end-around carry, apart from myChecksum; getHi
        /// and getLo return them.
        /// </summary>
        private int myChecksumHi;
        private int myChecksumLo;
        /// <summary>
        /// Copies every field from the arguments; the ref parameters are only read.
        /// </summary>
        public void constructor(ref bool CheckHigh, ref int Checksum, ref int count, ref int ChecksumHi, ref int ChecksumLo)
        {

            var _with45 = this;

            _with45.myCheckHigh = CheckHigh;
            _with45.myChecksum = Checksum;
            _with45.myCount = count;
            _with45.myChecksumHi = ChecksumHi;
            _with45.myChecksumLo = ChecksumLo;

        }
        /// <summary>
        /// Creates a new instance and overwrites its fresh state with this one's fields, so later
        /// check calls on either copy do not affect the other.
        /// </summary>
        public hashCheckSum clone()
        {
            hashCheckSum clone = default;
            var _with46 = this;

            clone = new hashCheckSum();
            clone.constructor(ref _with46.myCheckHigh, ref _with46.myChecksum, ref _with46.myCount, ref _with46.myChecksumHi, ref _with46.myChecksumLo);

            return clone;
        }
        public int getHi()
        {
            int getHiRet = default;
            getHiRet = this.myChecksumHi;
            return getHiRet;
        }
        public int getLo()
        {
            int getLoRet = default;
            getLoRet = this.myChecksumLo;
            return getLoRet;
        }
        public int count
        {
            get
            {
                int countRet = default;
                countRet = this.myCount;

                return countRet;
            }
        }
        /// <summary>
        /// Complements the high byte of the folded sum; for example, a checksum of 0x1234 gives
        /// 0x12, which inverts to 0xED.
        /// </summary>
        public int getHighByteInverted()
        {
            int getHighByteInvertedRet = default;
            object arguoffset = null;
            getHighByteInvertedRet = (~(this.getCheckSum(ref arguoffset) / 256)) & 255;
            return getHighByteInvertedRet;
        }
        /// <summary>
        /// Complements the low byte of the folded sum; for example, 0x1234 gives 0x34, which
        /// inverts to 0xCB.
        /// </summary>
        public int getLowByteInverted()
        {
            int getLowByteInvertedRet = default;
            object arguoffset = null;
            getLowByteInvertedRet = (~this.getCheckSum(ref arguoffset)) & 255;
            return getLowByteInvertedRet;
        }
        public void put_byte(ref int tx)
        {
            check(ref tx);
        }
        /// <summary>
        /// Sends the high byte first and then the low byte; for example, 0x1234 feeds 0x12 and then
        /// 0x34.
        /// </summary>
        public void put_int16(ref int tx)
        {
            var _with52 = this;
            int part = tx / 256 & 255;
            _with52.check(ref part);
            part = tx & 255;
            _with52.check(ref part);
        }
        /// <summary>
        /// The overflow test relies on b being in the range 0 to 255. In the high position, Hi
        /// becomes (Hi + b) &amp; 255, and a result smaller than b means the addition wrapped, so
        /// the carry wraps into Lo. For example, Hi 0xF0 plus b 0x20 gives 0x10, which is less than
        /// 0x20, so Lo is incremented. If Lo then wraps to 0, Hi is incremented without masking.
        /// The low position mirrors this.
        /// </summary>
        public void check(ref int b)
        {
            var _with53 = this;
            if (_with53.myCheckHigh)
            {
                _with53.myChecksum = _with53.myChecksum + b * 256;
                _with53.myChecksumHi = (short)(_with53.myChecksumHi + b & 255);
                if (_with53.myChecksumHi < b)
                {
                    //high byte overflowed!
                    _with53.myChecksumLo = (short)(_with53.myChecksumLo + 1 & 255);
                    if (_with53.myChecksumLo == 0)
                        _with53.myChecksumHi = _with53.myChecksumHi + 1;
                }
            }
            else
            {
                _with53.myChecksum = _with53.myChecksum + b;
                _with53.myChecksumLo = (short)(_with53.myChecksumLo + b & 255);
                if (_with53.myChecksumLo < b)
                {
                    //low byte overflowed!
                    _with53.myChecksumHi = (short)(_with53.myChecksumHi + 1 & 255);
                    if (_with53.myChecksumHi == 0)
                        _with53.myChecksumLo = _with53.myChecksumLo + 1;
                }
            }
            // Alternating the position after each byte makes consecutive bytes form big-endian
            // 16-bit words.
            _with53.myCheckHigh = !_with53.myCheckHigh;
            _with53.myCount = _with53.myCount + 1;
        }
        /// <summary>
        /// A non-null offset is added to the total with Visual Basic object addition before
        /// folding. The loop then adds the bits above 16 back into the low 16 bits until nothing
        /// remains above them. For example, 0x1FFFE folds to 0xFFFE + 1 = 0xFFFF, and 0x2FFFF folds
        /// to 0x10001 and then to 0x0002.
        /// </summary>
        public int getCheckSum([System.Runtime.InteropServices.Optional()][DefaultParameterValue(null)] ref object offset)
        {
            int getCheckSumRet = default;
            var _with54 = this;
            if (!Information.IsNothing(offset))
            {
                getCheckSumRet = Conversions.ToInteger(Operators.AddObject(_with54.myChecksum, offset));
            }
            else
            {
                getCheckSumRet = _with54.myChecksum;
            }
            while (getCheckSumRet / 65536 != 0)
            {
                getCheckSumRet = (ushort)(getCheckSumRet & 65535) + getCheckSumRet / 65536;  // 1's-complement add!
            }

            return getCheckSumRet;
        }
        /// <summary>
        /// Valid means the folded sum, including any offset, is exactly 65535, that is, all ones in
        /// 16 bits.
        /// </summary>
        public bool isAValidChecksum([System.Runtime.InteropServices.Optional()][DefaultParameterValue(null)] ref object offset)
        {
            bool isAValidChecksumRet = default;
            var _with55 = this;
            if (!Information.IsNothing(offset))
            {

                isAValidChecksumRet = (_with55.getCheckSum(ref offset) == 65535);
            }
            else
            {
                object arguoffset = null;
                isAValidChecksumRet = (_with55.getCheckSum(ref arguoffset) == 65535);
            }

            return isAValidChecksumRet;
        }
        /// <summary>
        /// Returns to the high position with all sums zero, so the next byte starts a new 16-bit
        /// word.
        /// </summary>
        public void reset_Renamed()
        {
            var _with56 = this;
            _with56.myCheckHigh = true;
            _with56.myChecksum = 0;
            _with56.myChecksumHi = 0;
            _with56.myChecksumLo = 0;
        }
        void Class_Initialize_Renamed()
        {
            reset_Renamed();
        }
        public hashCheckSum()
        {
            Class_Initialize_Renamed();
        }

        /// <summary>
        /// Walks the string with 1-based Mid and feeds each character's Asc code to put_byte as one
        /// byte; a null or empty string has length 0 and adds nothing.
        /// </summary>
        public void checkString(ref string s)
        {
            int j = Strings.Len(s);
            int i = 1;
            while (i <= j)
            {
                int code = Strings.Asc(Strings.Mid(s, i, 1));
                this.put_byte(ref code);
                i = i + 1;
            }
        }


    }
}
