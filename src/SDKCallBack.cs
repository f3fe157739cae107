/*
 * Receives callbacks from the native SDK on a GameObject and forwards them into Lua. Awake looks
 * up the Lua global function SDK_CallBack and stores it as a delegate. Each forwarding method then
 * calls that delegate with a fixed event-name string and the string it received, and does nothing
 * while the delegate is null. SDK initialization failures are handled in C#: they are counted,
 * reported, and answered with a retry-or-quit dialog. SDKFunction holds the method-name strings
 * that are passed to SDK.Call to invoke native functions, such as the one SDK.Init uses to
 * register the callback object's name.
 */
using XLua;
using UnityEngine;

/// <summary>
/// SDK 回调
/// </summary>  
public class SDKCallBack : MonoBehaviour
{
    /// <summary>
    /// The CSharpCallLua attribute lets XLua bind a Lua function to this delegate type, which
    /// Global.Get in Awake needs in order to succeed.
    /// </summary>
    [CSharpCallLua]
    public delegate void OnSDKCall(string method, string param);

    /// <summary>
    /// This is null if Lua had not defined the global when Awake ran, or after Destroy. Every
    /// forwarding method checks it, so events are silently dropped in those cases.
    /// </summary>
    public OnSDKCall SDK_CallBack;
    /// <summary>
    /// This is set by Awake, so if more than one component exists, the one that woke last is the
    /// one stored here.
    /// </summary>
    public static SDKCallBack instance;
    /// <summary>
    /// When false, failures are still counted but no report or dialog is produced.
    /// </summary>
    public bool allowHandleSDKInitFailure;
    /// <summary>
    /// Counts every FnSdkInitFailed call since Awake, whether or not failure handling is enabled.
    /// </summary>
    private int sdkInitFailureCount;

    public void Awake()
    {
        instance = this;
        sdkInitFailureCount = 0;

        // The Lua function is read once, so Lua must define the global SDK_CallBack before this
        // component wakes. If Lua reassigns the global later, this delegate still calls the
        // function it captured here.
        SDK_CallBack = LuaModule.GetLuaEnv().Global.Get<OnSDKCall>("SDK_CallBack");
    }

    /// <summary>
    /// SDK初始化失败
    /// </summary>
    /// <param name="msg"></param>
    public void FnSdkInitFailed(string msg)
    {
        // The count goes up before the allow check. Failures that happen while handling is
        // disabled still count toward the three-attempt limit once handling is turned on.
        sdkInitFailureCount++;
        if (allowHandleSDKInitFailure)
        {
            // Reports the failure message under code 1001 on each handled failure, before any
            // dialog is shown.
            UpdateAPMSender.Send(1001, msg);
            // The first and second failures (count 1 and 2) offer a retry. From the third failure
            // on, only the quit dialog appears.
            if (sdkInitFailureCount < 3)
            {
                // OK asks the native SDK to initialize again; another failure comes back through
                // this method with a higher count. Any other button quits the application.
                UIAlert.Alert("SDK初始化失败", "提示", UIAlert.OK | UIAlert.CANCEL, (flag, args, isTogOn)=>
                {
                    if (flag == UIAlert.OK)
                    {
                        // SDK.Instance is only set after SDK.Init has run; before that, this call
                        // would throw a NullReferenceException.
                        SDK.Instance.Call("initFNSDK");
                    }
                    else
                    {
                        Application.Quit();
                    }
                }, "立即重试", "退出重试");
            }
            else
            {
                // The callback ignores which button was pressed, so closing this dialog always
                // ends in Application.Quit.
                UIAlert.Alert("SDK初始化失败，建议退出重试", "提示", UIAlert.OK, (flag, args, isTogOn) =>
                {
                    Application.Quit();
                }, "退出重试", "取消");
            }
        }
    }

    /// <summary>
    /// destroy
    /// </summary>
    public void Destroy()
    {
        // Unity does not invoke this method by itself, since it is not the OnDestroy message. Once
        // it runs, every forwarding method drops its events and instance no longer points at this
        // component.
        SDK_CallBack = null;
        instance = null;
    }

