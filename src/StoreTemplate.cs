/*
 * Lists the store offers in code, each with an icon name, an in-app purchase id and a coin amount.
 * Dic fills a shared static dictionary once, on first use, and Tem and Lis look up entries by key.
 */
using System;
using System.Collections.Generic;
using TORVILOR;

public class StoreTemplate
{
	public string key;
	public string Icon;
	public string IapId;
	/// <summary>
	/// Ranges from 0 for NoAds to 500 for GetAll.
	/// </summary>
	public int GetCoin;
	protected static Dictionary<string, StoreTemplate> msData = new Dictionary<string, StoreTemplate>();
	protected static bool msIsInit = false;
	

	/// <summary>
	/// These keys have no colons, so Lis("Game") matches only Game, since "Game:" is not a prefix
	/// of "GetAll:". Lis() returns all six offers.
	/// </summary>
	public static List<StoreTemplate> Lis(params object[] keys)
	{
		Dic();
		var _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}
		var ret = new List<StoreTemplate>();
		foreach (var kv in msData)
		{
			if ((kv.Key.ToString() + ":").StartsWith(_key))
			{
				ret.Add(kv.Value);
			}
		}
		return ret;
	}
	
	public static Dictionary<string, StoreTemplate> Dic()
	{
		if (!msIsInit)
		{
			// Set first, so the six rows are added only once.
			msIsInit = true;
			StoreTemplate obj;
			obj = new StoreTemplate();
			obj.key = @"GetAll";
			obj.Icon = @"Store_Get All";
			obj.IapId = @"lb20160302ppprpgetall";
			obj.GetCoin = 500;
			msData.Add(obj.key, obj);
			obj = new StoreTemplate();
			obj.key = @"Game";
			obj.Icon = @"Store_Get All Games";
			obj.IapId = @"lb20160302ppprpgetgames";
			obj.GetCoin = 250;
			msData.Add(obj.key, obj);
			obj = new StoreTemplate();
			obj.key = @"Item";
			obj.Icon = @"Store_Get All Items";
			obj.IapId = @"lb20160302ppprpgetitems";
			obj.GetCoin = 150;
			msData.Add(obj.key, obj);
			obj = new StoreTemplate();
			obj.key = @"NoAds";
			obj.Icon = @"Store_ads";
			obj.IapId = @"lb20160302ppprpremoveads";
			obj.GetCoin = 0;
			msData.Add(obj.key, obj);
			obj = new StoreTemplate();
			obj.key = @"Dress";
			obj.Icon = @"Store_Get All Decorates";
			obj.IapId = @"lb20160302ppprpgetcostumes";
			obj.GetCoin = 150;
			msData.Add(obj.key, obj);
			obj = new StoreTemplate();
			obj.key = @"Pony";
			obj.Icon = @"Store_Get All Pony";
			obj.IapId = @"lb20160302ppprpgetpony";
			obj.GetCoin = 250;
			msData.Add(obj.key, obj);
		}
		return msData;
	}

	/// <summary>
	/// Returns null for an unknown offer key and throws when called with no arguments.
	/// </summary>
	public static StoreTemplate Tem(params object[] keys)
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
		StoreTemplate obj=null;
		if (msData.TryGetValue(sb.ToString(),out obj))
		{
			return obj;
		}
		return null;
	}
}
