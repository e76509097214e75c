using UnityEngine;

/// <summary>
/// FPS is the mean of per-frame instantaneous rates, not frames divided by elapsed time. For frames
/// of 10 ms and 30 ms it gives (100 + 33.3) / 2 = 66.7, where frames over time would give 50.
/// </summary>
public class FrameRate : MonoBehaviour {
    // Calculates frames/second over each updateInterval.

    int m_nFrames = 0;  // Frames drawn over the interval
    int m_nGotIntervals = 0; // Updated FPS on the interval X

    public float m_fUpdateInterval = 1.0f; // How often should the number be updated 
    double  m_Timeleft; // Left time for current interval
	double  m_LastSample; // Start time of the interval
	double  m_Accum = 0; // FPS accumulated over the interval
    /// <summary>
    /// This value is reported until the first interval completes.
    /// </summary>
    double m_FPS = 15.0;

	void Start ()
	{
		m_Timeleft = m_fUpdateInterval;  
		m_LastSample = Time.realtimeSinceStartup;
	}

    double GetFPS() { return m_FPS; }
    bool HasFPS() {
        // True only after three intervals have finished, so the first two readings are not
        // trusted.
        return 2 < m_nGotIntervals;
    }
	void Update()
    {
        ++m_nFrames;

		// Real time is used, so the reading is independent of Time.timeScale.
		double timeNow = Time.realtimeSinceStartup;
		double fDelta = timeNow - m_LastSample;
		m_LastSample = timeNow;
		m_Timeleft -= fDelta;
		m_Accum += (1.0/fDelta);

		// Interval ended - start new interval
		if(0.0 >= m_Timeleft) 
		{
			m_FPS = m_Accum/m_nFrames;
			
			// Reset values for next interval.
			m_Timeleft = m_fUpdateInterval;
			m_Accum = 0.0;
			m_nFrames = 0;
            ++m_nGotIntervals;
		}
    }
    void OnGUI()
    {
    }
}
