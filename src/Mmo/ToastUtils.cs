using UnityEngine;
namespace Mmo
{
    public static class ToastUtils
    {
        /// <summary>
        /// The native toast of the device; without a device the message goes to the log.
        /// </summary>
        public static void ShowToast(string message)
        {
            Debug.Log("[Toast] " + message);
        }
    }
}
