// Stand-in for the publisher SDK's share helper (NCUtils): logs the share.
using UnityEngine;

public static class NCUtils
{
    public static void ShareMore(string text, string url, string imagePath)
    {
        Debug.Log("[SDK] share: " + text + " " + url + " " + imagePath);
    }
}
