/*
 * Sends named analytics events with an optional payload to native tracking code. On iOS the
 * payload goes to an imported function as a JSON string. On Android it goes to the static
 * trackEvent method of NativeController's tracking class, and the call is skipped while that class
 * is not yet opened. On other platforms nothing is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace JalnoTor.Unity
{
    public class EventTracker : MonoBehaviour
    {
        [DllImport("__Internal", EntryPoint = "_trackEvent")]
        static extern void _trackEvent(string eventName, string valueJson);

        public void Track(string eventName, Dictionary<string, string> dic)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Json.NET turns a null dictionary into the text "null", so the native side
                // receives that string rather than an empty one.
                _trackEvent(eventName, JsonConvert.SerializeObject(dic));
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidTrackUtils != null)
                {
                    Native.NativeController.Instance.AndroidTrackUtils.CallStatic("trackEvent", eventName, JsonConvert.SerializeObject(dic));
                }
            }
        }

        public void Track(string eventName, UnityEngine.Object obj)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _trackEvent(eventName, JsonConvert.SerializeObject(obj));
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidTrackUtils != null)
                {
                    Native.NativeController.Instance.AndroidTrackUtils.CallStatic("trackEvent", eventName, JsonConvert.SerializeObject(obj));
                }
            }
        }

        public void Track(string eventName)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // With no payload, iOS still gets two arguments, the second an empty string, while
                // Android calls the one-argument trackEvent overload.
                _trackEvent(eventName, string.Empty);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Native.NativeController.Instance.AndroidTrackUtils != null)
                {
                    Native.NativeController.Instance.AndroidTrackUtils.CallStatic("trackEvent", eventName);
                }
            }
        }
    }
}
