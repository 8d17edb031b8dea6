using UnityEngine;

public static class VibrationUtils
{
    private static float timeBetweenVibrations = 1f;
    private static float lastVibration = 0f;

    public static void Vibrate()
    {
        var t = Time.unscaledTime;
        if (t - lastVibration > timeBetweenVibrations) {
            lastVibration = Time.unscaledTime;
#if UNITY_ANDROID || UNITY_EDITOR
        Handheld.Vibrate();
#endif
        }
    }
}