    #region login

    /// <summary>
    /// SDK登录成功
    /// </summary>
    /// <param name="callBackParam">参数信息(FN登录为token,HT登录为uid|sign|user的JSON字符串)</param>
    public void LoginComplete(string callBackParam)
    {
        // The login callbacks log first and then forward. Lua tells the events apart only by the
        // first string argument, here "SDK_LoginComplete".
        GLogger.Info("SDK LoginComplete");
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_LoginComplete", callBackParam);
    }
    /// <summary>
    /// 退出登录回调
    /// </summary>
    /// <param name="callBackParam"></param>
    public void LoginOutSuccess(string callBackParam)
    {
        // The parameter is logged and then passed to Lua unchanged, under the event name
        // "SDK_LoginOutSuccess".
        GLogger.Info("SDK LoginOutSuccess : {0}", callBackParam);
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_LoginOutSuccess", callBackParam);
    }
    /// <summary>
    /// 登录失败
    /// </summary>
    /// <param name="callBackParam"></param>
    public void LoginError(string callBackParam)
    {
        // Forwards the error text to Lua unchanged as "SDK_LoginError".
        GLogger.Info("SDK LoginError : {0}", callBackParam);
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_LoginError", callBackParam);
    }
    /// <summary>
    /// 取消登录
    /// </summary>
    public void LoginCancel(string callBackParam)
    {
        // Forwards to Lua as "SDK_LoginCancel" with the raw parameter.
        GLogger.Info("SDK LoginCancel : {0}", callBackParam);
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_LoginCancel", callBackParam);
    }

    /// <summary>
    /// 登陆异常
    /// </summary>
    /// <param name="callBackParam"></param>
    public void LoginException(string callBackParam)
    {
        // Forwards to Lua as "SDK_LoginException"; the parameter is not parsed in C#.
        GLogger.Info("SDK LoginException : {0}", callBackParam);
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_LoginException", callBackParam);
    }

    #endregion login

    #region pay

    /// <summary>
    /// 当充值取消的时候返回
    /// </summary>
    /// <param name="info"></param>
    public void RechargeCancel(string info)
    {
    }

    #endregion pay

    #region camera

    public void OnCameraScanBack(string str)
    {
    }
    #endregion

    #region voice

    public void VoiceInputResult(string str)
    {
    }

    public void VoiceVolumnChange(string volumnValue)
    {

    }

    public void VoiceInputEnd(string str)
    {
        // Voice results are not logged; they go straight to Lua under the event names below.
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_VoiceInputEnd", str);
    }

    public void VoiceInputError(string str)
    {
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_VoiceInputError", str);
    }

    public void VoiceInputFaile(string str)
    {
        // The event name here has no "SDK_" prefix, so the Lua side must match the exact string
        // "VoiceInputFaile".
        if (SDK_CallBack != null)
            SDK_CallBack("VoiceInputFaile", str);
    }


    public void OnPlayVoiceFinish(string success)
    {
        // The success argument stays a string; turning it into a boolean is left to Lua.
        if (SDK_CallBack != null)
            SDK_CallBack("SDK_PlayVoiceFinish", success);
    }

    #endregion voice

    #region Share

    /// <summary>
    /// 获取到分享的链接
    /// </summary>
    /// <param name="url"></param>
    public void OnGetShareUrl(string url)
    {
        // From here on, share, location, upload, image-picking and bind-info events use the bare
        // method name as the event name, with no "SDK_" prefix.
        if (SDK_CallBack != null)
            SDK_CallBack("OnGetShareUrl", url);
    }

    /// <summary>
    /// 小米获取拼图分享
    /// </summary>
    /// <param name="url"></param>
    public void OnGetSharePuzzleUrl(string url)
    {
        // Arrives on its own event name, so Lua can tell it apart from a plain share URL.
        if (SDK_CallBack != null)
            SDK_CallBack("OnGetSharePuzzleUrl", url);
    }

