/*
 * A static lookup of six rule rows keyed "0" to "5", created lazily by Dic and read through Tem
 * (one row by exact key, or null) and Lis (all rows under a key prefix). ScorePer runs 1, 1, 1, 2,
 * 2, 3, BallSpeed steps up by 1 from 7 to 12 and RotateSpeed steps down to 4, while the Circle
 * entries grow from 3 to 16.
 */
using System;
using System.Collections.Generic;
using TORVILOR;

public class MapRuleTemplateNormal
{
	public string key;
	public int ScorePer;
	public float BallSpeed;
	public float RotateSpeed;
	public string Circle;
	protected static Dictionary<string, MapRuleTemplateNormal> msData = new Dictionary<string, MapRuleTemplateNormal>();
	protected static bool msIsInit = false;
	
	public static List<MapRuleTemplateNormal> Lis(params object[] keys)
	{
		Dic();
		var _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}
		var ret = new List<MapRuleTemplateNormal>();
		foreach (var kv in msData)
		{
			// Each call returns a new list, but the rows in it are the cached objects, so changing
			// a field on one also changes what Tem returns.
			if ((kv.Key.ToString() + ":").StartsWith(_key))
			{
				ret.Add(kv.Value);
			}
		}
		return ret;
	}
	
	public static Dictionary<string, MapRuleTemplateNormal> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			MapRuleTemplateNormal obj;
			obj = new MapRuleTemplateNormal();
			obj.key = @"0";
			obj.ScorePer = 1;
			obj.BallSpeed = 7f;
			obj.RotateSpeed = 8f;
			obj.Circle = @"0,0,0";
			msData.Add(obj.key, obj);
			obj = new MapRuleTemplateNormal();
			obj.key = @"1";
			obj.ScorePer = 1;
			obj.BallSpeed = 8f;
			obj.RotateSpeed = 8f;
			obj.Circle = @"1,1,1,1,1,1,2,2";
			msData.Add(obj.key, obj);
			obj = new MapRuleTemplateNormal();
			obj.key = @"2";
			obj.ScorePer = 1;
			obj.BallSpeed = 9f;
			obj.RotateSpeed = 7f;
			obj.Circle = @"1,1,1,2,1,2,2,2,2,3";
			msData.Add(obj.key, obj);
			obj = new MapRuleTemplateNormal();
			obj.key = @"3";
			obj.ScorePer = 2;
			obj.BallSpeed = 10f;
			obj.RotateSpeed = 6f;
			obj.Circle = @"1,2,2,2,2,3,2,3,3,3,3,3";
			msData.Add(obj.key, obj);
			obj = new MapRuleTemplateNormal();
			obj.key = @"4";
			obj.ScorePer = 2;
			obj.BallSpeed = 11f;
			obj.RotateSpeed = 5f;
			obj.Circle = @"2,2,2,3,2,3,3,3,3,4,3,4,4,4";
			msData.Add(obj.key, obj);
			obj = new MapRuleTemplateNormal();
			obj.key = @"5";
			obj.ScorePer = 3;
			obj.BallSpeed = 12f;
			obj.RotateSpeed = 4f;
			obj.Circle = @"3,3,3,3,4,3,4,4,3,4,4,4,4,4,4,4";
			msData.Add(obj.key, obj);
		}
		return msData;
	}

	public static MapRuleTemplateNormal Tem(params object[] keys)
	{
		Dic();
		var sb = new System.Text.StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (var i = 1; i < keys.Length; ++i)
			{
				// With one key the loop is skipped and the lookup key is just keys[0].ToString(),
				// so Tem(4) gives row "4". An unknown key returns null rather than throwing.
				sb.Append(":").Append(keys[i].ToString());
			}
		}
		MapRuleTemplateNormal obj=null;
		if (msData.TryGetValue(sb.ToString(),out obj))
		{
			return obj;
		}
		return null;
	}
}
