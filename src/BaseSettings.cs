/*
 * Holds the audio settings in static fields, loads them from PlayerPrefs and pushes the volumes
 * into SoundManager, and writes the current static values back on save. It also wraps Unity
 * quality calls and estimates device memory. InitBaseSettings should run before the SoundManager
 * volumes are relied on.
 */
using DG.Tweening;
using System.Text.RegularExpressions;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// GameSettings中初始化要用到的设置
/// </summary>
public class BaseSettings
{

    /// <summary>
    /// These initial values apply only until InitBaseSettings runs; after that, stored values or
    /// its own defaults (0.4 music, 0.6 sound) replace them. voiceVolume and allowLoadFromWebServer
    /// are not read from or written to PlayerPrefs here.
    /// </summary>
    public static bool musicEnabled = true;
    public static bool voiceEnabled = true;
    public static bool soundEnabled = true;
    public static float musicVolume = 0.3f;
    public static float soundVolume = 0.3f;
    public static float voiceVolume = 1.0f;
    public static bool allowLoadFromWebServer = false;

    public static void InitBaseSettings(int roleid)
    {
        musicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
        voiceEnabled = PlayerPrefs.GetInt("VoiceEnabled", 1) == 1;
        soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.4f);
        soundVolume = PlayerPrefs.GetFloat("SoundVolume", 0.6f);

        SingletonMonoBehaviour<SoundManager>.Instance.MusicVolume = musicVolume;
        SingletonMonoBehaviour<SoundManager>.Instance.SoundVolume = soundVolume;

    }

    public static void SaveBaseSettings(int roleid)
    {
        PlayerPrefs.SetInt("MusicEnabled", musicEnabled ? 1 : 0);
        PlayerPrefs.SetInt("VoiceEnabled", voiceEnabled ? 1 : 0);
        PlayerPrefs.SetInt("SoundEnabled", soundEnabled ? 1 : 0);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        PlayerPrefs.SetFloat("SoundVolume", soundVolume);

        PlayerPrefs.Save();
    }

    //纹理缩小等级
    public static void SetMipMapLevel(int count)
    {
        QualitySettings.masterTextureLimit = count;
    }

    /**
     * 设置画质
     * */
    public static void SetQualityLevel(int lv)
    {
        QualitySettings.SetQualityLevel(lv);
    }

    public static int GetTotalMemory()
    {
        try
        {
            // Reads only the first line of /proc/meminfo and takes the first digit run after
            // "MemTotal:"; for "MemTotal: 3867412 kB" this returns 3867412 / 1000 = 3867. A
            // missing label (Substring of -1) or no digits (int.Parse of an empty match) throws,
            // and the catch falls back to SystemInfo.systemMemorySize.
            AndroidJavaObject fileReader = new AndroidJavaObject("java.io.FileReader", "/proc/meminfo");
            AndroidJavaObject bufferReader = new AndroidJavaObject("java.io.BufferedReader", fileReader, 2048);
            string memory = bufferReader.Call<string>("readLine");
            bufferReader.Call("close");
            memory = memory.Substring(memory.IndexOf("MemTotal:"));
            memory = Regex.Match(memory, @"(\d+)").Groups[1].Value;
            return int.Parse(memory) / 1000;// MB
        }
        catch (Exception)
        {
            // sth invalid. then... use default
            return SystemInfo.systemMemorySize;
        }
    }

}
