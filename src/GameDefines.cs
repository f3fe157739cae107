/// <summary>
/// Each property returns a fixed literal, so callers branch on constant build flags. Android,
/// release, Unity 5 and command-buffer rendering are on; editor, iOS, standalone, debug, full-res
/// and the editor tool modes are off.
/// </summary>
public class GameDefines
{
	public static bool FULL_RES
	{
		get{return false;}
	}

	public static bool RELEASE_VERSION
	{
		get{return true;}
	}

	public static bool DEBUG_VERSION
	{
		get{return false;}
	}

	public static bool UNITY_5
	{
		get{return true;}
	}
		
	public static bool UNITY_EDITOR
	{
		get{return false;}
	}

	public static bool UNITY_IPHONE
	{
		get{return false;}
	}
	
	public static bool UNITY_IOS
	{
		get{return false;}
	}
	
	public static bool UNITY_ANDROID
	{
		get{return true;}
	}

	public static bool SKILL_EDITOR
	{
		get{return false;}
	}
	
	public static bool STORY_EDITOR
	{
		get{return false;}
	}

	public static bool UNITY_STANDALONE
	{
		get{return false;}
	}

	public static bool SUPPORT_CMDBUFF_RENDER
	{
		get{return true;}
	}
}
