/*
 * Turns version strings and JSON version manifests into typed values. ParseVersionCode reads text
 * such as "1_20_3:7" into a VersionCode. ParseJson is reached from both constructors and copies
 * the manifest's platform, three version strings, resListNum and two version-keyed maps into
 * fields. GetVersionValue uses GetVersionCode to pack version strings into integers. It can then
 * pick, under a key in appInfos or gameApps, the entry at the requested version or else the
 * highest one below it. ParseVersionList builds one parser per element of a JSON array, keyed by
 * platform.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class VersionCode
{
    public int major;           //主版本
    public int versionCode;     //版本号
    public int resCode;         //res版本号
    /// <summary>
    /// A value of 7 selects the 7-bit packing in GetVersionCode; any other value uses 8-bit fields.
    /// </summary>
    public int codeMode;        //大小写模式,方便各模块单独修改res版本号

    /// <summary>
    /// Multiplies versionCode back by 10 because ParseVersionCode divided it, but the dropped digit
    /// is not restored, so "1_25_3" prints as "1_20_3:10".
    /// </summary>
    public override string ToString() {
        return major + "_" + versionCode * 10 + "_" + resCode + ":" + codeMode;
    }

    public static VersionCode Create(string code) {
        return VersionParser.ParseVersionCode(code);
    }
}

public class VersionParser {

    public JsonData jsonData;

    public string platform;
    public VersionCode appVersion;
    public VersionCode resVersion;
    public int resListNum;
    public VersionCode forceUpdateVer;
    
     public Dictionary<string,JsonData> appInfos;
    public Dictionary<string,JsonData> gameApps;
    public string fileContent;

    public VersionParser(string content) {
        fileContent = content;
        ParseJson(content);
    }
    /// <summary>
    /// Leaves fileContent null; only the string path keeps the raw text.
    /// </summary>
    public VersionParser(JsonData jsonData) {
        ParseJson(jsonData);
    }

    /// <summary>
    /// Decodes with Encoding.Default, so the bytes must be in the runtime's default encoding.
    /// </summary>
    public static VersionParser Parse(byte[] content) {
        string str = System.Text.Encoding.Default.GetString(content);
        return Parse(str);
    }

    public static VersionParser Parse(string content)
    {
        return new VersionParser(content);
    }

    public static Dictionary<string, VersionParser> ParseVersionList(byte[] fileData) {
        string str = System.Text.Encoding.Default.GetString(fileData);
        JsonData jsonData = JsonMapper.ToObject(str);
        Dictionary<string, VersionParser> result = new Dictionary<string, VersionParser>();
        // A root that is not an array yields an empty dictionary, and a repeated platform makes
        // Add throw ArgumentException.
        if (jsonData.IsArray) {
            for (int i = 0; i < jsonData.Count; ++i) {
                VersionParser parser = new VersionParser(jsonData[i]);
                result.Add(parser.platform, parser);
            }
        }
        return result;
    }

    public static VersionParser LoadResources(string fileName) {
        TextAsset text = Resources.Load<TextAsset>(fileName);
        // Resources.Load returns null when no TextAsset exists at fileName, and reading text then
        // throws.
        string content = text.text;
        return new VersionParser(content);
    }

    void ParseJson(string content) {
        fileContent = content;
        JsonData jsonData = JsonMapper.ToObject(content);
        ParseJson(jsonData);
    }

    public void ParseJson(JsonData jsonData) {
        this.jsonData = jsonData;
        platform = jsonData.GetStringValue("platform");
        string appVersion = jsonData.GetStringValue("appVersion");
        this.appVersion = ParseVersionCode(appVersion);
        string resVersion = jsonData.GetStringValue("resVersion");
        this.resVersion = ParseVersionCode(resVersion);
        resListNum = jsonData.GetIntValue("resListNum");
        string forceUpdateVer = jsonData.GetStringValue("forceUpdateVersion");
        this.forceUpdateVer = ParseVersionCode(forceUpdateVer);
        appInfos = jsonData.GetJson("appInfos");
        gameApps = jsonData.GetJson("gameApps");
    }

    public string GetJsonValue(string key) {
        return jsonData.GetStringValue(key);
    }

    public string GetAppInfoValueByVersion(string key, string versionCode) {
        return GetVersionValue(key, appInfos, versionCode);
    }

    public string GetGameAppValue(string key, string versionCode) {
        return GetVersionValue(key, gameApps, versionCode);
    }
    
    internal static VersionCode ParseVersionCode(string code) {
        string[] codeList = code.Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
        VersionCode version = new VersionCode();
        version.codeMode = 10;
        // Only a suffix after exactly one colon sets codeMode; with no colon or with several,
        // codeMode stays 10 and everything after the first part is dropped.
        if (codeList.Length == 2)
        {
            version.codeMode = Int32.Parse(codeList[1]);
        }
        // Accepted shapes are M alone, read as M_0_0, or M_V_R; M_V throws at the check below, and
        // parts past the third are ignored.
        string[] verList = codeList[0].Split(new string[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (verList.Length == 0) {
            throw new Exception("ParseVersionCode,code=" + code);
        }
        VersionCode currentAppVer = new VersionCode();
        currentAppVer.codeMode = version.codeMode;

        currentAppVer.major = Int32.Parse(verList[0]);
        if (verList.Length > 1)
        {
            currentAppVer.versionCode = Int32.Parse(verList[1]);
            // Integer division keeps only the tens, so 25 and 29 both store 2.
            currentAppVer.versionCode /= 10;
        }
        else
        {
            currentAppVer.versionCode = -1;
        }

        if (verList.Length > 2)
        {
            currentAppVer.resCode = Int32.Parse(verList[2]);
        }
        else
        {
            currentAppVer.resCode = -1;
        }
        if (currentAppVer.versionCode == -1 || currentAppVer.resCode == -1)
        {
            if (currentAppVer.versionCode != -1 || currentAppVer.resCode != -1)
            {
                throw new Exception("ParseVersionCode,invalid version,code=" + code);
            }
            currentAppVer.versionCode = currentAppVer.resCode = 0;
        }
        return currentAppVer;
    }
    
    
    /// <summary>
    /// Each version key under key is packed with its own codeMode. An exact match returns at once;
    /// otherwise the highest key below the request wins, and null comes back when none is lower.
    /// With keys 1_10_0 and 1_30_0, asking for 1_20_0 returns the 1_10_0 entry. A key missing from
    /// the dictionary makes its indexer throw KeyNotFoundException.
    /// </summary>
    string GetVersionValue(string key,Dictionary<string,JsonData> jsonData,string versionCode) {
        int code = GetVersionCode(versionCode);
        JsonData data = jsonData[key];
        int currentCode = -1;
        string result = null;
        foreach(string value in data.Keys) {
            int tempCode = GetVersionCode(value);
            if (tempCode == code) {
                return data[value].GetStringValue();
            }
            if (tempCode < code && tempCode > currentCode) {
                currentCode = tempCode;
                result = data[value].GetStringValue();
            }
        }
        return result;
    }
    
    int GetVersionCode(string code) {
        VersionCode version = ParseVersionCode(code);
        // Packs the version into one comparable integer with 8-bit fields: "1_20_3" gives 3 | 2<<8
        // | 1<<16 = 66051. resCode and versionCode must stay under 256, or they spill into the
        // next field.
        int packedCode = version.resCode | (version.versionCode << 8) | (version.major << 16);
        if (version.codeMode == 7)
        {
            // Mode 7 uses 7-bit fields: "1_20_3:7" gives 3 + 256 + 16384 = 16643, and each field
            // must stay under 128.
            packedCode = version.resCode | (version.versionCode << 7) | (version.major << 14);
        }
        return packedCode;
    }
}