    /// <summary>
    /// 获取分享链接失败
    /// </summary>
    /// <param name="msg"></param>
    public void OnGetShareUrlFailed(string msg)
    {
        // The failure message is forwarded unchanged.
        if (SDK_CallBack != null)
            SDK_CallBack("OnGetShareUrlFailed", msg);
    }

    /// <summary>
    /// 分享报错
    /// </summary>
    /// <param name="msg"></param>
    public void OnShareError(string msg)
    {
        if (SDK_CallBack != null)
            SDK_CallBack("OnShareError", msg);
    }

    /// <summary>
    /// 分享返回
    /// </summary>
    /// <param name="msg"></param>
    public void OnShareBack(string msg)
    {
        if (SDK_CallBack != null)
            SDK_CallBack("OnShareBack", msg);
    }

    /// <summary>
    /// 分享成功（Baidu）
    /// </summary>
    public void OnShareSucceed()
    {
        // The delegate always takes two strings, so callbacks with no argument pass an empty
        // string as the second one.
        if (SDK_CallBack != null)
            SDK_CallBack("OnShareSucceed", "");
    }
    /// <summary>
    /// 分享失败
    /// </summary>
    /// <param name="errorMsg"></param>
    public void OnShareFailed(string errorMsg)
    {
        // Forwards the error message unchanged.
        if (SDK_CallBack != null)
            SDK_CallBack("OnShareFailed", errorMsg);
    }

    /// <summary>
    /// 获取定位成功
    /// </summary>
    public void OnLocationSucc(string args)
    {
        if(SDK_CallBack != null)
        {
            // The args string is passed to Lua as-is; any location format is parsed there.
            SDK_CallBack("OnLocationSucc", args);
        }
    }

    /// <summary>
    /// 分享取消
    /// </summary>
    public void OnShareCancel()
    {
        // Like OnShareSucceed, this passes an empty string because there is no payload.
        if (SDK_CallBack != null)
            SDK_CallBack("OnShareCancel", "");
    }

    #endregion Share

    #region upload

    /// <summary>
    /// 上传图片成功
    /// </summary>
    /// <param name="url"></param>
    public void OnUploadImageSucc(string url)
    {
        // On success, the URL string is passed to Lua unchanged.
        if (SDK_CallBack != null)
            SDK_CallBack("OnUploadImageSucc", url);
    }
    /// <summary>
    /// Forwards the failure message under its own event name, so Lua can handle success and failure
    /// separately.
    /// </summary>
    public void OnUploadImageFailure(string msg)
    {
        if (SDK_CallBack != null)
            SDK_CallBack("OnUploadImageFailure", msg);
    }

    #endregion upload

    #region pickImage

    public void OnPickImageFromCamera(string outputPath)
    {
        // The file path chosen by the native side goes to Lua as-is; C# does not check that the
        // file exists.
        if (SDK_CallBack != null)
            SDK_CallBack("OnPickImageFromCamera", outputPath);
    }

    public void OnPickImageFromCameraCancel(string msg)
    {
        if (SDK_CallBack != null)
            SDK_CallBack("OnPickImageFromCameraCancel", msg);
    }

    public void OnPickImageFromLocal(string outputPath)
    {
        if (SDK_CallBack != null)
            SDK_CallBack("OnPickImageFromLocal", outputPath);
    }

    public void OnPickImageFromLocalCancel()
    {
        // Cancel callbacks that take no argument forward an empty string as the payload.
        if (SDK_CallBack != null)
            SDK_CallBack("OnPickImageFromLocalCancel", "");
    }

    public void OnPickImageFromCrop(string outputPath)
    {
        // Reports the output path after cropping, in the same way as the camera and local pick
        // callbacks.
        if (SDK_CallBack != null)
            SDK_CallBack("OnPickImageFromCrop", outputPath);
    }

