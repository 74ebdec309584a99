/* Stand-in for the vibration plug-in: prints each vibration. The scripts import the plug-in's namespace
   (Vibration) but call VibrationManager without it, so that class sits outside and hands on to the device. */
using UnityEngine;

namespace Vibration
{
    public static class Device
    {
        public static void Vibrate(long milliseconds)
        {
            Debug.Log("Vibrate " + milliseconds + " ms");
        }
    }
}

public static class VibrationManager
{
    public static void Vibrate(long milliseconds)
    {
        Vibration.Device.Vibrate(milliseconds);
    }
}
