/*
 * Test component that draws immediate-mode buttons calling the XGPush bridge. It also defines
 * handlers named after registration, account, notification-click and text-message events, and each
 * handler logs the string it receives.
 */
using UnityEngine;

public class XGPushTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Each handler only logs its own name followed by the received string and changes no state.
	/// </summary>
	void OnRegisterPushSucc(string jsonString)
	{
		Debugger.Log("OnRegisterPushSucc:" + jsonString);
	}

	void OnRegisterPushFail(string jsonString)
	{
		Debugger.Log("OnRegisterPushFail:" + jsonString);
	}

	void OnUnRegisterPushSucc(string jsonString)
	{
		Debugger.Log("OnUnRegisterPushSucc:" + jsonString);
	}

	void OnUnRegisterPushFail(string jsonString)
	{
		Debugger.Log("OnUnRegisterPushFail:" + jsonString);
	}

	void OnBindXGAccountSucc(string jsonString)
	{
		Debugger.Log("OnBindXGAccountSucc:" + jsonString);
	}

	void OnBindXGAccountFail(string jsonString)
	{
		Debugger.Log("OnBindXGAccountFail:" + jsonString);
	}

	void OnAppendXGAccountSucc(string jsonString)
	{
		Debugger.Log("OnAppendXGAccountSucc:" + jsonString);
	}

	void OnAppendXGAccountFail(string jsonString)
	{
		Debugger.Log("OnAppendXGAccountFail:" + jsonString);
	}

	void OnDelXGAccountSucc(string jsonString)
	{
		Debugger.Log("OnDelXGAccountSucc:" + jsonString);
	}

	void OnDelXGAccountFail(string jsonString)
	{
		Debugger.Log("OnDelXGAccountFail:" + jsonString);
	}

	void OnClickNotifactionResult(string jsonString)
	{
		Debugger.Log("OnClickNotifactionResult:" + jsonString);
	}

	void OnXGTextMessage(string jsonString)
	{
		Debugger.Log("OnXGTextMessage:" + jsonString);
	}

	/// <summary>
	/// OnGUI can run several times per frame. GUI.Button returns true only on the event that
	/// completes a click, so each action fires once per click.
	/// </summary>
	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 60, 100, 30), "unset tag"))
		{
			XGPush.deleteXGTag("alia1");
		}

		if (GUI.Button(new Rect(0, 160, 100, 30), "get service tag"))
		{
			Debugger.Log(XGPush.getXGServiceTag());
		}

		// Sets two tags in a row, but the unset button removes only the first.
		if (GUI.Button(new Rect(150, 60, 100, 30), "set tag"))
		{
			XGPush.setXGTag("alia1");
			XGPush.setXGTag("alia2");

		}

		// Registers with debug mode enabled.
		if (GUI.Button(new Rect(150, 110, 100, 30), "register"))
		{
			XGPush.registerXGPush(true);
		}

		// The token is returned synchronously from the Java call and then logged.
		if (GUI.Button(new Rect(150, 260, 100, 30), "getToken"))
		{
			string token = XGPush.getXGToken();
			Debugger.Log(token);
		}
	}
}
