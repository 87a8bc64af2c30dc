/*
 * Holds a fixed mission table in code and serves lookups from it. Both parts of the partial class
 * share one static dictionary keyed by string, which Dic fills on the first call made through any
 * method. Tem finds one exact key, and Lis finds all keys that begin with whole colon-separated
 * segments. Each row splits a span starting at 0 into red, green, yellow and blue ranges, and
 * unused colors are set to 0 to 0.
 */
using System;
using System.Collections.Generic;
using TORVILOR;

public partial class MissionConfigTemplate
{
	/// <summary>
	/// Shared by both parts of the class. Dic returns this same instance, so any change a caller
	/// makes to it is seen by Tem and Lis.
	/// </summary>
	protected static Dictionary<string, MissionConfigTemplate> msData = new Dictionary<string, MissionConfigTemplate>();
	protected static bool msIsInit = false;
	
	/// <summary>
	/// Joins the arguments with colons and looks for one exact match, returning null when none is
	/// found. keys[0] is read first, so a call with no arguments throws. Example: Tem(201) looks up
	/// "201" and returns the level 2 row, while Tem(2, 1) looks up "2:1" and finds nothing.
	/// </summary>
	public static MissionConfigTemplate Tem(params object[] keys)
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
		MissionConfigTemplate obj=null;
		if (msData.TryGetValue(sb.ToString(),out obj))
		{
			return obj;
		}
		return null;
	}
}

public partial class MissionConfigTemplate
{
	/// <summary>
	/// Also the dictionary key. Level 0 rows use 1001 to 1003, and levels 1 to 4 use the level
	/// digit followed by 01 to 03.
	/// </summary>
	public string key;
	public int level;
	/// <summary>
	/// The eight bounds below pair up per color. In every row the used ranges start at 0 and run in
	/// red, green, yellow, blue order, each start equal to the previous end.
	/// </summary>
	public int redstart;
	public int redend;
	public int greenstart;
	public int greenend;
	public int yellowstart;
	public int yellowend;
	public int bluestart;
	public int blueend;
	/// <summary>
	/// Set to 1 or 2 in levels 0 and 1, to 2 in levels 2 and 3, and to 3 in level 4.
	/// </summary>
	public int voidnumber;
	/// <summary>
	/// True only in the level 3 and 4 rows.
	/// </summary>
	public bool MotionBool;
	
