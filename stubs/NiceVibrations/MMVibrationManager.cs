// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): no device; records what was asked.
using System.Collections.Generic;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static readonly List<string> Requests = new List<string>();
        public static bool HapticsActive { get; private set; } = true;
        static MMVibrationManager() { UnityEngine.StandIn.OnReset += () => { Requests.Clear(); HapticsActive = true; }; }

        /// <summary>
        /// No haptic is played; the call only appends its arguments to Requests.
        /// </summary>
        public static void TransientHaptic(float intensity, float sharpness, bool alsoRumble = false)
        {
            Requests.Add(string.Format("TransientHaptic({0},{1},{2})", intensity, sharpness, alsoRumble));
        }

        public static void SetHapticsActive(bool status)
        {
            HapticsActive = status;
            Requests.Add(string.Format("SetHapticsActive({0})", status));
        }
    }
}
