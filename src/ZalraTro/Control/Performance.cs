using System;
using System.Diagnostics;
using System.Collections;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro.Control
{
	/// <summary>
	/// This singleton class maintains performance borthered statistics
	/// </summary>
	public class Performance
	{
		// performance statistics
		private int drawCount_ = 0;
		private int bltCount_ = 0;

		// the number of draws performed
		public int DrawCount
		{
			get {return drawCount_;}
		}

		// the number of blts performed
		public int BltCount
		{
			get {return bltCount_;}
		}

		//
		// Single Instance of this class
		//
		static Performance Instance;

		//
		// This routine returns the Instance pointer
		//
		public static Performance GetInstance()
		{
			if (Instance==null)
			{
				Instance = new Performance();
			}
			return Instance;
		}

		//
		// increment the draw and blt counters
		//
		public void IncDrawCount() { drawCount_++;}
		public void IncBltCount() {bltCount_++;}

		//
		// Some activity averagers
		//
		public Averager drawAvg = new Averager();
		public Averager bltAvg = new Averager();

		//
		// Some Stop watches
		//
		Hashtable sws = new Hashtable();
		public Queue metrics = new Queue();
		Stopwatch swLog = new Stopwatch();

		//
		// append the time spend in the draw and blt
		//
		public void appendDrawTime(int t) {drawAvg.Append(t);}
		public void appendBltTime(int t) {bltAvg.Append(t);}

		//
		// some static metric data that we will get only once
		//
		static int uniqueId=0;

		//
		// other metrics
		//
		public void Reset()
		{
			drawCount_ = 0;
			bltCount_ = 0;
			// Fresh averagers also clear min and max. References held to the old ones stop
			// updating.
			drawAvg = new Averager();
			bltAvg = new Averager();
		}

		//
		// class used to calculate the running averages over a 10 observations
		//
		public class Averager
		{
			private int[] values = new int[11];
			private int index=0;
			private int avg=0;
			private int max=int.MinValue;
			private int min=int.MaxValue;
			public void Append(int v)
			{
				// avg holds the sum of the last ten values, not their mean. The outgoing slot must
				// be subtracted before it is overwritten. Unfilled slots count as zero.
				avg -= values[index];
				avg += v;
				values[index] = v;
				index++;
				// Minimum and maximum cover every value since this averager was created, not only
				// the last ten.
				max = Math.Max(v,max);
				min = Math.Min(v,min);
				index %= 10;
			}
			public string Range
			{
				// Integer division of the window sum: three appends of 5 give 15 and show "1 [5 to
				// 5]".
				get{ return BELNONORConverter.ToString(avg/10)+" ["+BELNONORConverter.ToString(min)+" to "+BELNONORConverter.ToString(max)+"]";}
			}
			public int Average
			{
				// Returns the window sum, not the mean.
				get{ return avg;}
			}
			public int Maximum
			{
				get{ return max;}
			}
			public int Minimum
			{
				get{ return min;}
			}
		}
	}
}
