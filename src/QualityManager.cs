/*
 * Stores the chosen quality level in PlayerPrefs and applies it. Awake restores the saved level,
 * Medium if none is saved, through the CurrentQuality setter. The setter sets Unity's quality
 * level and applies a screen resolution: a DPI-matched low resolution for Low and a best-fit
 * resolution otherwise. The Resolution helpers MatchDpi, FindGood and ApplyToScreen do the
 * resolution matching.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityManager : SingletonMonoBehaviour<QualityManager>
{
    private const string QUALITY_SETTINGS_KEY = "QUALITY_SETTINGS";

    /// <summary>
    /// 当前机器所使用的质量等级
    /// </summary>
    private QualityLevel _currentQuality;
    public QualityLevel CurrentQuality
    {
        get
        {
            return _currentQuality;
        }
        set
        {
            // The enum value doubles as the QualitySettings index, so the enum order must match
            // the project's list of quality levels. The backing field is written last, after the
            // value has been applied.
            PlayerPrefs.SetInt(QUALITY_SETTINGS_KEY, (int)value);
            QualitySettings.SetQualityLevel((int)value);

            if (value == QualityLevel.Low)
            {
                ApplyLowResolutionSetting();
            }
            else
            {
                ApplyDefaultResolutionSetting();
            }
            _currentQuality = value;
        }
    }

    /// <summary>
    /// 应用当前设备分辨率
    /// 当前设备存在高于1080p的显示器，这些显示器会收到游戏加载的影响，故根据情况进行匹配
    /// </summary>
    public static void ApplyDefaultResolutionSetting()
    {        
        // 用自适应匹配最佳分辨率
        Resolution res = _GetFitResolution();
        Resolution.ApplyToScreen(res);
    }

    /// <summary>
    /// 根据当前设备分辨率设备其他低分辨率
    /// </summary>
    public static void ApplyLowResolutionSetting()
    {
        // 使用Matc函数匹配标准dpi下最低分辨率
        Resolution resolution = Resolution.MatchDpi(Resolution.DeviceDefault, Screen.dpi, 250);
        Resolution.ApplyToScreen(resolution);
    }


    protected override void Awake()
    {
        base.Awake();
        // Going through the setter rather than the field means the stored resolution is applied at
        // startup too.
        CurrentQuality = (QualityLevel)PlayerPrefs.GetInt(QUALITY_SETTINGS_KEY, (int)QualityLevel.Medium);
    }

    /// <summary>
    /// 当前手机根据配置与当前设备分辨率和适配分辨率取最佳
    /// </summary>
    /// <returns><see cref="Resolution"/>.</returns>
    private static Resolution _GetFitResolution()
    {
        Resolution device = Resolution.DeviceDefault;
        return Resolution.FindGood(
            Resolution.WideScreenDefault,
            Resolution.NormalScreenDefault,
            device,
            minScale: 0.1f,
            referenceDpi: Screen.dpi,
            referenceTargetDpi: 200);
    }
}
