// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init completes at once; calls and events print.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        internal static void Reset() { IsInitialized = false; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Engine.Print("FB.Init");
            if (onInitComplete != null) Engine.Invoke(() => onInitComplete());
        }

        public static void ActivateApp() { Engine.Print("FB.ActivateApp"); }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            // This ignores valueToSum and throws on null parameters. The SDK logs the sum and
            // allows null.
            Engine.Print("FB.LogAppEvent " + logEvent + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
