/*
 * Provides static helpers for the client: character filters for text inputs, hierarchy and
 * activation helpers, component lookup by type name through reflection, world-to-UI placement,
 * screenshot capture, conversions of Unix-second timestamps in local time, and a few raycast and
 * DNS lookups. The input filters share one length rule. Characters above 0x80 count two units,
 * some filters weight uppercase ASCII at 1.4, and every other character counts one. A filter
 * rejects a character by returning '\0'. Shared state is limited to the public length limits,
 * three lazily loaded assembly caches and the cached CDN address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.IO;
using XLua;

public class GameUtility
{
    /// <summary>
    /// 聊天文字的长度,ASCⅡ1长度,汉字2长度
    /// </summary>
	public	static int ChatLength 	  = 60;

    /// <summary>
    /// Upper bound, in units of two per non-ASCII character, that OnGMIput checks the current text
    /// against.
    /// </summary>
    public static int GMLength = 400;

    /// <summary>
    /// Limit that OnNickNameInput compares with the existing text; 12 units allow six characters
    /// above 0x80 or twelve ASCII ones.
    /// </summary>
    public static int NameLength = 12;

    /// <summary>
    /// Limit that OnNoteNameInput compares with the existing text, in the same units as NameLength.
    /// </summary>
    public static int NoteNameLength = 16;

    /// <summary>
    /// 公会名字长度
    /// </summary>
    public static int GuildNameLength = 10;
    /// <summary>
    /// 公会公告的字符的长度
    /// </summary>
    public static int GuildAnnLength = 168;

    /// <summary>
    /// 邮件发送的字符长度
    /// </summary>
    public static int MailLength = 200;
    /// <summary>
    /// 缩短名字,采用UTF8格式计算
    /// </summary>
    public static string GetShortName(string name, int namelen = 16)
    {
        // Adds 2 for each character isCHS accepts and 1 for any other; once the running total
        // passes namelen, the text is cut before the current character and "..." is appended. With
        // namelen 16, seventeen ASCII letters reach 17 at index 16, giving the first 16 letters
        // plus "...". Text that never passes the limit is returned unchanged, without an ellipsis.
        string ret = name;
        var chars = name.ToCharArray();
        uint len = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            var ch = chars[i];
            if(isCHS(ch))
            {
                len += 2;
            }
            else
            {
                len++;
            }
            if(len>namelen)
            {
				ret = ret.Substring(0, i) + "...";
				return ret;
            }
        }
        return ret;
    }
    public static char OnChatIput(string input, int charIndex, char addedChar)
    {
        // Removing the \p{Cs} class deletes a lone surrogate code unit, so an empty result means
        // the typed char is half of a surrogate pair and it is rejected; every other character
        // passes, with no length limit here.
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }
        return addedChar;
    }

    public static char OnGuildNameInput(string input, int charIndex, char addedChar)
    {
        // The length is a float because uppercase ASCII letters (isBigen) weigh 1.4, characters
        // above 0x80 weigh 2 and all others weigh 1.
        float len = 0f;
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }
        // Only the text already entered is measured, not addedChar, so a character is accepted
        // while the existing total is below the limit. With GuildNameLength 10, "ABCDEFG" measures
        // 9.8 and still accepts one more character, even a 2-unit one that brings the total to
        // 11.8; "ABCDEFGH" measures 11.2 and blocks further input.
        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else if (isBigen(ch))
            {
                len += 1.4f;
            }
            else
            {
                len++;
            }
        }
        if (len >= GuildNameLength)
            return '\0';
        return addedChar;
    }

    public static char OnGuildAnnInput(string input, int charIndex, char addedChar)
    {
        // Uses the same surrogate check and 2 / 1.4 / 1 weighting as OnGuildNameInput and compares
        // the existing text only with GuildAnnLength.
        float len = 0f;
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }
        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else if (isBigen(ch))
            {
                len += 1.4f;
            }
            else
            {
                len++;
            }
        }
        if (len >= GuildAnnLength)
            return '\0';
        return addedChar;
    }

    public static char OnMailInput(string input, int charIndex, char addedChar)
    {
        // Applies the same weighting to mail text, with MailLength as the limit.
        float len = 0f;
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }
        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else if (isBigen(ch))
            {
                len += 1.4f;
            }
            else
            {
                len++;
            }
        }
        if (len >= MailLength)
            return '\0';
        return addedChar;
    }
    public static char OnSlineNameIput(string input, int charIndex, char addedChar)
    {
        // Uses the same weighting as the guild filters, but the limit is the literal 10 rather
        // than one of the length fields.
        float len = 0f;
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }

        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else if (isBigen(ch))
            {
                len += 1.4f;
            }
            else
            {
                len++;
            }
        }
        if (len >= 10)
        {
            return '\0';
        }

        return addedChar;
    }
    /// <summary>
    /// CHS-UTF8编码为两个字符
    /// </summary>
    public static char OnGMIput(string input, int charIndex, char addedChar)
	{
        // Rejects surrogate halves, then measures the existing text at 2 units per character above
        // 0x80 and 1 otherwise; uppercase letters get no 1.4 weighting here.
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }
        uint len = 0;
        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else
            {
                len++;
            }
        }
        if (len >= GMLength)
            return '\0';
        return addedChar;
	}

    public static char OnRoleIDInput(string input, int charIndex, char addedChar)
    {
        // Accepts only ASCII '0' to '9'; every other character, full-width digits included, gives
        // '\0'.
        if (addedChar >= '0' && addedChar <= '9')
            return addedChar;
        return '\0';
    }
    public static char OnCodeInput(string input, int charIndex, char addedChar)
    {
        // Whitelists ASCII digits and upper- and lower-case Latin letters; spaces, punctuation and
        // everything else are rejected.
        if (addedChar >= '0' && addedChar <= '9')
            return addedChar;
        if (addedChar >= 'A' && addedChar <= 'Z')
            return addedChar;
        if (addedChar >= 'a' && addedChar <= 'z')
            return addedChar;
        return '\0';
    }
	/// <summary>
	/// 昵称只能输入字母，数字，汉字，长度不能超过NameLength（汉字算2个长度）
	/// </summary>
	public static char OnNickNameInput(string input, int charIndex, char addedChar)
    {
        uint len = 0;
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
        {
            return '\0';
        }
        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else
            {
                len++;
            }
        }
        // The length test runs before the whitelist, so once the existing text reaches NameLength
        // even valid letters are refused. Five characters above 0x80 (10 units) plus one letter
        // (11) still accept one more character.
        if(len >= NameLength)
            return '\0';
        if (addedChar >= 'A' && addedChar <= 'Z')
            return addedChar;
		if (addedChar >= 'a' && addedChar <= 'z')
			return addedChar;
		if (addedChar >= '0' && addedChar <= '9')
			return addedChar;
        // isCHS accepts any code unit above 0x80, so accented Latin, Cyrillic, full-width symbols
        // and other non-ASCII characters pass along with Chinese; surrogate halves were already
        // removed by the check at the top.
        if(isCHS(addedChar))
			return addedChar;
		return '\0';
	}

    public static char OnNoteNameInput(string input, int charIndex, char addedChar)
    {
        // Follows the rules of OnNickNameInput: surrogate halves are rejected, and the existing
        // text is measured at 2 units per character above 0x80 against NoteNameLength. After that,
        // only ASCII letters, digits and characters above 0x80 pass.
        uint len = 0;
        if (string.IsNullOrEmpty(Regex.Replace(addedChar.ToString(), @"\p{Cs}", "")))
            return '\0';
        for (int i = 0; i < input.Length; i++)
        {
            var ch = input[i];
            if (isCHS(ch))
            {
                len += 2;
            }
            else
            {
                len++;
            }
        }
        if (len >= NoteNameLength)
            return '\0';
        if (addedChar >= 'A' && addedChar <= 'Z')
            return addedChar;
        if (addedChar >= 'a' && addedChar <= 'z')
            return addedChar;
        if (addedChar >= '0' && addedChar <= '9')
            return addedChar;
        if (isCHS(addedChar))
            return addedChar;
        return '\0';
    }

    static public bool IsNaN(Vector3 vec3)
	{
		return float.IsNaN(vec3.x) || float.IsNaN(vec3.y) || float.IsNaN(vec3.z);
	}
	static public bool IsZero(Vector3 vec3)
	{
		// Uses an exact float comparison, so a tiny value such as 1e-7 counts as non-zero, while
		// -0.0 equals 0 and counts as zero.
		return vec3.x == 0.0f && vec3.y == 0.0f && vec3.z == 0.0f;
	}

    public static bool isBigen(char character)
    {
        // Only ASCII 'A' to 'Z' return true; the input filters weight these at 1.4 units.
        if (character >= 'A' && character <= 'Z') return true;
        return false;
    }

    public static bool isCHS(char character)
    {
        // Any code unit above 0x80 counts, whatever the script, and so do surrogate halves; 0x80
        // itself does not.
        var ch = (int)character;
		if (ch > 0x80)  return true;
        return false;
    }
    public static int GetUTF8Length(string str)
    {
        // Counts 1 for each char below 0x80 and 2 for every other char, so "ab中" gives 4. At
        // exactly 0x80 the count is 2 here but 1 under isCHS.
        char[] chars = str.ToCharArray();
        int n = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] < 0x80)
            {
                n++;
            }
            else
            {
                n += 2;
            }
        }
        return n;
    }

    public static void AddOption(Dropdown dropdown,string option)
    {
        // Wraps the text in a new OptionData and appends it after the existing options.
        var optionData = new Dropdown.OptionData();
        optionData.text = option;
        dropdown.options.Add(optionData);
    }
    public static WWW OpenURL(string url)
    {
        // Constructing the WWW starts the request; if construction throws, the message is logged
        // and null is returned, so callers must check for null.
        WWW www = null;
        try
        {
            www = new WWW(url);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return www;
    }
    public static WWW OpenURL(string url, WWWForm form)
    {
        // A null form falls back to the GET overload instead of building an empty POST.
        if (form == null)
            return OpenURL(url);

        WWW www = null;
        try
        {
            www = new WWW(url, form);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex != null ? ex.Message : "<null>");
        }
        return www;
    }

    static public string GetHierarchy(GameObject obj)
    {
        // Builds the path from the object up to the root, putting each ancestor's name and a
        // backslash in front. Button under Panel under Root gives "Root\Panel\Button", which is
        // not the '/' form that Transform.Find expects.
        string path = obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = obj.name + "\\" + path;
        }
        return path;
    }

    public static void SetLocalPositionX(RectTransform transform, float value)
    {
        // Logs the position before and after the assignment through the error channel; only x
        // changes, and y and z are copied from the current local position.
        GLogger.Error(transform.localPosition);
        GLogger.Error(value);
        transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
        GLogger.Error(transform.localPosition);
    }

    static public Component FindInChild(string componentTypeName, GameObject parent, string path)
    {
        // Find takes a slash-separated path relative to parent; with no match null is returned,
        // otherwise GetComponent looks up componentTypeName by name on the found child.
        var t = parent.transform.Find(path);
        if(t==null)
        {
            return null;
        }
        return t.gameObject.GetComponent(componentTypeName);
    }
    /// <summary>
    /// 注意：若失败则返回NULL，一般需要检查输入的参数是否拼写正确
    /// </summary>
    static public GameObject FindChild(GameObject parent, string path)
    {
        // Unity's overloaded != also treats a destroyed parent as null, which then reaches the
        // error log below.
        if (parent != null)
        {
            Transform t = parent.transform;
            // On success Find runs twice; the Transform's bool conversion reads a missing child as
            // false.
            if (t.Find(path))
                return t.Find(path).gameObject;
            return null;
        }
        GLogger.Error("FindChild parent is null ({0})", path);
        return null;
    }
    /// <summary>
    /// Assembly caches filled on the first lookup in each assembly and kept for the rest of the
    /// process.
    /// </summary>
    private static Assembly _assemblyCSharp = null;
    private static Assembly _assemblyUnityEngineUI = null;
    private static Assembly _assemblyUnityEngine = null;

    public static Type GetTypeFromAssemblyCSharp(string typeName)
    {
        // Assembly.GetType matches full names, so typeName must include its namespace; GetType
        // returns null when the type is absent.
        if (_assemblyCSharp == null)
        {
            _assemblyCSharp = Assembly.Load("Assembly-CSharp");
        }
        return _assemblyCSharp.GetType(typeName);
    }

    public static Type GetTypeFromAssemblyUnityEngineUI(string typeName)
    {
        if (_assemblyUnityEngineUI == null)
        {
            _assemblyUnityEngineUI = Assembly.Load("UnityEngine.UI");
        }
        // Bare names get the namespace prefix, so "Image" becomes "UnityEngine.UI.Image"; names
        // already starting with "UnityEngine.UI" are used as given.
        if (!typeName.StartsWith("UnityEngine.UI"))
        {
            typeName = "UnityEngine.UI." + typeName;
        }
        return _assemblyUnityEngineUI.GetType(typeName);
    }

    public static Type GetTypeFromAssemblyUnityEngine(string typeName)
    {
        if (_assemblyUnityEngine == null)
        {
            _assemblyUnityEngine = Assembly.Load("UnityEngine");

        }
        // "Transform" becomes "UnityEngine.Transform"; any name already starting with
        // "UnityEngine", "UnityEngine.UI.Image" included, is left as it is.
        if (!typeName.StartsWith("UnityEngine"))
        {
            typeName = "UnityEngine." + typeName;
        }
        return _assemblyUnityEngine.GetType(typeName);
    }

    static public Type GetTypeFromAssembly(string typeName)
    {
        // Search order matters: a type found in Assembly-CSharp wins before the UI and engine
        // assemblies are tried. Each helper prefixes only its own copy of typeName, so a prefix
        // added in one lookup does not carry into the next. Returns null when no assembly has the
        // type.
        Type resultType = GetTypeFromAssemblyCSharp(typeName);
        if (resultType == null)
        {
            resultType = GetTypeFromAssemblyUnityEngineUI(typeName);
            if (resultType == null)
            {
                resultType = GetTypeFromAssemblyUnityEngine(typeName);
            }
        }
        return resultType;
    }
	/// <summary>
	/// 比较傻逼的方式去反射一类组件
	/// </summary>
    public static Component GetComponent(GameObject parent, string type)
    {
        // The type is resolved by GetTypeFromAssembly, so the name is case-sensitive and follows
        // that search order.
        Type t = GetTypeFromAssembly(type);
        return parent.GetComponent(t);
    }
	/// <summary>
	/// 区分大小写
	/// </summary>
    public static Component GetComponentInChildren(GameObject parent, string type)
    {
        // Resolves the type the same way as GetComponent; Unity's GetComponentInChildren checks
        // parent first, then its active descendants.
        Type t = GetTypeFromAssembly(type);
        return parent.GetComponentInChildren(t);
    }
    
    public static Component[] GetComponentsInChildren(GameObject parent, string type, bool includeInactive= false)
    {
        // includeInactive decides whether components on inactive descendants are included.
        Type t = GetTypeFromAssembly(type);
        return parent.GetComponentsInChildren(t, includeInactive);
    }
    /// <summary>
    /// 区分大小写
    /// </summary>
    static public Component AddComponent(GameObject parent, string type)
    {
        // Always adds a new component of the resolved type, even when one is already present;
        // AddMissingComponent is the variant that checks first.
        Type t = GetTypeFromAssembly(type);
        return parent.AddComponent(t);
    }

    public static Component AddMissingComponent(GameObject go, string typeName)
    {
        // The existing-component check uses Unity's name-based GetComponent(string). Only when
        // that finds nothing is the type resolved through the assembly search and added; a name
        // that cannot be resolved is logged and gives null.
        Component comp = go.GetComponent(typeName);
        if (comp == null)
        {
            var t = GetTypeFromAssembly(typeName);
            if (t != null)
            {
                comp = go.AddComponent(t);
            }
            else
            {
                GLogger.Error("AddMissiongComponent {0} can't find type",typeName);
                return null;
            }
        }
        return comp;
    }

	/// <summary>
	/// 获取类型的名字,特殊处理了Unity引擎引用和UGUI
	/// </summary>
    public static string GetTypeName(UnityEngine.Object obj)
    {
        // Unity's overloaded == makes a destroyed object return "Null" as well.
        if(obj == null)
        {
            return "Null";
        }
        var objType = obj.GetType();
        // ToString gives the full type name, and a name starting with "UI" loses those two
        // letters. Otherwise "UnityEngine." is cut (12 characters), so "UnityEngine.Transform"
        // becomes "Transform" and "UnityEngine.UI.Image" becomes "UI.Image".
        var str = objType.ToString();
	    if (str.StartsWith("UI"))
	    {
	        str = str.Substring(2);
	    }
        else if(str.StartsWith("UnityEngine."))
        {
            str = str.Substring(12);
        }
        return str;
    }
    /// <summary>
    /// 获取操作系统
    /// </summary>
    public static void GetOSInfo(out string osName, out string osVersion)
    {
        // Both outputs start empty. They are filled only when the string contains a '/' and its
        // first part splits on '-' into exactly two pieces.
        var operatingSystem = SystemInfo.operatingSystem;
        osName = "";
        osVersion = "";
        //iPod touch ios-10_2_1/iPhone OS-10_2_1
        //iPad 4 ios-10_4_1/iPhone OS-10_2_1
        var stringArrays = operatingSystem.Split(new char[] { '/' });//IOS-10_2_1 / IPHONE OS-10_2_1
        if (stringArrays != null && stringArrays.Length > 1)
        {
            string nos = stringArrays[0];
            // A first part of "ios-10_2_1" gives osName "ios" and osVersion "10_2_1". " OS " is
            // replaced by '-' before the split, so "iPhone OS 10_2_1" gives "iPhone" and "10_2_1".
            // Any other number of pieces leaves both outputs empty.
            nos = nos.Replace(" OS ", "-");
            var strs = nos.Split(new char[] { '-' });//10_2_1
            if (strs != null && strs.Length == 2)
            {
                osName = strs[0];
                osVersion = strs[1];
            }
        }
    }
    static public void AddChild(GameObject parent, GameObject go, bool extendLayer = true)
    {
        if (go != null && parent != null)
        {
            // Does nothing unless both arguments are live; the Transform overload does the work.
            AddChild(parent.transform, go,extendLayer);
        }
    }

    static public void AddChild(Transform parent, GameObject go, bool extendLayer = true)
    {
        if (go != null)
        {
            Transform t = go.transform;
            // After reparenting, local position, rotation and scale are reset, so the child sits
            // at the parent's origin with unit scale; a null parent moves it to the scene root.
            t.SetParent(parent);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;

            // Copies only the child's own layer, not those of its descendants; SetChildLayer or
            // SetLayer handle those.
            if (extendLayer)
            if (parent != null) go.layer = parent.gameObject.layer;
        }
    }

    /// <summary>
    /// 克隆一个孩子
    /// </summary>
    static public GameObject CloneChild(GameObject parent, GameObject prefab)
    {
        // Instantiate runs before the parent check, so with a null parent the clone is still
        // created and returned unparented with the prefab's transform values. The layer is always
        // copied from the parent here, for the root object only.
        GameObject go = GameObject.Instantiate(prefab);

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    static public void SetChildLayer(Transform t, int layer)
    {
        // Recurses depth-first over all descendants but leaves t's own layer untouched.
        for (int i = 0; i < t.childCount; ++i)
        {
            var p = t.GetChild(i);
            p.gameObject.layer = layer;
            SetChildLayer(p, layer);
        }
    }
    /// <summary>
    /// 获取根节点
    /// </summary> 
    static public GameObject GetRoot(GameObject go)
    {
        // Climbs parents until one has none; when go is already a root, go itself is returned.
        Transform t = go.transform;
        for(; ; )
        {
            Transform p = t.parent;
            if (p == null) break;
            t = p;
        }
		return t.gameObject;
    }

    static public T FindInParents<T>(GameObject go) where T : Component
    {
        // Checks go itself first, then each ancestor upward, returning the nearest match or null.
        if (go == null) return null;
        T comp = go.GetComponent<T>();

        if (comp == null)
        {
            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
        }
        return comp;
    }
    static public T FindInParents<T>(Transform trans) where T : Component
    {
        // Runs the same nearest-first search as the GameObject overload, starting from trans.
        if (trans == null) return null;
        T comp = trans.GetComponent<T>();

        if (comp == null)
        {
            Transform t = trans.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
        }
        return comp;
    }

    static public void Destroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // In play mode Destroy takes effect at the end of the frame. So the object is first
            // unparented to leave its parent's children at once, and every Image sprite and
            // RawImage texture below it, inactive ones included, is cleared. Outside play mode
            // DestroyImmediate is used.
            if (Application.isPlaying)
            {
                if( obj is GameObject)
                {
                    GameObject go = obj as GameObject;
                    go.transform.SetParent(null);
                    Image[] imgs = go.GetComponentsInChildren<Image>(true);
                    foreach(Image img in imgs)
                    {
                        img.sprite = null;
                    }
                    RawImage[] ris = go.GetComponentsInChildren<RawImage>(true);
                    foreach(RawImage ri in ris)
                    {
                        ri.texture = null;
                    }
                }

                UnityEngine.Object.Destroy(obj);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }
    }

    static public void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // Application.isEditor is also true while playing in the editor, so there the object
            // is removed immediately; a built player uses the deferred Destroy.
            if (Application.isEditor)
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
            else
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Filter for SetLayer that receives a child transform and the target layer; returning false
    /// skips that child and its whole subtree.
    /// </summary>
    public delegate bool CheckLayer(Transform transform,int layer);
    static public void Broadcast(string funcName)
    {
        // FindObjectsOfType returns active objects only. SendMessage calls funcName on every
        // MonoBehaviour of each object that defines it, and DontRequireReceiver keeps objects
        // without it from logging an error. Each call scans the whole scene.
        GameObject[] gos = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        for (int i = 0, imax = gos.Length; i < imax; ++i)
        {
            GameObject go = gos[i];
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }

    static public void Broadcast(string funcName, object param)
    {
        // Runs the same scene-wide scan, passing param as the single argument of the invoked
        // method.
        GameObject[] gos = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        for (int i = 0, imax = gos.Length; i < imax; ++i)
        {
            GameObject go = gos[i];
            go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public static Billboard[] FindAllBillboard()
    {
        // Returns only active, loaded Billboard instances.
        return UnityEngine.Object.FindObjectsOfType<Billboard>();
    }

    static public bool IsChild(Transform parent, Transform child)
    {
        // Walks upward from child, so the result is true when child is parent itself or any
        // descendant of it.
        if (parent == null || child == null) return false;
        while(child != null)
        {
            if(child == parent)
                return true;
            child = child.parent;
        }
        return false;
    }

    public static void MoveOffsetMinX(RectTransform ts, Vector2 v, float t,Action<string> callBack)
    {
        // Tweens the whole offsetMin vector, x and y, from its current value to v over t seconds.
        // On completion callBack is invoked with an empty string, so it must not be null, and the
        // reference is then dropped.
        var tween = DOTween.To(() => ts.offsetMin, x => ts.offsetMin = x, v, t);
        tween.OnComplete(() =>
        {
            callBack(string.Empty);
            callBack = null;
        });
    }

    #region 自定义GameObject设置激活&失效方式，以及各种关联方式

    static void Activate(Transform t) { Activate(t, true); }

    static void Activate(Transform t, bool compatibilityMode)
    {
        // Activates t itself first; compatibilityMode then decides whether the activation
        // cascades.
        SetActiveSelf(t.gameObject, true);

        if (compatibilityMode)
        {
            // Unfortunately a bug in Unity causes SetActiveRecursively to set the
            // active state of components as well, so enabling it higher up the
            // hierarchy can enable disabled MonoBehaviours further down.
            // Source: http://forum.unity3d.com/threads/24616-SetActiveRecursively-enables-disabled-child-objects
            for (int i = 0, cnt = t.childCount; i < cnt; ++i)
            {
                Transform c = t.GetChild(i);
                // Any child that is already active ends the method here, so the cascade happens
                // only when every direct child is inactive. With children A and B both inactive,
                // both are activated recursively by the same rule; if A is active, neither is
                // touched.
                if (c.gameObject.activeSelf) return;
            }

            for (int i = 0, cnt = t.childCount; i < cnt; ++i)
            {
                Transform c = t.GetChild(i);
                Activate(c, true);
            }
        }
    }
    /// <summary>
    /// Changes only t's own flag; children keep their activeSelf values and show again when it is
    /// reactivated.
    /// </summary>
    static void Deactivate(Transform t) { SetActiveSelf(t.gameObject, false); }
    /// <summary>
    /// Defaults to compatibility mode, so activating can also switch on inactive descendants as
    /// described in Activate.
    /// </summary>
    static public void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
    static public void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        // Unity's bool conversion skips null and destroyed objects.
        if (go)
        {
            if (state)
            {
                Activate(go.transform, compatibilityMode);
            }
            else
            {
                Deactivate(go.transform);
            }
        }
    }

    static public void SetActiveChildren(GameObject go, bool state)
    {
        // Acts only on direct children and leaves go's own state alone; activation goes through
        // Activate with compatibility mode, so a child whose own children are all inactive turns
        // them on too.
        Transform t = go.transform;

        if (state)
        {
            for (int i = 0, imax = t.childCount; i < imax; ++i)
            {
                Transform ct = t.GetChild(i);
                Activate(ct);
            }
        }
        else
        {
            for (int i = 0, imax = t.childCount; i < imax; ++i)
            {
                Transform ct = t.GetChild(i);
                Deactivate(ct);
            }
        }
    }
    public static bool GetActive(Behaviour mb)
    {
        // True only when the component is enabled and its object is active in the hierarchy, so an
        // inactive ancestor makes it false.
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go && go.activeInHierarchy;
    }

    static public void SetActiveSelf(GameObject go, bool state)
    {
        // Calls SetActive only when the state actually changes.
        if (go == null || go.activeSelf == state) return;
        go.SetActive(state);
    }
    #endregion
    public static void CaculateScreenPos( Camera cam, Vector3 pos,RectTransform rect,RectTransform ui)
    {
        if (cam != null)
        {
            // Converts the world point to screen pixels and shrinks with distance by scale =
            // min(1, refDis / distance). With the default 13.5, a point 27 units away gives 0.5,
            // and one 10 units away gives 1.35, clamped to 1. Distance 0 keeps scale 1 and avoids
            // dividing by zero.
            Vector3 screenPos = cam.WorldToScreenPoint(pos);
            var scale = 1f;
            float distance = Vector3.Distance(pos, cam.transform.position);
            float refDis = Singleton<CameraControl>.Exists ? Singleton<CameraControl>.Instance.viewDist : 13.5f ;
            if (distance != 0f)
                scale = Mathf.Min(1, refDis / distance);

            Vector3 scaleV3 = scale * Vector3.one;

            Vector2 rectPos = new Vector2(screenPos.x, screenPos.y);
            // Dividing by UIRoot.scaleFactor turns screen pixels into canvas units. The position
            // then moves left and down by half the scaled size, so sizeDelta (200, 100) at scale
            // 0.5 shifts by (50, 25). ui, if given, receives the same position and scale.
            rectPos /= UIRoot.scaleFactor;
            rect.localScale = scaleV3;
            rectPos -= rect.sizeDelta * scale * 0.5f;
            rect.anchoredPosition = rectPos;

            if (ui != null)
            {
                ui.anchoredPosition = rectPos;
                ui.localScale = scaleV3;
            }
        }
    }
    public static void CaptureScreenShot(int texWidth = 640,int texHeight = 360, Action<string,Texture2D> callBack = null)
    {
        // Captures the whole screen scaled to texWidth by texHeight. The work runs as a coroutine
        // on CoroutineManager, so the result arrives only through callBack.
        CoroutineManager.Instance.StartCoroutine(GameUtility.CaptureScreen(new Rect(0f,0f, Screen.width, Screen.height),texWidth,texHeight,callBack));
    }
    public static void CaptureScreenShot(Rect rect,Action<string, Texture2D> callBack = null)
    {
        // Passes the rect's own size as the output size, so CaptureScreen does not rescale.
        CoroutineManager.Instance.StartCoroutine(CaptureScreen(rect, (int)(rect.width),(int)(rect.height), callBack));
    }

    public static void CaptureScreenShot(Vector2 pos,Vector2 size,float scale,Action<string,Texture2D> callBack = null)
    {
        var rect = new Rect(pos.x,pos.y,size.x,size.y);
        // A scale below 1 is raised to 1, so this overload only shrinks: size (800, 600) gives 400
        // by 300 at scale 2 and stays 800 by 600 at scale 0.5.
        if (scale < 1)
            scale = 1;
        var reSize = size / scale;
        CoroutineManager.Instance.StartCoroutine(CaptureScreen(rect, (int)(reSize.x),(int)(reSize.y), callBack));
    }

    public static IEnumerator CaptureScreen(Rect rect,int texWidth = 1280,int texHeight = 720, Action<string, Texture2D> callBack = null)
    {
        // Names the file after the local time down to hundredths of a second; an existing file
        // with that name in the temporary cache is deleted first.
        var fileName = string.Format("{0}_ScreenShot.png", System.DateTime.Now.ToString("yyMMddHHmmssff"));
        string path = System.IO.Path.Combine(Application.temporaryCachePath, fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
			BaseLogger.Info(path + " deleted first!");
		}
		// Waiting for the end of the frame lets ReadPixels copy the finished frame; the rect is in
		// screen pixels with its origin at the bottom left.
		yield return new WaitForEndOfFrame();
        // Create a texture the size of the rect, RGB24 format
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // Read screen contents into the texture  
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        // Waits one more frame before scaling. When the size differs, the unscaled texture is
        // destroyed and only the scaled one is kept.
        yield return 0;
        Texture2D scaleTex = tex;
        if(texWidth != tex.width || texHeight != tex.height)
        {
            scaleTex = ScaleTexture(tex, texWidth,texHeight);
            UnityEngine.Object.Destroy(tex);
        }
        // Encode tex into PNG  
        try
        {
            // On success callBack receives the file path and the texture, which is not destroyed
            // here. Any exception from encoding or writing is logged, and callBack then receives
            // (null, null).
            byte[] bytes = scaleTex.EncodeToPNG();
            // Save the PNG to the filesystem  
            File.WriteAllBytes(path, bytes);
            BaseLogger.Info("Screenshot saved: " + path);
            if (callBack != null)
                callBack(path,scaleTex);
        }
        catch (Exception e)
        {
            GLogger.Error(e);
            if (callBack != null)
                callBack(null,null);
        }
    }

    /// <summary>
    /// 缩放texture,使用双线性过滤采样
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Samples the source at normalized coordinates j/width and i/height, so a target 4 pixels
        // wide reads u = 0, 0.25, 0.5 and 0.75. The source must be readable for GetPixelBilinear,
        // and one Apply at the end uploads the result.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        return result;
    }
    public static Vector2 GetScreenUIPos(Camera cam, Vector3 pos)
    {
        if (cam != null)
        {
            // A negative z means the point is behind the camera, and y is then negated before
            // conversion to canvas units. A null camera gives Vector2.zero.
            Vector3 screenPos = cam.WorldToScreenPoint(pos);
            Vector2 rectPos = new Vector2(screenPos.x, screenPos.y);
            if (screenPos.z < 0)
            {
                rectPos.y = -rectPos.y;
            }
            rectPos /= UIRoot.scaleFactor;
            return rectPos;
        }
        else
            return Vector2.zero;
    }
    public static void CaculateStoryScreenPos(Camera cam, Vector3 pos,RectTransform rect,RectTransform ui)
    {
        if (cam != null)
        {
            // Places the rect like CaculateScreenPos, except the reference distance is always 13.5
            // and never read from CameraControl.
            Vector3 screenPos = cam.WorldToScreenPoint(pos);
            var scale = 1f;
            float distance = Vector3.Distance(pos, cam.transform.position);
            float refDis = 13.5f ;
            if (distance != 0f)
                scale = Mathf.Min(1, refDis / distance);

            Vector3 scaleV3 = scale * Vector3.one;

            Vector2 rectPos = new Vector2(screenPos.x, screenPos.y);
            rectPos /= UIRoot.scaleFactor;
            rect.localScale = scaleV3;
            rectPos -= rect.sizeDelta * scale * 0.5f;
            rect.anchoredPosition = rectPos;

            if (ui != null)
            {
                ui.anchoredPosition = rectPos;
                ui.localScale = scaleV3;
            }
        }
    }

    static public void SetLayer(GameObject go, int layer,bool includeChilds = true,CheckLayer checkLayerFunc = null)
    {
        // Stops at any object already on the target layer without visiting its children, so a
        // subtree whose root has the layer stays as it is. When checkLayerFunc is given, it can
        // veto each child before the recursion enters it.
        if (go != null && go.layer != layer)
        {
            go.layer = layer;

            Transform t = go.transform;
            if (includeChilds)
            {
                for (int i = 0, imax = t.childCount; i < imax; ++i)
                {
                    Transform ct = t.GetChild(i);
                    if (ct == null)
                        continue;
                    if (checkLayerFunc == null || checkLayerFunc(ct,layer))
                        SetLayer(ct.gameObject, layer, includeChilds,checkLayerFunc);
                }
            }
        }
    }
    static public Vector3 Round(Vector3 v)
    {
        // Mathf.Round returns the even integer for halves, so 2.5 becomes 2 and 3.5 becomes 4.
        v.x = Mathf.Round(v.x);
        v.y = Mathf.Round(v.y);
        v.z = Mathf.Round(v.z);
        return v;
    }
    static public Color ApplyPMA(Color c)
    {
        // Premultiplies the colour by alpha, so (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5);
        // opaque colours come back unchanged.
        if (c.a != 1f)
        {
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;
        }
        return c;
    }
    static public string clipboard
    {
        get
        {
            // Reads the system clipboard through a temporary TextEditor's Paste; the setter copies
            // through a temporary editor that holds the text.
            TextEditor te = new TextEditor();
            te.Paste();
            return te.text;
        }
        set
        {
            TextEditor te = new TextEditor();
            te.text = value;
            te.OnFocus();
            te.Copy();
        }
    }
    static public string GetFuncName(object obj, string method)
    {
        if (obj == null)
            return "<null>";

        if (string.IsNullOrEmpty(method))
            return "<Choose>";

        // Strips the namespace from the full type name, so a "Game.UI.Panel" object with "OnClick"
        // gives "Panel.OnClick".
        string type = obj.GetType().ToString();
        int period = type.LastIndexOf('.');
        if (period > 0) type = type.Substring(period + 1);
        return type + "." + method;
    }

    static public bool IsInRectangle(float x, float y, Rect rect)
    {
        // All four edges are inclusive, so a point with x equal to rect.x + width still counts as
        // inside.
        if (x < rect.x) return false;
        if (x > rect.x + rect.width) return false;
        if (y < rect.y) return false;
        if (y > rect.y + rect.height) return false;
        return true;
    }
    /// <summary>
    /// 获取方向与fwd的夹角，取值-180~180
    /// </summary>
	static public float GetAngle(Vector3 fwd, Vector3 dir)
    {
        // Vector3.Angle gives the unsigned angle, and the sign comes from the cross product's y.
        // With fwd (0,0,1) and dir (1,0,0) the cross is (0,-1,0), giving +90, while dir (-1,0,0)
        // gives -90.
        Vector3 cross = Vector3.Cross(dir, fwd);
        float angle = Vector3.Angle(dir, fwd);
        if (cross.y > 0)
        {
            angle = -angle;
        }
		return angle;
    }
    static public float WrapAngle(float angle)
    {
        // Maps the -180 to 180 range of GetAngle onto 0 to 360, so -90 becomes 270.
        if (angle >= 0)
        {
            return angle;
        }
        else
        {
            return 360 + angle;
        }
    }
	/// <summary>
	/// 获取方向与zHat 的夹角，取值-180~180
	/// </summary>
	static public float GetAngle(Vector3 dir)
	{
		// Returns the same signed angle as the two-argument overload, with fwd fixed at
		// Vector3.forward.
		Vector3 cross = Vector3.Cross(dir, Vector3.forward);
		float angle = Vector3.Angle(dir, Vector3.forward);
		if (cross.y > 0)
		{
			angle = -angle;
		}
		return angle;
	}

    static public string GetDateTimeString(string format)
    {
        // Formats local time, not UTC.
        return DateTime.Now.ToString(format);
    }

	static public void AddUIChild(RectTransform child, RectTransform parent)
	{
		// AddChild resets local position, rotation and scale, which disturbs the RectTransform
		// layout. So anchors, anchored position, offsets and pivot are saved here and written back
		// in the same order after reparenting.
		var aMin = child.anchorMin;
		var aMax = child.anchorMax;
		var anchoredPos = child.anchoredPosition;
		var min = child.offsetMin;
		var max = child.offsetMax;
		var pivot = child.pivot;

		// The RectTransform parent converts to Transform, which selects the overload that also
		// copies the parent's layer.
		AddChild(parent, child.gameObject);

		child.anchorMin = aMin;
		child.anchorMax = aMax;
		child.anchoredPosition = anchoredPos;
		child.offsetMin = min;
		child.offsetMax = max;
		child.pivot = pivot;
	}


    static public Color HexToColor(string hex)
    {
        // Removes "#" and "0x", then reads two-digit hex pairs as red, green and blue, so
        // "#FF8000" gives (1, about 0.502, 0). Alpha is always 1, characters after the sixth digit
        // are ignored, and fewer than six digits or a non-hex pair throws.
        hex = hex.Replace("#", "");
        hex = hex.Replace("0x", "");
        float r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) /255.0f;
        float g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
        float b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
        return new Color(r, g, b);
    }
    public static int GetDTowerTimeSecond(int serverTime)
    {
        // ToLocalTime treats the Unspecified epoch as UTC, so serverTime is read as Unix seconds
        // in local time. The result is the seconds left until the next local 05:00: 04:00 gives
        // 3600, 06:00 gives 82800, and exactly 05:00 gives 86400.
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0).ToLocalTime(); // 当地时区
        DateTime curTime = startTime.AddSeconds(serverTime);
        if (curTime.Hour >= 5)
        {
            var dt = curTime.AddDays(1);
            DateTime endTime = new DateTime(dt.Year, dt.Month, dt.Day, 5, 0, 0);
            TimeSpan totalMn = endTime - curTime;
            return (int)(totalMn.TotalSeconds);
        }
        else
        {
            DateTime dt = new DateTime(curTime.Year, curTime.Month, curTime.Day, 5, 0, 0);
            TimeSpan totalMn = dt - curTime;
            return (int)(totalMn.TotalSeconds);
        }

    }
    public static string TimeStampToLocalTime(int timeStamp,string strFormat)
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0).ToLocalTime(); // 当地时区
        DateTime dt = startTime.AddSeconds(timeStamp);
        return dt.ToString(strFormat);
    }

    public static bool IsSameDay(int currentTime,int targetTime)
    {
        // Compares calendar dates in local time, so two times a minute apart across local midnight
        // count as different days.
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0).ToLocalTime(); // 当地时区
        DateTime dt0 = startTime.AddSeconds(currentTime);
        DateTime dt1 = startTime.AddSeconds(targetTime);
        return dt0.Year == dt1.Year && dt0.Month == dt1.Month && dt0.Day == dt1.Day;
    }
    public static int GetServerStartSecondTime(int serverStart)
    {
        // Returns the Unix time of local midnight on the day containing serverStart; a timestamp
        // at 15:30 local comes back 55800 seconds earlier.
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0).ToLocalTime(); // 当地时区
        DateTime dt = startTime.AddSeconds(serverStart);
        DateTime dt1 = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
        TimeSpan totalMn = dt1 - startTime;
        return (int)totalMn.TotalSeconds;
    }

    public static int GetTodayTimeSecond(int serverTime,int interval)
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0).ToLocalTime(); // 当地时区
        DateTime curTime = startTime.AddSeconds(serverTime);
        // Adds interval seconds to local midnight of serverTime's day and returns Unix seconds; an
        // interval of 18000 gives 05:00 that day.
        DateTime dt = new DateTime(curTime.Year, curTime.Month, curTime.Day, 0, 0, 0).AddSeconds(interval);
        TimeSpan totalMn = dt - startTime;
        return (int)totalMn.TotalSeconds;
    }

    public static int GetDayOfYear(int serverTime)
    {
        // Day number, 1 to 366, of the local date for serverTime.
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
        DateTime startTimeLocal = startTime.ToLocalTime(); // 当地时区
        var targetTime = startTimeLocal.AddSeconds(serverTime);
        return targetTime.DayOfYear;
    }

    public static Vector3 GetBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // Quadratic Bezier (1-t)²p0 + 2(1-t)t p1 + t²p2; at t = 0.5 the weights are 0.25, 0.5 and
        // 0.25.
        return Mathf.Pow(1 - t, 2) * p0 + 2 * (1 - t) * t * p1 + Mathf.Pow(t, 2) * p2;
    }
    public static Vector3 GetBezierTangent(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // B - A is half the curve's derivative 2(B - A), so normalising gives the unit direction
        // at t; if the three points coincide the result is the zero vector.
        Vector3 A = Vector3.Lerp(p0, p1, t);      
        Vector3 B = Vector3.Lerp(p1, p2, t);
        Vector3 tangent = B - A;
        tangent.Normalize();
        return tangent;
    }

	static public void SetMeshToUI(GameObject main, Transform parent, float pixelSize)
	{
		if (parent != null)
		{
			Canvas canvas = null;
			CanvasRenderer render = null;
			// Converts pixelSize to world units through the canvas scaler's reference pixels per
			// unit, so 100 pixels at 100 per unit gives scale 1.
			float size = pixelSize / UIRoot.canvasScaler.referencePixelsPerUnit;

			// Walks up from parent and stops at the first Canvas with overrideSorting. If none has
			// it, canvas ends up as whatever the root holds, which may be null.
			for (Transform node = parent; node != null; node = node.parent)
			{
				canvas = node.GetComponent<Canvas>();

				if (render == null) render = node.GetComponent<CanvasRenderer>();
				if (canvas != null && canvas.overrideSorting) break;
			}

			if (canvas != null)
			{
				ParticleSystem[] particleSystems = main.GetComponentsInChildren<ParticleSystem>(true);
				Renderer[] renders = main.GetComponentsInChildren<Renderer>(true);

				foreach (ParticleSystem particleSys in particleSystems)
				{
					ParticleSystemRenderer particleRender = particleSys.GetComponent<ParticleSystemRenderer>();
					particleRender.sortingLayerName = canvas.sortingLayerName;
					particleRender.sortingOrder = canvas.sortingOrder + 1;
				}

				// The Renderer list also holds the ParticleSystemRenderers, and this loop runs
				// after the particle loop, so every renderer ends with the canvas's sorting layer
				// and sortingOrder.
				foreach (Renderer r in renders)
				{
					r.sortingLayerName = canvas.sortingLayerName;
					r.sortingOrder = canvas.sortingOrder;
				}
			}

			// Applies the scale and a world position 5 units along negative z from parent whether
			// or not a canvas was found.
			main.transform.localScale = new Vector3(size, size, size);
			main.transform.position = parent.position + new Vector3(0, 0, -5);
		}
		else
		{
			// Without a parent, only the sorting is reset to layer "Default" and order 0; scale
			// and position stay as they are.
			ParticleSystem[] particleSystems = main.GetComponentsInChildren<ParticleSystem>(true);
			Renderer[] renders = main.GetComponentsInChildren<Renderer>(true);

			foreach (ParticleSystem particleSys in particleSystems)
			{
				ParticleSystemRenderer particleRender = particleSys.GetComponent<ParticleSystemRenderer>();
				particleRender.sortingLayerName = "Default";
				particleRender.sortingOrder = 0;
			}

			foreach (Renderer r in renders)
			{
				r.sortingLayerName = "Default";
				r.sortingOrder = 0;
			}
		}
	}

    static public double GetInt64(long o)
    {
        // Widens the value to double, so values beyond 2^53 in magnitude lose precision.
        return o;
    }

    static public void SetDropdownOptions(Dropdown drop, LuaTable list)
    {
        // Collects the Lua table's entries with int keys and string values, then replaces all
        // existing options with them.
        List<string> ops = new List<string>();
        list.ForEach<int, string>((int index, string str) =>
        {
            ops.Add(str);
        });
        drop.ClearOptions();
        drop.AddOptions(ops);
    }

    public static Vector3 JumpFBRaycast(Vector3 hitPoint)
    {
        // Casts straight down from 2000 units above the point with a range of 2500, reaching 500
        // units below it, on the "Walkable" layer only; a miss returns Vector3.zero.
        Vector3 jumpPoint = new Vector3(hitPoint.x, hitPoint.y + 2000.0f, hitPoint.z);
        RaycastHit rayHit;

        int layerMask = 1 << LayerMask.NameToLayer("Walkable");
        if (Physics.Raycast(jumpPoint, Vector3.down, out rayHit, 2500, layerMask))
            return rayHit.point;
        else
            return Vector3.zero;
    }
    public static Vector3 JumpFBNotWalkRaycast(Vector3 hitPoint)
    {
        // Runs the same downward probe against the "NotWalkable" layer.
        Vector3 jumpPoint = new Vector3(hitPoint.x, hitPoint.y + 2000.0f, hitPoint.z);
        RaycastHit rayHit;

        int layerMask = 1 << LayerMask.NameToLayer("NotWalkable");
        if (Physics.Raycast(jumpPoint, Vector3.down, out rayHit, 2500, layerMask))
            return rayHit.point;
        else
            return Vector3.zero;
    }
    public static GameObject JumpFBRaycastGO(Vector3 hitPoint)
    {
        // Runs the same probe as JumpFBRaycast but returns the hit object, or null on a miss.
        Vector3 jumpPoint = new Vector3(hitPoint.x, hitPoint.y + 2000.0f, hitPoint.z);
        RaycastHit rayHit;
        int layerMask = 1 << LayerMask.NameToLayer("Walkable");
        if (Physics.Raycast(jumpPoint, Vector3.down, out rayHit, 2500, layerMask))
            return rayHit.transform.gameObject;
        else
            return null;
    }
    /// <summary>
    /// Cached result of GetCdnIpAddress; an empty value means no lookup has run yet.
    /// </summary>
    static string mCdnIpAddress = "";

    public static string GetCdnIpAddress()
    {
        // Resolves the host of ApplicationConfig.cdnResRootUrl synchronously with Dns.GetHostEntry
        // and keeps the first address. On failure the error text is cached instead, so later calls
        // return that text without resolving again.
        if (string.IsNullOrEmpty(mCdnIpAddress))
        {
            try
            {
                var uri = new System.Uri(ApplicationConfig.cdnResRootUrl);
                BaseLogger.Info("准备解析域名ip address:{0}",uri.Host);
                var ipdnsInfo = Dns.GetHostEntry(uri.Host);
                mCdnIpAddress = ipdnsInfo.AddressList[0].ToString();
            }
            catch(Exception e)
            {
                mCdnIpAddress = "DNS解析出错:" + e.Message;
                BaseLogger.Error(mCdnIpAddress);
            }
        }
        return mCdnIpAddress;
    }
}