    public void OnPickImageFromCropCancel()
    {
        if (SDK_CallBack != null)
            SDK_CallBack("OnPickImageFromCropCancel", "");
    }
    #endregion pickImage

    public void OnGetBindInfo(string number)
    {
        // The string is forwarded unparsed. SenselessGetBindInfo's description says this callback
        // carries JSON with number and username fields.
        if(SDK_CallBack != null)
            SDK_CallBack("OnGetBindInfo", number);
    }

    public void OnGetBindInfoError(string msg)
    {
        // The error message is forwarded under its own event name.
        if (SDK_CallBack != null)
            SDK_CallBack("OnGetBindInfoError", msg);
    }

    public void SdkInitComplete(string param)
    {
    }

    public void ReceivePhoneType(string phoneType)
    {
    }

    public void ReceiveOperator(string simOperator)
    {
    }


    public void GetBindPhoneInfo(string info)
    {
    }

    public void ShowAccountResetTips(string msg)
    {

    }

    public void GetShareInfoSuccess(string msgData)
    {
    }

    public void SetScorePanelNeverShow(string param)
    {
    }

    public void ShowScorePanel(string param)
    {
    }

    public void ShareSuccess(string param)
    {
    }

    public void uploadImageSuccess(string url)
    {
    }

    public void initPhotoSucceed(string param)
    {
    }

    public void updateLocationFail(string param)
    {
    }

    public void updateLocation(string param)
    {
    }

    #region OCS
    public void EndTalk(string param)
    {
    }
    public void PlayEndTalk(string param)
    {
    }
    public void ReceiveUploadVoice(string param)
    {
    }
    public void ReceiveDownloadVoice(string param)
    {
    }
    #endregion


    public void RequestProduct(string msg)
    {
        // Product messages are only logged and are not sent to Lua.
        GLogger.Info("RequestProduct : " + msg);
    }

    public void BuyProduct(string msg)
    {
        GLogger.Info("BuyProduct : " + msg);
    }
}

/// <summary>
/// Each constant is a name string passed to SDK.Call or SDK.CallReturnBool to invoke a native
/// function. Only the string value matters to the native side, not the constant's name.
/// </summary>
public class SDKFunction
{
    #region SIT

    public const string SetDebug = "setDebug";

    /// <summary>
    /// SDK.Init sends this with the callback GameObject's name, so the native side knows which
    /// object to message.
    /// </summary>
    public const string SetAndroidCallbackUnityObjectName = "setAndroidCallbackUnityObjectName";

    #endregion SIT

    #region PAY

    public const string Login = "login";

    public const string ShowUserCenter = "showUserCenter";

    public const string ShowBBS = "showBBS";

    public const string ShowGameCenter = "showGameCenter";

    public const string ShowFloatBar = "showFloatBar";

    public const string HideFloatBar = "hideFloatBar";

    public const string Logout = "logout";

    public const string SwitchUser = "switchUser";

    public const string ReleaseSDKAndExitApp = "releaseSDKAndExitApp";

    public const string ShowExitDialog = "showExitDialog";

    public const string CheckUpdate = "checkUpdate";

    #endregion PAY

    public const string InitSupportFuncCallBackUnity = "initSupportFuncCallBackUnity";

    #region loginInfo

    public const string QihooRegRealName = "qihooRegRealName";

    public const string QihooQueryAntiAddiction = "qihooQueryAntiAddiction";

    #endregion loginInfo

    #region uckit vip page

    public const string UcShowVipPage = "ucShowVipPage";

    #endregion

    #region momo

    public const string MomoGetFriendList = "momoGetFriendList";

    public const string MomoGetUserInfo = "momoGetUserInfo";

    public const string MomoGetShareWithUiItent = "momoGetShareWithUiItent";

    public const string MomoShareToFeed = "momoShareToFeed";

    public const string MomoShareToFriend = "momoShareToFriend";

    public const string MomoShowUserCenterLogo = "momoShowUserCenterLogo";

    public const string MomoHideUserCenterLogo = "momoHideUserCenterLogo";

