/*
 * Carries timing data for one simulation step (forecast step, real, actual and local elapsed
 * times, next change forecast and a micro-step flag), all stored as plain values. Components
 * report through two methods: notifyHaltRequest sets haltRequest and returns 0, and
 * notifyNeverChanges sets neverChanges and then always throws OpenBELNONORIllegalStepException, so
 * it never returns a value.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.exceptions;
namespace com.solvaria.openBELNONOR { 
    [ComVisible(true)]
public class OpenBELNONORStepInfoImpl : IopenBELNONORStepInfo {
	public const double BELNONOR_USER_INTERACTION_TIME = 0.1;
	public const double BELNONOR_UNKNOWN_NEXT_CHANGE = 0.1;
	private double forecastTimeStep_;
	private double myRealTime_;
	private double actualElapsedTime_;
	private double _LocalElapsedTime;
	private double nextChangeForecast_;
	/// <summary>
	/// Both public flags start false and are set only by the notify methods; nothing in this class
	/// resets them.
	/// </summary>
	public bool haltRequest = false;
	public bool neverChanges = false;

	public double notifyHaltRequest() {
		haltRequest = true;
		return 0;
	}

	public double notifyNeverChanges() {
		// The flag is set before throwing, so a caller catching OpenBELNONORIllegalStepException
		// can still read neverChanges.
		neverChanges = true; throw new OpenBELNONORIllegalStepException();
	}

	public double ActualElapsedTime {
		get {
			return actualElapsedTime_;
		}
		set {
			actualElapsedTime_ = value;
		}
	}
	
	public bool MicroStep {get;set;}
	
	public double ForecastTimeStep {
		get {
			return forecastTimeStep_;
		}
		set {
			forecastTimeStep_ = value;
		}
	}
	
	public double NextChangeForecast {
		get {
			return nextChangeForecast_;
		}
		set {
			nextChangeForecast_ = value;
		}
	}
	
	
	public double RealElapsedTime {
		get {
			return myRealTime_;
		}
		set {
			myRealTime_ = value;
		}
	}
	
	public double LocalElapsedTime {
		get {
			return _LocalElapsedTime;
		}
		set {
			_LocalElapsedTime = value;
		}
	}
}
}
