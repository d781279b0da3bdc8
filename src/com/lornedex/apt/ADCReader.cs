namespace com.lornedex.apt
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class ADCReader
	{
		/// <summary>
		/// Channel numbers fit in bits 0-3, which leaves bit 4 upward free for the READ_* flags.
		/// </summary>
		public const int ADC_CHANNEL0 = 0;
		public const int ADC_CHANNEL1 = 1;
		public const int ADC_CHANNEL2 = 2;
		public const int ADC_CHANNEL3 = 3;
		public const int ADC_CHANNEL4 = 4;
		public const int ADC_CHANNEL5 = 5;
		public const int ADC_CHANNEL6 = 6;
		public const int ADC_CHANNEL7 = 7;
		public const int ADC_CHANNEL8 = 8;
		public const int ADC_CHANNEL9 = 9;
		public const int ADC_CHANNEL10 = 10;
		public const int ADC_CHANNEL11 = 11;
		public const int ADC_CHANNEL12 = 12;
		public const int ADC_CHANNEL13 = 13;
		public const int ADC_CHANNEL14 = 14;
		public const int ADC_CHANNEL15 = 15;
		
		/// <summary>could be used as a combinator with read in order to obtain
		/// only the int part of the ADC
		/// </summary>
		public const int READ_INT = 1 << 4;
		public const int READ_INT_BIT = 4;
		public const int READ_LSB = 1 << 5;
		public const int READ_LSB_BIT = 5;
		public const int READ_MSB = 1 << 6;
		public const int READ_MSB_BIT = 6;
		
		/// <summary> used to obtain a raw ADC sample, and can block. It is illegal for
		/// any of the other ADC operations to be initiated until either the sample
		/// has completed (at which point this poll method will return), or the
		/// ADC finish interupt has occured (on AVRs).
		/// 
		/// to change channel use change channel, and then poll.
		/// </summary>
		/// <returns> the ADC sample, a 10-bit int.
		/// </returns>
		public abstract int getSample();
		/// <summary> changes the current ADC channel, see CHANNEL_ADC constants for possibility.
		/// </summary>
		/// <param name="">:the ADC channel to change to.
		/// 
		/// </param>
		/// <returns> true if the change succeeded, false if not.
		/// 
		/// </returns>
		public abstract void  setChannel(int channel);
		
		
		/// <summary> reads the current value of the ADC, according to the flags to or'ed-
		/// READ_INT, READ_LSB, or READ_MSB. READ_INT returns only the integer,
		/// and is useful for massively accurate hardware, where the
		/// rounding of the msb, lsb wouldn't be significant.
		/// </summary>
		/// <returns> the raw sample.
		/// 
		/// </returns>
		public abstract int read();
	}
}