    public const string MomoShowUserCenter = "momoShowUserCenter";

    public const string MomoFeedback = "momoFeedback";

    #endregion momo

    #region log

    public const string LogLoginFinish = "logLoginFinish";

    public const string LogSelectServer = "logSelectServer";

    public const string LogCreateRole = "logCreateRole";

    public const string LogEnterGame = "logEnterGame";

    public const string LogRoleLevel = "logRoleLevel";

    public const string LogOnline = "logOnline";

    public const string LogRoleLogined = "logRoleLogined";

    #endregion log

    #region game

    public const string AndroidToast = "androidToast";

    public const string GetPower = "getPower";

    public const string GetWifiStrength = "getWifiStrength";

    /// <summary>
    /// The constant's name differs from its value "copyFile", so search for the value when tracing
    /// the native side.
    /// </summary>
    public const string CopyStreamingAssetsFile = "copyFile";

    public const string GetCurrentCopyCount = "getCurrentCount";

    public const string IsCopying = "isCopying";

    public const string ReStartApp = "reStartApp";

    public const string IsSDCardExist = "isSDCardExist";

    public const string GetSDCardFreeSize = "getSDCardFreeSize";

    public const string GetSDCardTotleSize = "getSDCardTotleSize";

    public const string GetInternalStorageTotalSize = "getInternalStorageTotalSize";

    public const string GetInternalStorageFreeSize = "getInternalStorageFreeSize";

    public const string GetCPUMaxFreq = "getCPUMaxFreq";

    public const string GetCPUMinFreq = "getCPUMinFreq";

    public const string GetCPUCurrentFreq = "getCPUCurrentFreq";

    public const string GetCPUName = "getCPUName";

    public const string GetPlatformId = "getPlatformId";

    public const string GetPlatformTag = "getPlatformTag";

    public const string LogToLogCat = "logToLogCat";

    /// <summary>
    /// The value is "startVoiceMessage", which does not match this constant's name.
    /// </summary>
    public const string StartVoiceInput = "startVoiceMessage";

    public const string StopVoiceInput = "stopVoiceMessage";

    public const string GetVoiceBytes = "getVoiceBytes";

    public const string PlayAmr = "playAmr";

    public const string StopAmr = "stopAmr";

    public const string Vibrate = "vibrate";

    public const string GetAndroidVersion = "getAndroidVersion";

    /// <summary>
    /// The native name is "getModelName", not "getModelType".
    /// </summary>
    public const string GetModelType = "getModelName";

    public const string GetDeviceId = "getDeviceId";

    public const string GetSimOperator = "getSimOperator";

    public const string GetNetType = "getNetType";

    /// <summary>
    /// This value starts with a capital letter, unlike the others, and is sent exactly as written.
    /// </summary>
    public const string GetNetTypeIndex = "GetNetTypeIndex";

    public const string SetMicEnabled = "setMicEnabled";

    public const string HttpGet = "httpGet";

    public const string DecryptProcess = "processDecrypt";

    public const string GetAlbumDir = "getAlbumDir";

    public const string ScanFile = "scanFile";

    public const string GetShareUrl = "getShareUrl";
    /// <summary>
    /// This is the request side of the OnGetSharePuzzleUrl event that SDKCallBack forwards to Lua.
    /// </summary>
    public const string GetSharePuzzleUrl = "getSharePuzzleUrl";

    public const string GetShareQRData = "getShareQRData";

    public const string SharePhotoUseFN = "sharePhotoUseFN";

    public const string ShareLinkUseFN = "shareLinkUseFN";

    public const string CopyToClipboard = "copyToClipboard";

    public const string GetShareFullUrl = "getShareFullUrl";

    public const string GetShareTitle = "getShareTitle";

    public const string GetShareDesc = "getShareDesc";

    public const string GetShareIconUrl = "getShareIconUrl";

    public const string OpenNetworkSetting = "openNetworkSetting";

