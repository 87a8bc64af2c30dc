using UnityEngine;

namespace MTUnityUtils
{
    public class MTHelper
    {
        // 已开始的局数
        public static int Level;

        public enum ADS_FAILED
        {
            None,
            NetworkNotReachable,
            NotReady,
            Cooldown,
        }

        public static void Track(string eventName, params object[] values)
        {
            string line = eventName;
            foreach (object value in values)
            {
                line += "," + value;
            }
            Debug.Log("[Track] " + line);
        }

        public static void TrackADS(int action, int type, ADS_FAILED reason)
        {
            Debug.Log("[TrackADS] " + action + "," + type + "," + reason);
        }

        public static void TrackAppsflyerAndFacebook(string eventName)
        {
            AppsFlyerEventHelper.LogCustomEvent(eventName);
        }
    }
}
