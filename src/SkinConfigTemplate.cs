/*
 * Holds the ball skin table in code. Dic fills it into a shared static dictionary on the first
 * call, and Tem reads it back by exact key while Lis reads it by key prefix. Each row has a
 * display Index and separate unlock settings for the normal and endless modes.
 */
using System;
using System.Collections.Generic;
using TORVILOR;

public class SkinConfigTemplate
{
	public string key;
	/// <summary>
	/// Runs from 0 to 7 with each value used once, but not in key order: Ball_8 has 2 and Ball_5
	/// has 7. Lis does not sort by it.
	/// </summary>
	public int Index;
	public int Unlocktype;
	public int UnlockValue;
	/// <summary>
	/// Equal to the normal pair except in Ball_4 and Ball_6.
	/// </summary>
	public int UnlocktypeEndless;
	public int UnlockValueEndless;
	protected static Dictionary<string, SkinConfigTemplate> msData = new Dictionary<string, SkinConfigTemplate>();
	protected static bool msIsInit = false;
	

	/// <summary>
	/// Matches whole segments only: Lis("Ball_1") builds "Ball_1:", so it would not match a key
	/// such as Ball_10. A call with no arguments returns every row.
	/// </summary>
	public static List<SkinConfigTemplate> Lis(params object[] keys)
	{
		Dic();
		var _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}
		var ret = new List<SkinConfigTemplate>();
		foreach (var kv in msData)
		{
			if ((kv.Key.ToString() + ":").StartsWith(_key))
			{
				ret.Add(kv.Value);
			}
		}
		return ret;
	}
	
	public static Dictionary<string, SkinConfigTemplate> Dic()
	{
		if (!msIsInit)
		{
			// Set before the rows are added, so they are added only once. Add would throw on a
			// repeated key.
			msIsInit = true;
			SkinConfigTemplate obj;
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_1";
			obj.Index = 0;
			obj.Unlocktype = 0;
			obj.UnlockValue = 0;
			obj.UnlocktypeEndless = 0;
			obj.UnlockValueEndless = 0;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_2";
			obj.Index = 1;
			obj.Unlocktype = 1;
			obj.UnlockValue = 2;
			obj.UnlocktypeEndless = 1;
			obj.UnlockValueEndless = 2;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_3";
			obj.Index = 3;
			obj.Unlocktype = 1;
			obj.UnlockValue = 7;
			obj.UnlocktypeEndless = 1;
			obj.UnlockValueEndless = 7;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_4";
			obj.Index = 4;
			obj.Unlocktype = 2;
			obj.UnlockValue = 1;
			obj.UnlocktypeEndless = 9;
			obj.UnlockValueEndless = 100;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_5";
			obj.Index = 7;
			obj.Unlocktype = 10;
			obj.UnlockValue = 30;
			obj.UnlocktypeEndless = 10;
			obj.UnlockValueEndless = 30;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_6";
			obj.Index = 6;
			obj.Unlocktype = 9;
			obj.UnlockValue = 200;
			obj.UnlocktypeEndless = 9;
			obj.UnlockValueEndless = 500;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_7";
			obj.Index = 5;
			obj.Unlocktype = 4;
			obj.UnlockValue = 80;
			obj.UnlocktypeEndless = 4;
			obj.UnlockValueEndless = 80;
			msData.Add(obj.key, obj);
			obj = new SkinConfigTemplate();
			obj.key = @"Ball_8";
			obj.Index = 2;
			obj.Unlocktype = 1;
			obj.UnlockValue = 3;
			obj.UnlocktypeEndless = 1;
			obj.UnlockValueEndless = 3;
			msData.Add(obj.key, obj);
		}
		return msData;
	}

	/// <summary>
	/// Throws when called with no arguments, because keys[0] is read first. Returns null for an
	/// unknown key.
	/// </summary>
	public static SkinConfigTemplate Tem(params object[] keys)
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
		SkinConfigTemplate obj=null;
		if (msData.TryGetValue(sb.ToString(),out obj))
		{
			return obj;
		}
		return null;
	}
}
