/*
 * Defines the sound table in code. Each row names a clip and gives its start delay, looping flag
 * and volume, and it can also hold the keys of other rows. Dic puts the rows into a shared static
 * dictionary on its first call, and Tem and Lis read from that dictionary. Every key has the form
 * group:name, so both lookups work on colon-separated segments.
 */
using System;
using System.Collections.Generic;
using TORVILOR;

public class SoundTemplate
{
	public string key;
	/// <summary>
	/// Holds another row's full key or an empty string. In this table only Common:move and
	/// Common:slide set it, and each one points to its own key.
	/// </summary>
	public string MutexSoundID;
	/// <summary>
	/// Empty in every row of this table.
	/// </summary>
	public string MutexAndStopSoundID;
	/// <summary>
	/// In each row this matches the part of the key after the colon.
	/// </summary>
	public string Name;
	public float Delay;
	/// <summary>
	/// True only for bg and bg1.
	/// </summary>
	public bool IsLoop;
	/// <summary>
	/// Set to 1 in most rows. Impact and slide use 0.6, and speed_up uses 0.8.
	/// </summary>
	public float Volume;
	protected static Dictionary<string, SoundTemplate> msData = new Dictionary<string, SoundTemplate>();
	protected static bool msIsInit = false;
	
	/// <summary>
	/// Example: Lis("Common") builds the prefix "Common:" and returns all twelve rows.
	/// Lis("Common", "bg") builds "Common:bg:", which matches bg but not bg1, because "Common:bg1:"
	/// does not start with it.
	/// </summary>
	public static List<SoundTemplate> Lis(params object[] keys)
	{
		Dic();
		var _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}
		var ret = new List<SoundTemplate>();
		foreach (var kv in msData)
		{
			if ((kv.Key.ToString() + ":").StartsWith(_key))
			{
				ret.Add(kv.Value);
			}
		}
		return ret;
	}
	
	public static Dictionary<string, SoundTemplate> Dic()
	{
		if (!msIsInit)
		{
			// Set before the rows are added, so the table is built only once per run.
			msIsInit = true;
			SoundTemplate obj;
			obj = new SoundTemplate();
			obj.key = @"Common:button";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"button";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:close";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"close";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:impact";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"impact";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 0.6f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:impact_center";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"impact_center";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:level_finish";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"level_finish";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:bg";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"bg";
			obj.Delay = 0f;
			obj.IsLoop = true;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:death";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"death";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:tip";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"tip";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:speed_up";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"speed_up";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 0.8f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:move";
			obj.MutexSoundID = @"Common:move";
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"move";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:bg1";
			obj.MutexSoundID = string.Empty;
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"bg1";
			obj.Delay = 0f;
			obj.IsLoop = true;
			obj.Volume = 1f;
			msData.Add(obj.key, obj);
			obj = new SoundTemplate();
			obj.key = @"Common:slide";
			obj.MutexSoundID = @"Common:slide";
			obj.MutexAndStopSoundID = string.Empty;
			obj.Name = @"slide";
			obj.Delay = 0f;
			obj.IsLoop = false;
			obj.Volume = 0.6f;
			msData.Add(obj.key, obj);
		}
		return msData;
	}

	/// <summary>
	/// Tem("Common", "move") and Tem("Common:move") both produce the key "Common:move", because the
	/// parts are joined with colons. A call with no arguments throws, and an unknown key gives
	/// null.
	/// </summary>
	public static SoundTemplate Tem(params object[] keys)
	{
		Dic();
		var sb = new System.Text.StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (var i = 1; i < keys.Length; ++i)
			{
				sb.Append(":").Append(keys[i].ToString());
			}
		}
		SoundTemplate obj=null;
		if (msData.TryGetValue(sb.ToString(),out obj))
		{
			return obj;
		}
		return null;
	}
}
