/*
 * Sets up the Bugly crash reporter once in Awake. It configures the channel, the version and
 * auto-reporting, starts the SDK with the app ID, and registers BaseLogger.ProcessExceptionReport
 * as its log callback. Then it destroys the component.
 */
using UnityEngine;


/// <summary>
/// 初始化Bugly服务
/// </summary>
public class BuglyInit : MonoBehaviour {

    /// <summary>
    /// 初始化Bugly的AppID
    /// </summary>
    private const string BuglyAppID = "YOUR_BUGLY_APP_ID";

    void Awake()
    {
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.ConfigDefault(ApplicationConfig.FNChannel, ApplicationConfig.resVersion.ToString(), null, 0);
        // Logs of warning severity and above are reported automatically.
        BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogWarning);
        //不主动退出程序
        BuglyAgent.ConfigAutoQuitApplication(false);
        //初始化SDK
        BuglyAgent.InitWithAppId(BuglyAppID);
        //集成过程中，避免重复注册，需要先反注册再注册    
        try
        {
            // Unsubscribing from Unity's event before Bugly registers the same handler keeps each
            // message from being processed twice.
            Application.logMessageReceived -= BaseLogger.ProcessExceptionReport;
            BuglyAgent.RegisterLogCallback(BaseLogger.ProcessExceptionReport);
        }
        catch (System.Exception e)
        {
            GLogger.Error("集成Bugly出现错误：{0}", e.Message);
        }
        //启用崩溃上报    
        BuglyAgent.EnableExceptionHandler();
		// Only this component is removed, not its GameObject.
		Destroy (this);
	}
}
