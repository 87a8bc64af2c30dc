/*
 * Holds the interface and sharing texts in code, in two languages, keyed by ids such as "@1011".
 * On the first call to Dic, the language setting picks one set of texts and puts it into the
 * shared static dictionary. Tem and Lis then read from that dictionary. Many texts contain a {0}
 * placeholder, which needs one argument when the text is passed through string.Format.
 */
using System;
using System.Collections.Generic;
using TORVILOR;

public class StringsTemplate
{
	/// <summary>
	/// Every key is "@" followed by a four-digit id, so lookups must include the "@".
	/// </summary>
	public string key;
	public string text;
	/// <summary>
	/// Holds the texts of one language only. Dic never rebuilds it once msIsInit is true, so a
	/// later change to the language setting does not change these texts.
	/// </summary>
	protected static Dictionary<string, StringsTemplate> msData = new Dictionary<string, StringsTemplate>();
	protected static bool msIsInit = false;
	

	public static List<StringsTemplate> Lis(params object[] keys)
	{
		Dic();
		var _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}
		var ret = new List<StringsTemplate>();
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
	/// The language is read once, when the table is built. Its name is lower-cased, so a value that
	/// prints as Chinese in any letter case selects the Chinese texts, and every other value falls
	/// through to the English texts.
	/// </summary>
	public static Dictionary<string, StringsTemplate> Dic()
	{
		if (!msIsInit)
		{
			// Set before the switch runs, so the table is filled at most once and no key is added
			// twice.
			msIsInit = true;
			StringsTemplate obj;
			var language = SettingReader.ScriptableObject.Language.ToString().ToLower();
			switch (language)
			{
				// Both branches add the same 28 keys: @1001, @1002, @1005 to @1027, and @1030 to
				// @1032. The ids @1003, @1004, @1028 and @1029 are absent, so Tem returns null for
				// them.
				case "chinese":
					obj = new StringsTemplate();
					obj.key = @"@1001";
					obj.text = @"累计登录{0}天";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1002";
					obj.text = @"通过第{0}关";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1005";
					obj.text = @"我刚刚在#Color Tube中达到了{0}分! 敢来来挑战我吗？";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1006";
					obj.text = @"第{0}关已完成";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1007";
					obj.text = @"撞击相同颜色的色块";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1008";
					obj.text = @"避开不同颜色的色块";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1009";
					obj.text = @"点击继续";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1010";
					obj.text = @"免费复活？";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1011";
					obj.text = @"最佳 {0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1012";
					obj.text = @"游戏结束";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1013";
					obj.text = @"滑动重来";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1014";
					obj.text = @"已暂停";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1015";
					obj.text = @"继续";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1016";
					obj.text = @"确定";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1017";
					obj.text = @"明天登录解锁";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1018";
					obj.text = @"不用了，谢谢";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1019";
					obj.text = @"新皮肤解锁!";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1020";
					obj.text = @"使用";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1021";
					obj.text = @"教程已完成";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1022";
					obj.text = @"撞击中心星星获得完美";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1023";
					obj.text = @"累计perfect{0}次";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1024";
					obj.text = @"最高分达到{0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1025";
					obj.text = @"累计撞击{0}个色块";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1026";
					obj.text = @"新记录 {0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1027";
					obj.text = @"取消";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1030";
					obj.text = @"似乎网络出问题了，请重连后再试";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1031";
					obj.text = @" #ColorTube！有趣的游戏，要试一下吗？";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1032";
					obj.text = @"广告未就绪";
					msData.Add(obj.key, obj);
				// C# does not allow one switch section to fall into the next, so this break ends
				// the Chinese branch.
				break;
				// Every non-Chinese setting gets these English texts. A key added to only one
				// branch makes Tem return null when the other language is active.
				default:
					obj = new StringsTemplate();
					obj.key = @"@1001";
					obj.text = @"Login for {0} days.";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1002";
					obj.text = @"Complete Level {0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1005";
					obj.text = @"I just scored {0} points in #Color Tube! Can you beat my score?";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1006";
					obj.text = @"Level {0} Completed";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1007";
					obj.text = @"Hit the blocks with the same color";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1008";
					obj.text = @"Avoid hitting blocks with different colors";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1009";
					obj.text = @"Tap to continue";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1010";
					obj.text = @"Continue to Play?";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1011";
					obj.text = @"Best {0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1012";
					obj.text = @"GAME OVER ";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1013";
					obj.text = @"Slide to restart";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1014";
					obj.text = @"Pasued";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1015";
					obj.text = @"RESUME";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1016";
					obj.text = @"OK";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1017";
					obj.text = @"Login tomorrow to claim";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1018";
					obj.text = @"No,Thanks";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1019";
					obj.text = @"New Skin Unlocked!";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1020";
					obj.text = @"Use";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1021";
					obj.text = @"Tutorial Completed";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1022";
					obj.text = @"Hit the center star and get perfect";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1023";
					obj.text = @"Get {0} perfect";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1024";
					obj.text = @"Best score reach {0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1025";
					obj.text = @"Hit {0} color bricks in total";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1026";
					obj.text = @"New Best {0}";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1027";
					obj.text = @"Cancel";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1030";
					obj.text = @"Internet connection lost, please check it out and try again.";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1031";
					obj.text = @"#ColorTube! A fascinating game. Will you have a try?";
					msData.Add(obj.key, obj);
					obj = new StringsTemplate();
					obj.key = @"@1032";
					obj.text = @"Ads are not ready yet.";
					msData.Add(obj.key, obj);
				break;
			}
		}
		// Returns the same dictionary instance on every call, so any change a caller makes through
		// it is seen by Tem and Lis.
		return msData;
	}

	public static StringsTemplate Tem(params object[] keys)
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
		StringsTemplate obj=null;
		if (msData.TryGetValue(sb.ToString(),out obj))
		{
			return obj;
		}
		return null;
	}
}
