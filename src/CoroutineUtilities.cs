using System.Collections;
using UnityEngine;

public static class CoroutineUtilities
{
    /// <summary>
    /// Ends once that many seconds of real time have passed, so it runs while Time.timeScale is 0.
    /// </summary>
    public static IEnumerator WaitForRealTime(float delay)
    {
        float end = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