    ///
    /// 玩家自助服务平台打开活动
    /// Player self-service platform OpenCustomSession
    public const string ShowOCS = "showOCS";
    /// <summary>
    /// 玩家自助服务平台打开用户中心
    /// Player self-service platform open user center
    /// </summary>
    public const string ShowSpecialUserCenter = "showUserCenter";
    /// <summary>
    /// 玩家自助服务平台打开论坛页面
    /// Player self-service platforms open forum page
    /// </summary>
    public const string ShowSpecialBBS = "showSpecialBBS";

    /// <summary>
    /// 玩家自助服务平台打开官网页面, 2016-05-30 版本v1.10.0后增加的SDK方法
    /// Player self-service platform open the official platform web page, after version v1.10.0 increased by the SDK method
    /// </summary>
    public const string ShowWebHome = "showWebHome";


    /// <summary>
    /// 如果渠道SDK不支持此功能,闪屏SDK应该默认不处理这个调用，即为空实现。
    /// 玩家自助服务平台打开礼包页面, 2016-05-30 版本v1.10.0后增加的SDK方法
    /// 如果渠道SDK不支持此功能,闪屏SDK应该默认不处理这个调用，即为空实现。
    /// </summary>
    public const string ShowGift = "showGift";


    /// <summary>
    /// 如果渠道SDK不支持此功能,闪屏SDK应该默认不处理这个调用，即为空实现。
    /// 玩家自助服务平台打开社区页面, 2016-05-30 版本v1.10.0后增加的SDK方法
    /// 如果渠道SDK不支持此功能,闪屏SDK应该默认不处理这个调用，即为空实现。
    /// </summary>
    public const string ShowSociety = "showSociety";



    /// <summary>
    /// 传给SDK均为字符串,由SDK自动转换
    /// 无感知登录相关设定 参数说明： (int accountSetType)
    /// TYPE_ONLINE = 1; //(仅在线，即每次均走服务器校验)
    /// TYPE_INTELLIGENT = 2; //(智能设定，每1H调用服务器校验)
    /// TYPE_OFFLINE = 3; //(服务器校验成功后登录游戏，成功一次通过本地缓存判断)
    /// </summary>
    public const string SenseLessAccountSet = "senseLessAccountSet";

    /// <summary>
    /// 获取用户绑定的手机号和用户名，SDK返回回调为SDK_CallBack("OnGetBindInfo",json)其中json包含
    /// 电话号码:number(手机号获取失败返回number为空字符串)
    /// 用户名:username
    /// </summary>
    public const string SenselessGetBindInfo = "senselessGetBindInfo";

    public const string GetLocationResult = "getLocationResult";

    /// <summary>
    /// 获取神游渠道编码,SDK返回回调为SDK_CallBack("GetSYChannel",json)
    /// </summary>
    public const string GetSYChannel = "getSYChannel";

    #endregion game

    #region qrcode

    public const string OpenCameraScan = "openScannerQrCode";

    public const string HasBackCamera = "hasCamera";

    #endregion qrcode

    #region 高清豪华包

    public const string SetOauthData = "setOauthData";

    #endregion 高清豪华包
    #region upload

    public const string UpLoadImage = "upLoadImage";

    #endregion upload

    #region pickImage

    public const string PickImageFromCamera = "pickImageFromCamera";

    public const string PickImageFromLocal = "pickImageFromLocal";

    public const string PickImageFromCrop = "pickImageFromCrop";

    #endregion pickImage

    public const string GetRawFNPid = "getRawFNPid";

    public const string ClearSDKCacheData = "clearSDKCacheData";

    /// <summary>
    /// This holds the same string as StartVoiceInput, so both constants call the same native
    /// function.
    /// </summary>
    public const string StartVoiceMessage = "startVoiceMessage";

    /// <summary>
    /// This holds the same string as StopVoiceInput.
    /// </summary>
    public const string StopVoiceMessage = "stopVoiceMessage";

    public const string ShowDialog = "showDialog";
}