	/// <summary>
	/// Each argument becomes a segment followed by a colon, and each key gets a colon appended
	/// before the StartsWith test, so only whole segments match. Example: Lis(10) builds "10:",
	/// which does not match "101:", while Lis(101) returns the 101 row. With no arguments the
	/// prefix is empty and every row is returned.
	/// </summary>
	public static List<MissionConfigTemplate> Lis(params object[] keys)
	{
		Dic();
		var _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}
		var ret = new List<MissionConfigTemplate>();
		foreach (var kv in msData)
		{
			if ((kv.Key.ToString() + ":").StartsWith(_key))
			{
				ret.Add(kv.Value);
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Fills the table on the first call only. The flag is set before the rows are added, so later
	/// calls go straight to the return.
	/// </summary>
	public static Dictionary<string, MissionConfigTemplate> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			MissionConfigTemplate obj;
			obj = new MissionConfigTemplate();
			obj.key = @"1001";
			obj.level = 0;
			obj.redstart = 0;
			obj.redend = 80;
			obj.greenstart = 80;
			obj.greenend = 160;
			obj.yellowstart = 160;
			obj.yellowend = 240;
			obj.bluestart = 240;
			obj.blueend = 320;
			obj.voidnumber = 1;
			obj.MotionBool = false;
			// Add throws on a repeated key, so every key in this table must be unique.
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"1002";
			obj.level = 0;
			obj.redstart = 0;
			obj.redend = 120;
			obj.greenstart = 0;
			obj.greenend = 0;
			obj.yellowstart = 0;
			obj.yellowend = 0;
			obj.bluestart = 120;
			obj.blueend = 240;
			obj.voidnumber = 2;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"1003";
			obj.level = 0;
			obj.redstart = 0;
			obj.redend = 75;
			obj.greenstart = 75;
			obj.greenend = 150;
			obj.yellowstart = 150;
			obj.yellowend = 225;
			obj.bluestart = 225;
			obj.blueend = 300;
			obj.voidnumber = 1;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"101";
			obj.level = 1;
			obj.redstart = 0;
			obj.redend = 100;
			obj.greenstart = 100;
			obj.greenend = 200;
			obj.yellowstart = 200;
			obj.yellowend = 300;
			obj.bluestart = 0;
			obj.blueend = 0;
			obj.voidnumber = 1;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"102";
			obj.level = 1;
			obj.redstart = 0;
			obj.redend = 140;
			obj.greenstart = 0;
			obj.greenend = 0;
			obj.yellowstart = 0;
			obj.yellowend = 0;
			obj.bluestart = 140;
			obj.blueend = 280;
			obj.voidnumber = 1;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"103";
			obj.level = 1;
			obj.redstart = 0;
			obj.redend = 0;
			obj.greenstart = 0;
			obj.greenend = 100;
			obj.yellowstart = 100;
			obj.yellowend = 200;
			obj.bluestart = 200;
			obj.blueend = 300;
			obj.voidnumber = 1;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"201";
			obj.level = 2;
			obj.redstart = 0;
			obj.redend = 70;
			obj.greenstart = 70;
			obj.greenend = 140;
			obj.yellowstart = 140;
			obj.yellowend = 210;
			obj.bluestart = 210;
			obj.blueend = 280;
			obj.voidnumber = 2;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"202";
			obj.level = 2;
			obj.redstart = 0;
			obj.redend = 90;
			obj.greenstart = 0;
			obj.greenend = 0;
			obj.yellowstart = 90;
			obj.yellowend = 180;
			obj.bluestart = 180;
			obj.blueend = 270;
			obj.voidnumber = 2;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"203";
			obj.level = 2;
			obj.redstart = 0;
			obj.redend = 80;
			obj.greenstart = 80;
			obj.greenend = 160;
			obj.yellowstart = 0;
			obj.yellowend = 0;
			obj.bluestart = 160;
			obj.blueend = 240;
			obj.voidnumber = 2;
			obj.MotionBool = false;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"301";
			obj.level = 3;
			obj.redstart = 0;
			obj.redend = 65;
			obj.greenstart = 65;
			obj.greenend = 130;
			obj.yellowstart = 130;
			obj.yellowend = 195;
			obj.bluestart = 195;
			obj.blueend = 260;
			obj.voidnumber = 2;
			obj.MotionBool = true;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"302";
			obj.level = 3;
			obj.redstart = 0;
			obj.redend = 0;
			obj.greenstart = 0;
			obj.greenend = 70;
			obj.yellowstart = 70;
			obj.yellowend = 140;
			obj.bluestart = 140;
			obj.blueend = 210;
			obj.voidnumber = 2;
			obj.MotionBool = true;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"303";
			obj.level = 3;
			obj.redstart = 0;
			obj.redend = 60;
			obj.greenstart = 60;
			obj.greenend = 130;
			obj.yellowstart = 130;
			obj.yellowend = 190;
			obj.bluestart = 190;
			obj.blueend = 260;
			obj.voidnumber = 2;
			obj.MotionBool = true;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"401";
			obj.level = 4;
			obj.redstart = 0;
			obj.redend = 50;
			obj.greenstart = 50;
			obj.greenend = 100;
			obj.yellowstart = 100;
			obj.yellowend = 150;
			obj.bluestart = 150;
			obj.blueend = 200;
			obj.voidnumber = 3;
			obj.MotionBool = true;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"402";
			obj.level = 4;
			obj.redstart = 0;
			obj.redend = 55;
			obj.greenstart = 0;
			obj.greenend = 0;
			obj.yellowstart = 55;
			obj.yellowend = 110;
			obj.bluestart = 110;
			obj.blueend = 165;
			obj.voidnumber = 3;
			obj.MotionBool = true;
			msData.Add(obj.key, obj);
			obj = new MissionConfigTemplate();
			obj.key = @"403";
			obj.level = 4;
			obj.redstart = 0;
			obj.redend = 45;
			obj.greenstart = 45;
			obj.greenend = 100;
			obj.yellowstart = 0;
			obj.yellowend = 0;
			obj.bluestart = 100;
			obj.blueend = 155;
			obj.voidnumber = 3;
			obj.MotionBool = true;
			msData.Add(obj.key, obj);
		}
		return msData;
	}
}
