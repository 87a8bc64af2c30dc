using System.Collections.Generic;
using TORVILOR;

public partial class MissionConfigTemplate
{
	protected static Dictionary<string, MissionConfigTemplate> msData = new Dictionary<string, MissionConfigTemplate>();
	protected static bool msIsInit = false;
	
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
