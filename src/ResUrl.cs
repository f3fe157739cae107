/*
 * Supplies asset bundle path strings, builds atlas and audio paths from a name, and rewrites paths
 * through a substring mapping table. It also registers bundles with AssetBundleManager before they
 * are used. SetUrlMapping fills the table that MappingUrl later reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所有类型资源的地址
/// </summary>
public class ResUrl
{
    public static string Endfix = ".ab";

    public static string UIRootPath = "ui/uiroot.ab";

    public static string UILoadingPath = "ui/uiloading_mj.ab";

    public static string LuaFilePrePath = "/ScriptsLua/";

    public static string ShadowPath = "others/actor_shadow.ab";

    public static string ConfigPath = "data.ab";

    public static string ShaderPath = "shader.ab";

    public static string CurvePath = "curveassets.ab";		//保存了各种动画曲线数据和自动换装模版数据

    public static string LuaListFileResPath32 = "lua32.ab";		//保存了各种lua文件数据

    public static string LuaListFileResPath64 = "lua64.ab";		//保存了各种lua文件数据

    public static string FontPath = "fonts/fzy4jw.ab";//游戏中默认会加载的字体库

    public static string MainviewPath = "ui/prefab/mainview/mainview.ab";

    public static string UITemplatePath = "uitemplate.ab";   //预制体资源

    //获得UIAtlas的上层路径，包括URL
    public static string GetAtlasPath(string atlasName)
    {
        return string.Format("ui/uiatlas/{0}.ab", atlasName);
    }
    //获得音频文件路径
    public static string GetSoundAB(string soundName)
    {
        return string.Format("sounds/{0}.ab", soundName);
    }

    //获得背景音频文件路径
    public static string GetMousicAB(string soundName)
    {
        return string.Format("sounds/music/{0}.ab", soundName);
    }

    /// <summary>
    /// Created by the first SetUrlMapping; a later mapping for the same path overwrites the earlier
    /// one.
    /// </summary>
    static public Dictionary<string, string> urlMappings = null;
    public static void SetUrlMapping(string path, string replacePath)
    {
        if (urlMappings == null)
        {
            urlMappings = new Dictionary<string, string>();
        }
        urlMappings[path] = replacePath;
    }
    public static string MappingUrl(string path)
    {
        if (urlMappings != null)
        {
            foreach (var pair in urlMappings)
            {
                // Only the first matching pair in dictionary order is applied, and it replaces
                // every occurrence of the key. A path that already contains the replacement is
                // left alone. With "ui/" mapped to "hd/ui/", "ui/uiroot.ab" becomes
                // "hd/ui/uiroot.ab", and a second call leaves it as it is instead of producing
                // "hd/hd/ui/uiroot.ab".
                if (path.Contains(pair.Key) && !path.Contains(pair.Value))
                {
                    return path.Replace(pair.Key, pair.Value);
                }
            }
        }
        return path;
    }
    //提前加载的公用资源
    public static void SetCommonAssetBundles()
    {
        //在这里放一些需要提前加载的资源
        //例如：字体，shader，公用资源等等
        AssetBundleManager.SetCommonAssetBundle(FontPath);
        // These literal paths are the same strings that GetAtlasPath("common_atlas") and
        // GetAtlasPath("main_atlas") would build.
        AssetBundleManager.SetCommonAssetBundle("ui/uiatlas/common_atlas.ab");
        AssetBundleManager.SetCommonAssetBundle("ui/uiatlas/main_atlas.ab");
        AssetBundleManager.SetCommonAssetBundle(ShaderPath);
        string bgResName = string.Empty;
        //卡牌背景不常用被模拟加载，防止被加载
        string bgStr = string.Format("ui/textures/loadingbg/loadingbg{0}.ab", bgResName);
        AssetBundleManager.CreateSimulateAssetBundle(bgStr);

        AssetBundleManager.CreateSimulateAssetBundle(FontPath);
    }
}
