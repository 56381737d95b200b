using System.Linq;
using UnityEngine;

/**
 * Delta time for UI that keeps running while Time.timeScale is (near) zero.
 */
public static class tk2dUITime
{
    private static double lastRealTime;
    private static float _deltaTime = 1f / 60.0f;
    public static float deltaTime { get { return _deltaTime; } }
	
    public static void Init() {
        lastRealTime = Time.realtimeSinceStartup;
        _deltaTime = Time.maximumDeltaTime;
    }
	
    public static void Update() {
        float now = Time.realtimeSinceStartup;
        // Below 0.001 the scale is treated as paused; the 1/15 s cap stops a long stall from
        // arriving as one huge UI step.
        if (Time.timeScale < 0.001f)
        {
            // time appears to be stopped, so measure real time instead (capped)
            _deltaTime = Mathf.Min(1f / 15.0f, (float)(now - lastRealTime));
        }
        else
        {
            // Undoing the scale keeps UI at real speed, e.g. timeScale 0.5 with a 0.01 s frame
            // gives 0.02 s.
            _deltaTime = Time.deltaTime / Time.timeScale;
        }
        lastRealTime = now;
    }
}
