/*
 * Keeps a snapshot of the screen size and calls the registered resize callbacks when Update sees
 * that size change. It also offers helpers for frame rate, bitness, version-change detection,
 * memory cleanup and fitting the design resolution. Init must run first to take the snapshot and
 * clear the callbacks. Update is then polled so the callbacks fire once per size change.
 * isFitWidth and ScreenSize read the cached snapshot, while apsect reads the live screen.
 */
using UnityEngine;
using System;

public class GameContext
{
    public delegate void OnScreenResize();

    public static readonly int NORMAL_FREAME = 45;/// 一般  
    public static readonly int LOW_FREAME = 30;
    public static readonly int HIGHT_FREAME = 60;

    private static int _width = 0;
    public static int width { get { return _width; } }
    private static int _height = 0;
    public static int height { get { return _height; } }

    private static OnScreenResize _onScreenResize = null;

    public static GameObject root;

    public static void SetFrameCount(int frameCount)
    {
        // Unity ignores targetFrameRate while vSyncCount is non-zero, so vSync is turned off
        // before the cap is set.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = frameCount;
    }

    static public bool Is64Bit()
    {
        if (System.IntPtr.Size == 8)
            return true;
        return false;
    }

    /// <summary>
    /// 获取启动命令
    /// </summary>
    /// <returns>The command line.</returns>
    public static string GetCommandLine()
    {
        return System.Environment.CommandLine;
    }
    /// <summary>
    /// Returns true only when ver_mark.txt exists and holds non-empty text whose major, versionCode
    /// or resCode differs from the running app. It then rewrites the mark with the current version,
    /// so the next call returns false. A missing mark file is not created and gives false.
    /// </summary>
    public static bool CheckNewVerUpdate()
    {
        var markFile = ApplicationConfig.cacheVersionPath + "/ver_mark.txt";
        if (FileTools.IsExistFile(markFile) && ApplicationConfig.appVersion != null)
        {
            var text = AppTools.FileToString(markFile);
            if (!string.IsNullOrEmpty(text))
            {
                var markVer = VersionCode.Create(text);
                if (markVer.major != ApplicationConfig.appVersion.major 
                    || markVer.versionCode != ApplicationConfig.appVersion.versionCode 
                    || markVer.resCode != ApplicationConfig.appVersion.resCode)
                {
                    AppTools.WriteText(markFile, ApplicationConfig.appVersion.ToString());

                    return true;
                }
            }
        }
        return false;
    }

    public static void GC()
    {
        try
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        catch (Exception e)
        {
            GLogger.Error(e.Message);
        }
    }

    public static void Init()
    {
        _width = Screen.width;
        _height = Screen.height;
        _onScreenResize = null;
    }

    /// <summary>
    /// Delegate equality compares target and method, so registering the same handler twice only
    /// logs a warning and keeps one copy. That keeps a single resize from calling it twice.
    /// </summary>
    public static void AddCallback(OnScreenResize osr)
    {
        if (_onScreenResize == null)
            _onScreenResize = osr;
        else
        {
            Delegate[] dList = _onScreenResize.GetInvocationList();
            int nCount = dList.Length;
            for (int i = 0; i < nCount; ++i)
                if (dList[i].Equals(osr))
                {
                    BaseLogger.Warning("ScreenResizeHelper AddCallback duplicate ({0})", osr);
                    return;
                }

            _onScreenResize += osr;
        }
    }

    public static void RemoveCallback(OnScreenResize osr)
    {
        if (_onScreenResize != null)
            _onScreenResize -= osr;
    }

    public static void RemoveAllCallback()
    {
        _onScreenResize = null;
    }

    public static void Update()
    {
        int width = Screen.width;
        int height = Screen.height;
        // Without a prior Init the snapshot is 0x0, so the first Update fires the callbacks.
        if (width != _width || height != _height)
        {
            _width = width;
            _height = height;

            if (_onScreenResize != null)
                _onScreenResize();
        }
    }

    public static float apsect { get { return (float)Screen.width / Screen.height; } }

    /// <summary>
    /// True when the screen is proportionally narrower than the design resolution. With a 1280x720
    /// design and a 1024x768 screen, 1.333 &lt; 1.778, so ScreenSize keeps width 1280 and scales
    /// the height to 768 / 1024 * 1280 = 960. A 2340x1080 screen instead keeps height 720 and gives
    /// a width of 2340 / 1080 * 720 = 1560.
    /// </summary>
    public static bool isFitWidth { get { return _width / (float)_height < ApplicationConfig.ResolutionW / (float)ApplicationConfig.ResolutionH; } }
    public static Vector2 ScreenSize()
    {
        if (isFitWidth)
        {
            return new Vector2(ApplicationConfig.ResolutionW, (float)(_height) / _width * ApplicationConfig.ResolutionW);
        }
        else
        {
            return new Vector2((float)(_width) / _height * ApplicationConfig.ResolutionH, ApplicationConfig.ResolutionH);
        }
    }
}
