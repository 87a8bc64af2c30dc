// Stand-in for the publisher SDK's 2D sound player (WJSound2D): remembers which effects play and for how long; no sound output.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class WJSound2D
{
    static readonly List<KeyValuePair<AudioClip, float>> s_Playing = new List<KeyValuePair<AudioClip, float>>();

    static WJSound2D()
    {
        EngineHost.Resetting += () => s_Playing.Clear();
    }

    /// <summary>Plays until Time.realtimeSinceStartup passes its start + clip.length.</summary>
    public static void PlayEffect(AudioClip clip, float volume)
    {
        Debug.Log("[SDK] sound effect " + clip.name + " at volume " + volume.ToString("F2", CultureInfo.InvariantCulture));
        s_Playing.RemoveAll(p => Time.realtimeSinceStartup >= p.Value);
        s_Playing.Add(new KeyValuePair<AudioClip, float>(clip, Time.realtimeSinceStartup + clip.length));
    }

    public static bool IsPlaying(AudioClip clip)
    {
        return s_Playing.Exists(p => p.Key == clip && Time.realtimeSinceStartup < p.Value);
    }

    public static void StopAllEffect()
    {
        s_Playing.Clear();
    }
}
