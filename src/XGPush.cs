/*
 * Static bridge that forwards push registration, tag and token calls by Java method name to the
 * current Unity Android activity, which is fetched once.
 */
using UnityEngine;

public class XGPush : MonoBehaviour
{
	static AndroidJavaObject plugin;
	/// <summary>
	/// Runs on the first use of the class. It requires the Android player, where
	/// UnityPlayer.currentActivity exists.
	/// </summary>
	static XGPush()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		plugin = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public static void registerXGPush(bool debug)
	{
		plugin.Call ("registerXGPush", debug);
	}

	public static void unRegisterXGPush()
	{
		plugin.Call ("unRegisterXGPush");
	}

	public static void setXGTag(string alias)
	{
		plugin.Call ("setXGTag", alias);
	}

	public static void deleteXGTag(string alias)
	{
		plugin.Call ("deleteXGTag", alias);
	}

	public static string getXGToken()
	{
		return plugin.Call<string> ("getXGToken");
	}

	public static string getXGServiceTag()
	{
		return plugin.Call<string> ("getXGServiceTag");
	}
}
