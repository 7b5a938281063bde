using UnityEngine;

/// <summary>
/// wrapper component that initializes the Google Analytics plugin on Start.
/// </summary>
public class GoogleAnalyticsWrapper : CGoogleAnalytics
{
	
	public static GoogleAnalyticsWrapper sInstance;
	
	/// <summary>
	/// if you only want to use the CGoogleAnalytics class inside this wrapper, do not use this property.
	/// Instead refer to the base class as so: base.analytics.LogScreen(...)
	/// </summary>
	/// <value>CGoogleAnalytics base class.</value>
	public CGoogleAnalytics ga { get { return this; } }
	
	void Awake()
	{
		// The static methods reach this component through sInstance, and each wrapper that wakes
		// replaces the one stored before.
		sInstance = this;
	}
	
	void Start()
	{
		// Opens the session when play begins, and OnApplicationPause opens a new one on resume.
		TrackSession(true);
	}
	
	void Update()
	{
	
	}
	
	/// <summary>
	/// A pause ends the current session and a resume starts another.
	/// </summary>
	private void OnApplicationPause( bool pauseStatus )
	{
		if (pauseStatus)
		{
		    TrackSession(false);
		}
		else
		{
		    TrackSession(true);
		}
	}
	
	private void OnApplicationQuit()
	{
		TrackSession(false);
	}	
	
	void OnDestroy()
	{
		// Cleared so the static methods stop forwarding once the live wrapper is destroyed.
		if (sInstance == this)
			sInstance = null;
	}
	
	#region static analytic methods

	public void TrackEvent(string _category, string _label, string _action, int _value)
	{
		_DLog("TrackEvent " + _category + " " + _label + " " + _action + " " + _value);
		ga.analytics.TrackEvent(_category, _label, _action, _value);
	}
	public void TrackSession(bool _start)
	{
		_DLog("TrackSession " + _start);
		ga.analytics.TrackSession(_start);
	}

	public void TrackAppview(string _contentDescription)
	{
		_DLog("TrackAppview " + _contentDescription);
		ga.analytics.TrackAppview(_contentDescription);
	}

	public void TrackScreenview(string _contentDescription)
	{
		_DLog("TrackScreenview " + _contentDescription);
		ga.analytics.TrackScreenview(_contentDescription);
	}	
	public void TrackTiming(string _category, string _userTimingVarName, string _timingLabel, int _timeInMS)
	{
		_DLog("TrackScreenview " + _category);
		ga.analytics.TrackTiming(_category, _userTimingVarName, _timingLabel, _timeInMS);
	}

	public void SetCustomMetric(int _metricId, int _value)
	{
		ga.analytics.SetCustomMetric(_metricId, _value);
	}

	public void SetCustomDimension(int _dimensionId, string _value)
	{
		ga.analytics.SetCustomDimension(_dimensionId, _value);
	}
	
	/// <summary>
	/// Does nothing while no wrapper is alive, so callers need no null check.
	/// </summary>
	public static void OnTrackEvent(string _category, string _label, string _action, int _value = 0)
	{
		if( sInstance!=null)
			sInstance.TrackEvent(_category, _label, _action, _value);
	}
	
	public static void OnTrackScreenview(string _contentDescription)
	{
		if( sInstance!=null)
			sInstance.TrackScreenview(_contentDescription);
	}
	
	#endregion
	
	/// <summary>
	/// wrapper method for debug messages of the wrapper;
	/// messages are currently discarded
	/// </summary>
	/// <param name='msg'>Message.</param>
	private static void _DLog(string msg)
	{
	}
}
