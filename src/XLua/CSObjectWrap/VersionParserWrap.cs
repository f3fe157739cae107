/*
 * Exposes VersionParser to Lua through xLua. __Register fills the instance side with four methods
 * plus nine field getters and nine setters. It gives the class table a constructor and the static
 * Parse, ParseVersionList and LoadResources. Instance callbacks look up the ObjectTranslator for
 * the Lua state, read self from stack slot 1 and arguments from the slots after it, call the C#
 * member, push any result and return how many values they pushed. Each callback catches any C#
 * exception and raises it in Lua through luaL_error, with the text prefixed "c# exception:".
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using XLua;
using System.Collections.Generic;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;

    public class VersionParserWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(VersionParser);
            // The 4, 9 and 9 match the method, getter and setter registrations below; change them
            // together when members are added or removed.
            Utils.BeginObjectRegister(type, L, translator, 0, 4, 9, 9, -1);

            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetJsonValue", _m_GetJsonValue);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetAppInfoValueByVersion", _m_GetAppInfoValueByVersion);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetGameAppValue", _m_GetGameAppValue);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ParseJson", _m_ParseJson);

            Utils.RegisterFunc(L, Utils.GETTER_IDX, "jsonData", _g_get_jsonData);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "platform", _g_get_platform);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "appVersion", _g_get_appVersion);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "resVersion", _g_get_resVersion);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "resListNum", _g_get_resListNum);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "forceUpdateVer", _g_get_forceUpdateVer);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "appInfos", _g_get_appInfos);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "gameApps", _g_get_gameApps);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "fileContent", _g_get_fileContent);

            Utils.RegisterFunc(L, Utils.SETTER_IDX, "jsonData", _s_set_jsonData);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "platform", _s_set_platform);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "appVersion", _s_set_appVersion);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "resVersion", _s_set_resVersion);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "resListNum", _s_set_resListNum);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "forceUpdateVer", _s_set_forceUpdateVer);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "appInfos", _s_set_appInfos);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "gameApps", _s_set_gameApps);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "fileContent", _s_set_fileContent);

            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // Only the constructor and the three static functions go on the class table; instance
            // members were registered above.
            Utils.BeginClassRegister(type, L, __CreateInstance, 4, 0, 0);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "Parse", _m_Parse_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "ParseVersionList", _m_ParseVersionList_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadResources", _m_LoadResources_xlua_st_);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// MonoPInvokeCallback marks this static method as callable from native code, which the Lua
        /// runtime needs in order to invoke it. Slot 1 holds the called class table, so gettop == 2
        /// means one argument. A string or nil goes to the string constructor; otherwise a
        /// LitJson.JsonData object goes to the JsonData constructor, which leaves fileContent null.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if (LuaAPI.lua_gettop(L) == 2 && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING))
                {
                    string content = LuaAPI.lua_tostring(L, 2);
                    VersionParser parser = new VersionParser(content);
                    translator.Push(L, parser);
                    return 1;
                }
                if (LuaAPI.lua_gettop(L) == 2 && translator.Assignable<LitJson.JsonData>(L, 2))
                {
                    LitJson.JsonData jsonData = (LitJson.JsonData)translator.GetObject(L, 2, typeof(LitJson.JsonData));
                    VersionParser parser = new VersionParser(jsonData);
                    translator.Push(L, parser);
                    return 1;
                }
            } catch (System.Exception e) {
                // Parse failures in either constructor, such as malformed JSON or a bad version
                // string, reach Lua here as an error.
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Reached when the argument count or type matches neither branch.
            return LuaAPI.luaL_error(L, "invalid arguments to VersionParser constructor!");
        }

        /// <summary>
        /// Lua calls this as parser:GetJsonValue(key); the value comes from the top level of the
        /// stored jsonData, not from appInfos or gameApps.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GetJsonValue(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                string key = LuaAPI.lua_tostring(L, 2);
                string result = self.GetJsonValue(key);
                LuaAPI.lua_pushstring(L, result);
                return 1;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Lua passes key, then a version string such as 1_20_0. The lookup returns the appInfos
        /// entry at that version or the nearest one below it. When every entry is newer, the null
        /// result reaches Lua as nil.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GetAppInfoValueByVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                string key = LuaAPI.lua_tostring(L, 2);
                // A version string that ParseVersionCode rejects, or a key absent from appInfos,
                // throws and becomes a Lua error.
                string versionCode = LuaAPI.lua_tostring(L, 3);
                string result = self.GetAppInfoValueByVersion(key, versionCode);
                LuaAPI.lua_pushstring(L, result);
                return 1;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Same lookup as GetAppInfoValueByVersion but over gameApps: an exact match first, then
        /// the highest lower version.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GetGameAppValue(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                string key = LuaAPI.lua_tostring(L, 2);
                string versionCode = LuaAPI.lua_tostring(L, 3);
                string result = self.GetGameAppValue(key, versionCode);
                LuaAPI.lua_pushstring(L, result);
                return 1;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Rereads every parsed field from the given JsonData, replacing platform, all three
        /// versions, resListNum and both dictionaries, while fileContent keeps its old text.
        /// Returns 0 because nothing is pushed.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_ParseJson(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                LitJson.JsonData jsonData = (LitJson.JsonData)translator.GetObject(L, 2, typeof(LitJson.JsonData));
                self.ParseJson(jsonData);
                return 0;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Static, so slot 1 is the first argument. A string or nil is read as raw bytes with
        /// lua_tobytes and decoded through Parse(byte[]) with Encoding.Default.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_Parse_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int argCount = LuaAPI.lua_gettop(L);
                if (argCount == 1 && (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING))
                {
                    byte[] content = LuaAPI.lua_tobytes(L, 1);
                    VersionParser result = VersionParser.Parse(content);
                    translator.Push(L, result);
                    return 1;
                }
                if (argCount == 1 && (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING))
                {
                    string content = LuaAPI.lua_tostring(L, 1);
                    VersionParser result = VersionParser.Parse(content);
                    translator.Push(L, result);
                    return 1;
                }
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Reached when Parse gets anything other than exactly one string or nil argument.
            return LuaAPI.luaL_error(L, "invalid arguments to VersionParser.Parse!");
        }

        /// <summary>
        /// Slot 1 must hold the file bytes, and a JSON array of manifests becomes a platform-keyed
        /// dictionary. A duplicated platform throws and reaches Lua as an error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_ParseVersionList_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                byte[] fileData = LuaAPI.lua_tobytes(L, 1);
                Dictionary<string, VersionParser> result = VersionParser.ParseVersionList(fileData);
                translator.Push(L, result);
                return 1;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// fileName is a Resources path; a missing asset throws inside LoadResources and is
        /// reported as a Lua error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_LoadResources_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                string fileName = LuaAPI.lua_tostring(L, 1);
                VersionParser result = VersionParser.LoadResources(fileName);
                translator.Push(L, result);
                return 1;
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        /// <summary>
        /// Returns the JsonData last stored by ParseJson or by the jsonData setter.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_jsonData(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.jsonData);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// platform is the value under the manifest's platform key and is also the ParseVersionList
        /// dictionary key.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_platform(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.platform);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Pushes the VersionCode parsed from appVersion; its versionCode field holds the second
        /// part divided by 10.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_appVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.appVersion);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// resVersion is parsed the same way, from the manifest's resVersion key.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_resVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.resVersion);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// resListNum is pushed as a Lua integer.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_resListNum(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                LuaAPI.xlua_pushinteger(L, self.resListNum);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Parsed from the forceUpdateVersion key, though the field and its Lua name are
        /// forceUpdateVer.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_forceUpdateVer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.forceUpdateVer);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// appInfos is the map that GetAppInfoValueByVersion searches, so replacing it through the
        /// setter changes later lookups.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_appInfos(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.appInfos);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// gameApps backs GetGameAppValue the same way.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_gameApps(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.gameApps);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// fileContent is nil for parsers built from JsonData, including every entry from
        /// ParseVersionList.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _g_get_fileContent(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, self.fileContent);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        /// <summary>
        /// Assigning jsonData alone leaves platform, the versions and both dictionaries unchanged,
        /// since only ParseJson rereads them. GetJsonValue does read the new object.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_jsonData(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.jsonData = (LitJson.JsonData)translator.GetObject(L, 2, typeof(LitJson.JsonData));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Setters read the new value from slot 2, after self, and push nothing, so they return 0.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_platform(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.platform = LuaAPI.lua_tostring(L, 2);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Expects a VersionCode object; setting it does not touch jsonData or fileContent.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_appVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.appVersion = (VersionCode)translator.GetObject(L, 2, typeof(VersionCode));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Like appVersion, this replaces only the resVersion field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_resVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.resVersion = (VersionCode)translator.GetObject(L, 2, typeof(VersionCode));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// xlua_tointeger converts the Lua number in slot 2 to an int.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_resListNum(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.resListNum = LuaAPI.xlua_tointeger(L, 2);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Changes forceUpdateVer only; the forceUpdateVersion entry inside jsonData keeps its old
        /// text.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_forceUpdateVer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.forceUpdateVer = (VersionCode)translator.GetObject(L, 2, typeof(VersionCode));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Takes a C# Dictionary of JsonData, which GetAppInfoValueByVersion then searches.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_appInfos(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.appInfos = (Dictionary<string, LitJson.JsonData>)translator.GetObject(L, 2, typeof(Dictionary<string, LitJson.JsonData>));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Each value in the replacement dictionary must still be an object of version-keyed
        /// entries, because GetGameAppValue iterates its Keys.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_gameApps(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.gameApps = (Dictionary<string, LitJson.JsonData>)translator.GetObject(L, 2, typeof(Dictionary<string, LitJson.JsonData>));
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        /// <summary>
        /// Changing fileContent does not reparse, so the parsed fields keep their values.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _s_set_fileContent(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                VersionParser self = (VersionParser)translator.FastGetCSObj(L, 1);
                self.fileContent = LuaAPI.lua_tostring(L, 2);
            } catch (System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
    }
}
